/*
 * Runs one game rule per test through the shared test world and the message dispatcher. Among them
 * are the ad boost in the offline earnings, buy-all near the end of the upgrades, the advisor's
 * rows, the bonus coins, the gift boxes after an ad closed early, the starter pack reminders and a
 * restored business cycle. The last test spends investors and then runs the full reset. Most tests
 * set the state they need by sending messages or by calling a manager directly, then read fields
 * or saved keys.
 */
using System.Linq;
using com.ootii.Messages;
using TMPro;
using UnityEngine;
using Xunit;
using static TestWorld;

/// <summary>Plain slips mended in place: each test fails with the slip back.</summary>
public class SlipsTests
{
	static GeneratorScript Gen(string code) { return TestWorld.Find<GeneratorScript>("Generators/LandScape/" + code); }

	[Fact]
	public void ARunningAdBoostCountsInTheOfflineEarnings()
	{
		TestWorld.Load();
		Give(1000);
		TestWorld.Find<GameManager>("Managers/GameManager").OnBuyManager("Restaurant");
		AdController ads = TestWorld.Find<AdController>("GameTimer");
		ads.adNameUsed = "admultiplier";
		// With the ad name set to admultiplier, showing the ad starts the profit boost, and the
		// two seconds of play let it run before the quit.
		ads.OnSHowingADS();
		Host.Advance(2);
		MoneyTests.AwayAnHour();
		double before = Money.totalMoney;
		TestWorld.Find<GameManager>("Managers/GameManager").OnCollectOffline();
		// The hour away pays twice the 72 of MoneyTests, since the boost still counts while the
		// player is away.
		Assert.Equal(2 * 72, Money.totalMoney - before, 0);
	}

	[Fact]
	public void BuyAllWithFewerThanTenUpgradesLeftBuysOnlyThose()
	{
		TestWorld.Load();
		Give(1e30);
		UpGradeScript upgrades = TestWorld.Find<UpGradeScript>("Upgrades/CashUpgradeManager");
		// Buys upgrades 0 to 41 one by one with ample cash, so that fewer than ten are left for
		// buy-all.
		for (int i = 0; i < 42; i++) upgrades.OnUpProfit(i);
		Host.Advance(1);
		upgrades.OnBuyNumberToUpgrade();
		// The Restaurant's four x3 upgrades and the four for all businesses.
		Assert.Equal(8 * 3, Gen("Restaurant").earningsPerCycle);
	}

	[Fact]
	public void TheAdvisorNamesTheRewardOfTheNextMilestone()
	{
		TestWorld.Load();
		Give(1e18);
		// Raising the Restaurant by 400 levels sets the next milestone, whose reward the advisor's
		// tip must name.
		MessageDispatcher.SendMessage("test", "OnAdvisorUpgradeRestaurant", 400.0, 0);
		AdvisorScript advisor = TestWorld.Find<AdvisorScript>("Managers/Advisor");
		advisor.OnShowTip();
		Assert.Equal("Sushi Restaurant profit x3", advisor.adviseOkaybtn[0].transform.Find("Black/Text03").GetComponent<TextMeshProUGUI>().text);
	}

	[Fact]
	public void BonusCoinsRollWithSixBusinessesAtLevel25()
	{
		TestWorld.Load();
		Give(1e15);
		// Brings each of the first six businesses to exactly level 25: the Restaurant at level 1
		// gets 24 levels, and a business still at 0 gets 25.
		foreach (string code in Scenes.Codes.Take(6)) MessageDispatcher.SendMessage("test", "OnAdvisorUpgrade" + code, 25.0 - Gen(code).levelItem, 0);
		GameObject coin = TestWorld.Find<BonusController>("Managers/BonusController").BottomBunos[0];
		// Waits up to 200 s, a second at a time, and stops once the coin shows.
		for (int i = 0; i < 200 && !coin.activeSelf; i++) Host.Advance(1, 1);
		Assert.True(coin.activeSelf);
	}

	[Fact]
	public void AnAdvisorRowActsOnItsOwnSuggestion()
	{
		TestWorld.Load();
		Give(31500);
		MessageDispatcher.SendMessage("test", "OnIncrementGold", 10.0, 0);
		AdvisorScript advisor = TestWorld.Find<AdvisorScript>("Managers/Advisor");
		advisor.OnShowTip();
		// Row 1, "Unlock Sushi Home Delivery", though the gold row is filled after it.
		advisor.adviseOkaybtn[1].transform.Find("HireBtn").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Assert.Equal(1, Gen("Delivery").levelItem);
		Assert.Equal(0, Gen("Sake").levelItem);
	}

	[Fact]
	public void BuyAllShowsOnlyOnceBoughtAndStaysAfterARestart()
	{
		System.Func<bool> shown = () => TestWorld.Find<QuickBuyManager>("Upgrades/QuickBuy").quickBuyBtn[0].activeSelf;
		TestWorld.Load();
		Assert.False(shown());
		MessageDispatcher.SendMessage("test", "OnIncrementGold", 20.0, 0);
		// Gold upgrade 5, bought with the 20 gold, is what shows the buy-all button.
		TestWorld.Find<GoldUpGradeScript>("Upgrades/GoldUpgradeManager").OnUpProfit(5);
		Assert.True(shown());
		TestWorld.Restart();
		Assert.True(shown());
	}

