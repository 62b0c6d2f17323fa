/*
 * Checks the screens, the layout and several managers that share the scene with the game manager.
 * The tests open menus and screens, turn the device, run the scenery, buy cash upgrades with their
 * quick buttons, open an extra business and change scene through the avatar option. The last ones
 * check the tap and time counters and the milestone popup with its gallery block. Several tests
 * restart the world to check that purchases, unlocks and counters are read back from the save.
 */
using System;
using com.ootii.Messages;
using TMPro;
using UnityEngine;
using Xunit;
using static TestWorld;

/// <summary>Menus, screens and the layout; single cash upgrades and the quick buttons; the extra businesses;
/// changing world; tap and time tracking; the milestones gallery.</summary>
public class ScreensTests : IDisposable
{
	static GameManager Game { get { return TestWorld.Find<GameManager>("Managers/GameManager"); } }
	static UpGradeScript Upgrades { get { return TestWorld.Find<UpGradeScript>("Upgrades/CashUpgradeManager"); } }

	/// <summary>
	/// xUnit disposes the class instance after each test, so a test that turns the device cannot
	/// leave the next test in portrait or lying flat.
	/// </summary>
	public void Dispose() { Host.Orientation = DeviceOrientation.LandscapeLeft; }

	[Fact]
	public void TheMenuAndEachScreenShowInBothLayouts()
	{
		TestWorld.Load();
		Game.OnShowMenu();
		Assert.True(Game.menuPopup.activeSelf);
		// Opening a screen closes the menu and shows both the landscape and the portrait copy of
		// that screen.
		Game.OnShowScreen(4);
		Assert.False(Game.menuPopup.activeSelf);
		Assert.True(Game.GameScreens[4].activeSelf && Game.GameScreensPort[4].activeSelf);
		Game.OnShowScreen(6);
		// Opening screen 6 hides screen 4 in both layouts, so only one screen shows at a time.
		Assert.False(Game.GameScreens[4].activeSelf || Game.GameScreensPort[4].activeSelf);
		Assert.True(Game.GameScreens[6].activeSelf && Game.GameScreensPort[6].activeSelf);

		// The upgrade tabs switch the same way: tab 1 shows and tab 0 hides, in both layouts.
		Game.OnSwitchScreen(1);
		Assert.True(Game.UpgradeScreen[1].activeSelf && Game.UpgradeScreenPort[1].activeSelf);
		Assert.False(Game.UpgradeScreen[0].activeSelf || Game.UpgradeScreenPort[0].activeSelf);
		Game.OnShowMenu();
		Game.OnCloseMenu();
		Assert.False(Game.menuPopup.activeSelf);
	}

	[Fact]
	public void TheLayoutFollowsTheDeviceAsItTurns()
	{
		TestWorld.Load();
		Assert.True(Game.landscapePanel.activeSelf);
		Assert.False(Game.portraitPanel.activeSelf);
		Host.Orientation = DeviceOrientation.Portrait;
		// The new orientation is read on the next frame, so the panels swap only after Host.Frame.
		Host.Frame();
		Assert.False(Game.landscapePanel.activeSelf);
		Assert.True(Game.portraitPanel.activeSelf);
		Host.Orientation = DeviceOrientation.LandscapeRight;
		Host.Frame();
		Assert.True(Game.landscapePanel.activeSelf);
		Assert.False(Game.portraitPanel.activeSelf);
	}

	[Fact]
	public void TheRoadAndTheGrassMoveAlikeInBothLayouts()
	{
		TestWorld.Load();
		GroundScript ground = TestWorld.Find<GroundScript>("Scenery/Ground");
		MessageDispatcher.SendMessage("test", "OnStartAnimWalk", 0, 0);
		Host.Advance(30);
		// After 30 s of walking, each of the three ground pieces sits at the same height in both
		// layouts.
		for (int i = 0; i < 3; i++) Assert.Equal(ground.groundObjLandscape[i].transform.localPosition.y, ground.groundObjPort[i].transform.localPosition.y);
		// A non-zero angle shows that the grass has really turned, so the equal angles that follow
		// are not both simply zero.
		Assert.NotEqual(0, ground.LeftGrassPort.transform.localEulerAngles.z);
		Assert.Equal(ground.LeftGrass.transform.localEulerAngles, ground.LeftGrassPort.transform.localEulerAngles);
	}

