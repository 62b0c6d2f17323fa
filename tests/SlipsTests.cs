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
		ads.OnSHowingADS();
		Host.Advance(2);
		MoneyTests.AwayAnHour();
		double before = Money.totalMoney;
		TestWorld.Find<GameManager>("Managers/GameManager").OnCollectOffline();
		Assert.Equal(2 * 72, Money.totalMoney - before, 0);
	}

	[Fact]
	public void BuyAllWithFewerThanTenUpgradesLeftBuysOnlyThose()
	{
		TestWorld.Load();
		Give(1e30);
		UpGradeScript upgrades = TestWorld.Find<UpGradeScript>("Upgrades/CashUpgradeManager");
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
		MessageDispatcher.SendMessage("test", "OnAdvisorUpgradeRestaurant", 400.0, 0);
		AdvisorScript advisor = TestWorld.Find<AdvisorScript>("Managers/Advisor");
		advisor.OnShowTip();
		Assert.Equal("Sushi Restaurant profit x3", advisor.adviseOkaybtn[0].transform.Find("Black/Text03").GetComponent<TextMeshProUGUI>().text);
	}
}