	[Fact]
	public void AnAdMobAdClosedEarlyBringsTheMusicBackAndTheBoxesComeAgain()
	{
		// The flag is static and is reset in finally, so later tests get ads that play to the end.
		GoogleMobileAds.Api.RewardBasedVideoAd.CloseEarly = true;
		try
		{
			TestWorld.Load();
			Give(1000);
			TutorialManager tutorial = TestWorld.Find<TutorialManager>("Managers/TutorialManager");
			tutorial.OnTutorialShowEvent(10);
			tutorial.OnCloseTutorialUsingChar(10);
			// Every box holds the big gold offer, whose ad is then closed early.
			ConveyorScript belt = TestWorld.Find<ConveyorScript>("Managers/Conveyor");
			belt.coinWeight = belt.gensWeight = belt.bigcoinWeight = 0; belt.gens15Weight = 99;
			// Waiting one second past the box interval lets at least one gift box appear.
			Host.Advance(belt.timeShowup + 1, 1);
			Host.Objects.First(o => o.name == "GiftBox(Clone)").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
			Host.Advance(0.5f);
			// The network is marked as up before the offer's ad button is pressed.
			TestWorld.Find<NetWorkCheck>("Options").networkState = true;
			belt.OfferPopup[0].transform.GetChild(0).GetChild(4).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
			Host.Advance(belt.timeShowup + 2, 1);
			Assert.True(TestWorld.Find<AudioSource>("Music").isPlaying);
			// After the early close, two boxes come again and both can be pressed.
			Assert.Equal(2, Host.Objects.Count(o => o.name == "GiftBox(Clone)" && o.GetComponent<UnityEngine.UI.Button>().enabled));
		}
		finally { GoogleMobileAds.Api.RewardBasedVideoAd.CloseEarly = false; }
	}

	[Fact]
	public void TheStarterPackRemindersComeOnlyWhileThePackIsOnOffer()
	{
		// Counts the scheduled notifications with id 6 or 7, the starter pack reminders.
		System.Func<int> reminders = () => Assets.SimpleAndroidNotifications.NotificationManager.Scheduled.Count(n => n.Id == 6 || n.Id == 7);
		TestWorld.Load();
		Host.Pause(true);
		// A pause before the pack is offered schedules no reminder.
		Assert.Equal(0, reminders());
		Host.Pause(false);
		TutorialManager tutorial = TestWorld.Find<TutorialManager>("Managers/TutorialManager");
		tutorial.OnTutorialShowEvent(13);
		// Tutorial 13 is shown and closed before the pack is opened from the upgrades.
		tutorial.OnCloseTutorialUsingChar(13);
		TestWorld.Find<StartPackScript>("StarterPackManager").OnShowStarterPackFromUpgrade();
		Host.Advance(1);
		Host.Pause(true);
		// "Ends in 3 hours" and "ends tomorrow": the pack lasts more than a day.
		Assert.Equal(2, reminders());
	}

	[Fact]
	public void ASimulatedBusinessComesBackAsSetAndATappedCycleGoesOnAfterARestart()
	{
		TestWorld.Load();
		Give(60);
		Gen("Delivery").OnUnlockGen();
		Gen("Delivery").OnTapGen();
		TestWorld.Restart();
		Host.Advance(4);
		// The Delivery cycle tapped before the restart goes on after it and leaves the cash at 60
		// within 4 s.
		Assert.Equal(60, Money.totalMoney);

		TestWorld.Find<UnlockSript>("Unlocks/Sake").OnSimulateGen();
		Host.Advance(8);
		// Simulating Sake sets it to level 25 with its manager once 8 s have passed.
		Assert.Equal(25, Gen("Sake").levelItem);
		Assert.True(Gen("Sake").hasManagerGen);
	}

	[Fact]
	public void TheFullResetForgetsTheSpentInvestors()
	{
		TestWorld.Load();
		InvestorManager investors = TestWorld.Find<InvestorManager>("Managers/InvestorManager");
		Give(4e15);
		// Confirms the claim directly, without opening the claim popup first.
		investors.OnClaimInvestorsConfirmation("yes");
		AngelUpGradeScript upgrades = TestWorld.Find<AngelUpGradeScript>("Upgrades/AngelUpgradeManager");
		// 10 of the 300 investors spent, then the full reset.
		upgrades.OnUpProfit(0);
		upgrades.OnAcceptSpendProgrammer();
		investors.TempResetAll();
		// 25e15 earned in all makes 450 new; 144e15 makes 1050 more, counted with the 450 held, none spent.
		Give(21e15);
		investors.OnClaimInvestorsConfirmation("yes");
		Give(119e15);
		investors.OnClaimInvestorsConfirmation("yes");
		// 450 plus 1050 makes 1500 investors at 2% each, a bonus of 30, so the Restaurant's 1 per
		// cycle becomes 1 + 30 = 31.
		Assert.Equal(1 + 1500 * 0.02, Gen("Restaurant").earningsPerCycle, 6);
	}
}