	[Fact]
	public void TheArrowHiddenAndShownAgainKeepsOnePulse()
	{
		TestWorld.Load();
		GameObject arrow = GameObject.Find("Scenery/Arrow");
		// The arrow is hidden and shown again three times, 0.3 s apart, before its running tweens
		// are counted.
		for (int i = 0; i < 3; i++) { Host.Advance(0.3f); arrow.SetActive(false); arrow.SetActive(true); }
		Host.Frame();
		// DOPause answers how many tweens run on the arrow.
		Assert.Equal(1, DG.Tweening.ShortcutExtensions.DOPause(arrow.transform));
	}

	[Fact]
	public void ABoughtCashUpgradeIsChargedAndNotOfferedAgainAfterARestart()
	{
		TestWorld.Load();
		Give(2.5e5 + 10);
		// Upgrade 1 costs 5e5, more than the 2.5e5 + 10 held, so the cash stays unchanged.
		Upgrades.OnUpProfit(1);
		Assert.Equal(2.5e5 + 10, Money.totalMoney);
		Upgrades.OnUpProfit(0);
		// Upgrade 0 costs 2.5e5, which leaves the 10 extra.
		Assert.Equal(10, Money.totalMoney);

		TestWorld.Restart();
		Host.Advance(1);
		// After the restart, the bought upgrade 0 is hidden while upgrade 10 is still offered, and
		// the cash read back is still 10.
		Assert.False(Upgrades.CashUpgradeObject[0].activeSelf);
		Assert.True(Upgrades.CashUpgradeObject[10].activeSelf);
		Assert.Equal(10, Money.totalMoney);
	}

	[Fact]
	public void CashUpgradesSwitchedOffAndOnKeepTheirMultipliersAndATapBuysOnce()
	{
		TestWorld.Load();
		Give(2e6);
		// Finds the BuyBtn of row i and presses it, as a tap on the row would.
		System.Func<int, UnityEngine.UI.Button> buy = i => Upgrades.CashUpgradeObject[i].transform.Find("BuyBtn").GetComponent<UnityEngine.UI.Button>();
		buy(0).onClick.Invoke();
		Upgrades.enabled = false;
		// Switching the manager off and on must not count its multipliers a second time.
		Upgrades.enabled = true;
		// The Restaurant's x3 counted once, and upgrade 1 charged once.
		Assert.Equal(3, Upgrades.GenMultipliers[0]);
		buy(1).onClick.Invoke();
		// 2e6 less 2.5e5 for upgrade 0 and 5e5 for upgrade 1 is 1.25e6, so each upgrade was
		// charged once.
		Assert.Equal(2e6 - 2.5e5 - 5e5, Money.totalMoney);
	}

	[Fact]
	public void UnlockedQuickAndEzBuyStayAndBuyTheFirstUpgradeWhenAffordable()
	{
		TestWorld.Load();
		MessageDispatcher.SendMessage("test", "OnShowEzBuyUpgrades", 0, 0);
		MessageDispatcher.SendMessage("test", "OnShowQuickBuyUpgrades", 0, 0);
		// Both buttons are unlocked by message before the restart and are checked only after it,
		// so their unlock must come back from the save.
		TestWorld.Restart();
		EzBuyUpgradeScript ezBuy = TestWorld.Find<EzBuyUpgradeScript>("Upgrades/EzBuy");
		GameObject quickBuy = TestWorld.Find<QuickBuyManager>("Upgrades/QuickBuy").quickBuyBtn[0];
		Assert.True(ezBuy.EzBuyBtn[0].activeSelf);
		Assert.True(quickBuy.activeSelf);

		Give(3e5);
		// A second of play lets both buttons see that 3e5 now covers the first upgrade.
		Host.Advance(1);
		Assert.True(ezBuy.EzBuyBtn[0].transform.Find("buyBTn").GetComponent<UnityEngine.UI.Button>().enabled);
		Assert.True(quickBuy.transform.GetChild(2).GetComponent<UnityEngine.UI.Button>().interactable);
		Upgrades.OnEzBuyNumberToUpgrade();
		// EzBuy buys upgrade 0 for 2.5e5 out of 3e5, which leaves 5e4.
		Assert.Equal(5e4, Money.totalMoney);
		Assert.True(Upgrades.StatusList[0]);
	}

