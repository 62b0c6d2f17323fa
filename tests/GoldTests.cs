/*
 * Covers gold spending: the gold upgrade rows, the shop's confirmation and refusal popups, the
 * advisor's gold tip, the gold achievements and the pooled milestone particles. Load gives each
 * test a fresh world with a chosen amount of gold, sent as a message with no delay so it is there
 * before Load returns. Rows are bought by invoking their button's onClick, as a tap would, and
 * most purchases go through ShopManager's confirmation before gold is taken. LevelAll uses the
 * advisor's upgrade messages to raise every business to one level, which is what the achievements
 * and speed milestones are checked against.
 */
using System.Linq;
using com.ootii.Messages;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The gold upgrade tab and the gold shop, the advisor's gold tip, the gold achievements and the particle pool.</summary>
public class GoldTests
{
	/// <summary>
	/// Set by Load at the start of each test.
	/// </summary>
	MoneyManager money;
	GoldUpGradeScript gold;
	ShopManager shop;

	void Load(double goldAmount)
	{
		TestWorld.Load();
		money = TestWorld.Find<MoneyManager>("Managers/MoneyManager");
		gold = TestWorld.Find<GoldUpGradeScript>("Upgrades/GoldUpgradeManager");
		shop = TestWorld.Find<ShopManager>("Managers/ShopManager");
		MessageDispatcher.SendMessage(this, "OnIncrementGold", goldAmount, 0);
	}

	void Buy(int row) { gold.GoldUpgradeObject[row].transform.Find("BuyBtn").GetComponent<Button>().onClick.Invoke(); }

	// Buys levels of every business up to the given level, with the cash for them.
	void LevelAll(int level)
	{
		MessageDispatcher.SendMessage(this, "OnIncrementMoney", 1e15, 0);
		foreach (string code in Scenes.Codes)
		{
			int now = TestWorld.Find<GeneratorScript>("Generators/LandScape/" + code).levelItem;
			// The message carries how many levels to add, so each business ends at the same level
			// whatever it started at.
			MessageDispatcher.SendMessage(this, "OnAdvisorUpgrade" + code, (double)(level - now), 0);
		}
	}