	[Fact]
	public void OpeningABusinessIsChargedOnlyWhenAffordableAndOpensWhenItsCountdownEnds()
	{
		TestWorld.Load();
		BusinessManagerScript business = TestWorld.Find<BusinessManagerScript>("Managers/BusinessManager");
		Give(1e9 - 1);
		business.OpenBusiness(0);
		// One short of 1e9 is refused: the cash is kept and no countdown is saved.
		Assert.Equal(1e9 - 1, Money.totalMoney);
		Assert.False(ES2.Exists("OpenResort"));

		Give(1);
		business.OpenBusiness(0);
		// At exactly 1e9 the whole amount is charged and the hour-long countdown starts.
		Assert.Equal(0, Money.totalMoney);
		Assert.True(business.UnlockBtnResort[0].activeSelf);
		Assert.False(business.launchBtnResort[0].activeSelf);
		Assert.Equal("OPENING", business.UnlockBtnResort[0].GetComponentInChildren<TextMeshProUGUI>().text);
		// The countdown is saved as seconds left, 3600 for one hour.
		Assert.Equal(3600, ES2.Load<float>("OpenResort"));
		Host.Advance(3590, 10);
		// Ten seconds before the hour ends, the launch button is still hidden.
		Assert.False(business.launchBtnResort[0].activeSelf);
		Host.Advance(20, 10);
		Assert.True(business.launchBtnResort[0].activeSelf);
		// Once the countdown runs out it shows the launch button and saves 0.
		Assert.Equal(0, ES2.Load<float>("OpenResort"));
	}

	[Fact]
	public void ChangingToMainSceneReloadsItBehindTheOverlayWithTheMoneyKept()
	{
		TestWorld.Load();
		SceneLoading overlay = TestWorld.Find<SceneLoading>("SceneLoading");
		Host.Advance(3.5f);
		Assert.False(overlay.landScape.activeSelf);
		Give(500);
		MoneyManager before = Money;

		TestWorld.Find<AvatarOption>("Managers/Avatar").OnChangeScene("MainScene");
		Assert.True(overlay.landScape.activeSelf);
		// The scene that is left saves its state under sysString_MainScene before the reload.
		Assert.True(ES2.Exists("sysString_MainScene"));
		Host.Frame();
		Host.Frame();
		// After two frames a new money manager runs, yet it holds the 500 kept from the old one.
		Assert.NotSame(before, Money);
		Assert.Equal(500, Money.totalMoney);
		// The overlay found in the reloaded scene is still showing.
		Assert.True(TestWorld.Find<SceneLoading>("SceneLoading").landScape.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ChangingToASceneThatIsNotThereKeepsTheGamePlayable()
	{
		TestWorld.Load();
		MoneyManager before = Money;
		TestWorld.Find<AvatarOption>("Managers/Avatar").OnChangeScene("Nowhere");
		Host.Advance(1);
		// An unknown scene name leaves the same money manager in place.
		Assert.Same(before, Money);
		TestWorld.Find<GeneratorScript>("Generators/LandScape/Restaurant").OnTapGen();
		Host.Advance(1.5f);
		// A tapped Restaurant cycle still pays its 1 within the 1.5 s that follow.
		Assert.Equal(1, Money.totalMoney);
	}

	[Fact]
	public void ChangingSceneWhileAnotherSceneIsLoadedReachesTheSceneAskedFor()
	{
		TestWorld.Load();
		TestWorld.Find<AvatarOption>("Managers/Avatar").OnChangeScene("SplashScreen");
		Host.Frame();
		Assert.Equal("SplashScreen", Application.loadedLevelName);
		// Sent while SplashScreen is loaded, the message still brings MainScene on the next frame.
		MessageDispatcher.SendMessage("test", "OnStartChangeScene", "MainScene", 0);
		Host.Frame();
		Assert.Equal("MainScene", Application.loadedLevelName);
	}

	[Fact]
	public void TheSplashLyingFlatKeepsTheLayoutOfItsWideScreen()
	{
		TestWorld.Load("SplashScreen");
		SplashScript splash = TestWorld.Find<SplashScript>("Main Camera");
		Host.Orientation = DeviceOrientation.FaceUp;
		for (int i = 0; i < 3; i++)
		{
			Host.Frame();
			// Lying face up is checked on three frames, and the splash keeps the landscape layout
			// each time.
			Assert.True(splash.landScape.activeSelf && !splash.portrat.activeSelf);
		}
	}

	[Fact]
	public void TapsAreCountedAcrossARestartAndStartOverAfterTwoDays()
	{
		TestWorld.Load();
		Give(1e6);
		Host.Advance(1);
		// A buy-all press counts as a tap, and numTapped is saved as 1.
		Upgrades.OnBuyNumberToUpgrade();
		Assert.Equal(1, ES2.Load<int>("numTapped"));
		TestWorld.Restart();
		Assert.Equal(1, TestWorld.Find<TapTrackScript>("Managers/Analytics").numTap);

		// A tap date three days old makes the next start count taps from zero.
		ES2.Save(Convert.ToString(DateTime.Now.AddDays(-3)), "TapDate");
		TestWorld.Restart();
		Assert.Equal(0, TestWorld.Find<TapTrackScript>("Managers/Analytics").numTap);
	}

	[Fact]
	public void TimeInTheAppAddsUpOverTheDayAndStartsOverTheNext()
	{
		TestWorld.Load("SplashScreen");
		Host.Advance(2);
		TestWorld.Restart("SplashScreen");
		// Two seconds of play are read back after the restart; the range allows a little extra
		// time for the start.
		Assert.InRange(TestWorld.Find<TimeTrackerScript>("TimeTracker").TimeSpentInApp, 2, 2.5);

		Host.Quit();
		// A day check dated yesterday makes the next start count the time from zero.
		ES2.Save(Convert.ToString(DateTime.Now.AddDays(-1)), "DayCheckToday");
		TestWorld.Load("SplashScreen", Host.SaveFolder);
		Assert.InRange(TestWorld.Find<TimeTrackerScript>("TimeTracker").TimeSpentInApp, 0, 0.5);
	}

	[Fact]
	public void AMilestoneShowsItsPopupCountsUpAndLightsItsGalleryBlock()
	{
		TestWorld.Load();
		UnlockManager unlocks = TestWorld.Find<UnlockManager>("Managers/UnlockManager");
		UnlockSript restaurant = TestWorld.Find<UnlockSript>("Unlocks/Restaurant");
		// None of the 140 milestones is reached at the start.
		Assert.Equal("0/140", unlocks.textTotalUnlocked.text);
		Give(1e6);
		// The Restaurant starts at level 1, so 24 more levels bring it to level 25, where its
		// speed x2 milestone lies.
		MessageDispatcher.SendMessage("test", "OnAdvisorUpgradeRestaurant", 24d, 0);
		Assert.True(unlocks.objPopup.activeSelf && unlocks.objPopupPort.activeSelf);
		Assert.Equal("Sushi Restaurant speed x2", unlocks.objPopup.transform.Find("Text").GetComponent<TextMeshProUGUI>().text);
		// The counter "1/140" shows only after one more frame.
		Host.Frame();
		Assert.Equal("1/140", unlocks.textTotalUnlocked.text);

		restaurant.CheckGalleryUnlock();
		Assert.True(restaurant.nameblocks[0].transform.GetChild(0).gameObject.activeSelf);
		Assert.True(restaurant.nameblocks[1].transform.GetChild(1).gameObject.activeSelf);
		Assert.Equal("50", restaurant.labelMain.text);
		restaurant.UnlockBtns(0);
		Assert.Equal("Level 25 - " + restaurant.unlockName[0] + " Sushi Restaurant speed x2", unlocks.textGallerySub.text);
		// Six seconds after it shows, the milestone popup has closed by itself.
		Host.Advance(6);
		Assert.False(unlocks.objPopup.activeSelf);
	}
}