	[Fact]
	public void AGoldMultiplierIsBoughtThroughTheShopsConfirmation()
	{
		// 60 gold: the first multiplier takes 50, leaving 10, and doubles every cycle's earnings.
		Load(60);
		GeneratorScript restaurant = TestWorld.Find<GeneratorScript>("Generators/LandScape/Restaurant");
		double earnings = restaurant.earningsPerCycle;

		Buy(0);
		Assert.True(shop.onConfimationPopup.activeSelf);
		shop.OnConfirmBuyWarp(0);
		Assert.Equal(10, money.TotalGold);
		Assert.Equal(2 * earnings, restaurant.earningsPerCycle);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ATimeWarpWithoutEnoughGoldIsRefused()
	{
		Load(20);
		double cash = money.totalMoney;

		// Row 3 costs more than 20, so the no-gold popup shows instead of the confirmation;
		// confirming anyway afterwards takes neither gold nor cash.
		Buy(3);
		Assert.True(shop.OnDonthaveGold.activeSelf);
		Assert.False(shop.onConfimationPopup.activeSelf);
		shop.OnConfirmBuyWarp(0);
		Assert.Equal(20, money.TotalGold);
		Assert.Equal(cash, money.totalMoney);
	}

	[Fact]
	public void TheEzBuyUnlockIsPaidHereShowsItsButtonAndLeavesTheTab()
	{
		Load(20);
		EzBuyUpgradeScript ezBuy = TestWorld.Find<EzBuyUpgradeScript>("Upgrades/EzBuy");
		Assert.False(ezBuy.EzBuyBtn[0].activeSelf);

		// The Ez Buy unlock takes all 20 gold at once, with no confirmation step.
		Buy(6);
		Assert.Equal(0, money.TotalGold);
		Assert.True(ezBuy.EzBuyBtn[0].activeSelf);
		// The bought row hides itself within 0.6 s.
		Host.Advance(0.6f);
		Assert.False(gold.GoldUpgradeObject[6].activeSelf);
	}

	[Fact]
	public void AffordableGoldUpgradeLightsBadge13AndOpensTab2()
	{
		Load(10);
		GameManager game = TestWorld.Find<GameManager>("Managers/GameManager");
		// Within 0.6 s the badge sees that 10 gold buys an upgrade; spending the 10 turns it back
		// off.
		Host.Advance(0.6f);
		Assert.True(game.menucircle[0].activeSelf);
		Assert.True(game.UpgradeScreen[2].activeSelf);

		MessageDispatcher.SendMessage(this, "OnDicrementGold", 10d, 0);
		Host.Advance(0.6f);
		Assert.False(game.menucircle[0].activeSelf);
	}

	[Fact]
	public void TheAdvisorSuggestsAnAffordableGoldUpgradeAndBuysIt()
	{
		Load(10);
		AdvisorScript advisor = TestWorld.Find<AdvisorScript>("Managers/Advisor");
		advisor.OnShowTip();
		// Message data 1 opens the multiplier advice; row 4 is the one-day time warp for 10 gold.
		MessageDispatcher.SendMessage(this, "OnShowAdvisor", 1, 0);
		Assert.True(advisor.multiplierAdvise[0].activeSelf);
		GameObject row = advisor.adviseOkaybtn[4];
		Assert.Equal("1 Day Time-Warp", row.transform.Find("Black/Text01").GetComponent<TMPro.TextMeshProUGUI>().text);

		row.transform.Find("HireBtn").GetComponent<Button>().onClick.Invoke();
		Assert.True(shop.onConfimationPopup.activeSelf);
		shop.OnConfirmBuyWarp(0);
		Assert.Equal(0, money.TotalGold);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AnAdvisorRowTappedAfterTheAdvisorIsSwitchedOffAndOnChargesOnce()
	{
		Load(30);
		AdvisorScript advisor = TestWorld.Find<AdvisorScript>("Managers/Advisor");
		// Switched off and on before the tap, which still takes the 10 gold only once, leaving 20.
		advisor.enabled = false;
		advisor.enabled = true;
		advisor.OnShowTip();
		// Row 3: the offline multiplier x5 for 10 gold.
		advisor.adviseOkaybtn[3].transform.Find("HireBtn").GetComponent<Button>().onClick.Invoke();
		Assert.Equal(20, money.TotalGold);
	}

	[Fact]
	public void EveryBusinessPassingAThresholdUnlocksAGoldAchievementOnceAndPaysIt()
	{
		Load(0);
		UnlockManager unlocks = TestWorld.Find<UnlockManager>("Managers/UnlockManager");
		// No achievement at level 9; every business reaching 10 pays 5 gold once and saves both
		// counters as 1, and level 11 pays nothing more.
		LevelAll(9);
		Assert.Equal(0, money.TotalGold);

		LevelAll(10);
		Assert.Equal(5, money.TotalGold);
		Assert.Equal(1, ES2.Load<int>("GoldUnlock_" + Scenes.World));
		Assert.Equal(1, ES2.Load<int>("TotalUnlocks_" + Scenes.World));
		Assert.True(unlocks.objGoldPopup.activeSelf);
		LevelAll(11);
		Assert.Equal(5, money.TotalGold);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheSpeedAchievementHalvesEveryCycleOnTopOfTheMilestone()
	{
		Load(0);
		LevelAll(25);
		// Halved by the Restaurant's own level-25 milestone and by the gold one.
		Assert.Equal(0.15f, TestWorld.Find<GeneratorScript>("Generators/LandScape/Restaurant").tempTime, 3);
		Assert.Equal(1, ES2.Load<int>("GoldUnlock_DoubleSpeed_" + Scenes.World));
	}

	[Fact]
	public void AMilestonesParticleIsHandedOutAgainByThePool()
	{
		Load(0);
		MessageDispatcher.SendMessage(this, "OnIncrementMoney", 1e6, 0);
		// 24 levels from level 1 reach the level-25 milestone, which shows one pooled particle.
		MessageDispatcher.SendMessage(this, "OnAdvisorUpgradeRestaurant", 24d, 0);
		RecycleGameObject particle = Host.Objects.Select(o => o.GetComponent<RecycleGameObject>()).Single(r => r != null && r.gameObject.activeInHierarchy);
		Host.Advance(3);
		Assert.False(particle.gameObject.activeSelf);

		// 25 more reach level 50, the next milestone; the same particle object comes back active
		// and playing.
		MessageDispatcher.SendMessage(this, "OnAdvisorUpgradeRestaurant", 25d, 0);
		Host.Frame();
		Assert.True(particle.gameObject.activeSelf);
		Assert.False(particle.GetComponent<ParticleSystem>().isStopped);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AMilestonesParticleComesWhenTheParticleManagerIsBackOn()
	{
		Load(0);
		ParticleManager particles = TestWorld.Find<ParticleManager>("Managers/ParticleManager");
		particles.enabled = false;
		particles.enabled = true;
		MessageDispatcher.SendMessage(this, "OnIncrementMoney", 1e6, 0);
		MessageDispatcher.SendMessage(this, "OnAdvisorUpgradeRestaurant", 24d, 0);
		// After the off and on, exactly one particle is active: neither none nor two.
		Assert.Single(Host.Objects, o => o.GetComponent<RecycleGameObject>() != null && o.activeInHierarchy);
	}

	[Fact]
	public void TheShopsAdBoostIsChargedInGoldAndRaisesTheProfits()
	{
		Load(10);
		GeneratorScript restaurant = TestWorld.Find<GeneratorScript>("Generators/LandScape/Restaurant");
		shop.OnBoostGold(10);
		shop.OnConfirmBuyWarp(0);
		Host.Advance(0.6f);
		Assert.Equal(0, money.TotalGold);
		Assert.True(restaurant.earningsPerCycle > 1);
	}

	// The shop's x2 counts alone while no ad boost runs, and with the ad's own x2 for the ad's four hours.
	[Fact]
	public void TheShopsAdBoostAddsTheAdsX2OnlyWhileAnAdBoostRuns()
	{
		Load(10);
		GeneratorScript restaurant = TestWorld.Find<GeneratorScript>("Generators/LandScape/Restaurant");
		shop.OnBoostGold(10);
		shop.OnConfirmBuyWarp(0);
		Host.Advance(0.6f);
		// The shop's x2 alone; the ad adds its own x2 to make 4, and after the ad's 14400 s it is
		// back to 2.
		Assert.Equal(2, restaurant.earningsPerCycle);
		AdController ads = TestWorld.Find<AdController>("GameTimer");
		ads.adNameUsed = "admultiplier";
		ads.OnSHowingADS();
		Host.Advance(2);
		Assert.Equal(4, restaurant.earningsPerCycle);
		Host.Advance(14400, 600);
		Assert.Equal(2, restaurant.earningsPerCycle);
	}

	[Fact]
	public void ATimeWarpPaysTheManagedBusinessesIncomeForItsDays()
	{
		Load(10);
		TestWorld.Give(1000);
		TestWorld.Find<GameManager>("Managers/GameManager").OnBuyManager("Restaurant");
		Buy(2);
		// The manager took all 1000 cash, so the total afterwards is exactly one day of earnings:
		// 24 × 3600 / 0.6 = 144000.
		shop.OnConfirmBuyWarp(0);
		Assert.Equal(0, money.TotalGold);
		Assert.Equal(24 * 3600 / 0.6, money.totalMoney, 1);
	}
}
