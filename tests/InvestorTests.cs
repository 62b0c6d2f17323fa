using System;
using System.Linq;
using com.ootii.Messages;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestWorld;

/// <summary>The investors ("Grand Masters"): claimed by the reset or for gold, spent on investor upgrades; and
/// the rating request's reward.</summary>
public class InvestorTests
{
	static InvestorManager Investors { get { return TestWorld.Find<InvestorManager>("Managers/InvestorManager"); } }
	static GeneratorScript Gen(string code) { return TestWorld.Find<GeneratorScript>("Generators/LandScape/" + code); }
	static GameManager Game { get { return TestWorld.Find<GameManager>("Managers/GameManager"); } }
	static void Claim() { Investors.OnClaimInvestors(); Investors.OnClaimInvestorsConfirmation("yes"); }

	// At x10: each business opened or raised by ten levels, so all reach the gold achievement of level 10.
	static void LevelAllByTen()
	{
		foreach (string code in Scenes.Codes)
			if (Gen(code).levelItem == 0) Gen(code).OnUnlockGen(); else Game.OnUpgradeProfit(code);
	}

	// 4e15 earned makes 300 investors, at 2% each a bonus of 6. The reset starts the cash, the businesses
	// and the gold achievements over; the lifetime earnings and the claimed investors stay, across a restart too.
	[Fact]
	public void AResetClaimStartsOverWithTheInvestorsBonusAndCountsThemOnce()
	{
		TestWorld.Load();
		Give(4e15);
		Game.OnChangeMultiplier();
		LevelAllByTen();
		Game.OnUpgradeProfit("Restaurant");
		Game.OnUpgradeProfit("Restaurant");
		TestWorld.Find<UpGradeScript>("Upgrades/CashUpgradeManager").OnUpProfit(0);
		Game.OnBuyManager("Restaurant");
		GeneratorScript gen = Gen("Restaurant");
		Assert.Equal(0.3f, gen.tempTime);
		Assert.Equal("300", Investors.TotalAngelToClaimText.text);
		Investors.OnClaimInvestors();
		Assert.True(Investors.ClaimChipsPopup[0].activeSelf);
		Investors.OnClaimInvestorsConfirmation("yes");

		Assert.Equal(300, Investors.TotalAngel);
		Assert.Equal(0, Money.totalMoney);
		Assert.Equal(0, Money.seasonEarnings);
		Assert.Equal(4e15, Money.lifeTimeEarnings);
		Assert.Equal("$0.00", Money.totalMoneyText.text);
		Assert.Equal(1, gen.levelItem);
		Assert.False(gen.hasManagerGen);
		Assert.Equal(0.6f, gen.tempTime);
		Assert.Equal(1 * (1 + 6), gen.earningsPerCycle);
		Assert.Equal(0, Gen("Delivery").levelItem);
		Assert.Equal(0, ES2.Load<int>("GoldUnlock_" + Scenes.World));
		Give(21e15);
		LevelAllByTen();
		Assert.Equal(10, Money.TotalGold);

		// 25e15 earned in all makes 750: 450 new, and the 750 held make a bonus of 15.
		TestWorld.Restart();
		Assert.Equal(450, Investors.numAngelInvestor);
		Claim();
		Assert.Equal(750, Investors.TotalAngel);
		Assert.Equal(1 + 15, Gen("Restaurant").earningsPerCycle, 6);
		Assert.Empty(Host.Errors);
	}

	// After 300 claimed, 6.25e15 earned in all makes 375: the 75 new ones are offered.
	[Fact]
	public void InvestorsEarnedAfterAClaimAreOfferedThoughFewerThanThoseClaimed()
	{
		TestWorld.Load();
		Give(4e15);
		Claim();
		Give(2.25e15);
		Assert.Equal("75", Investors.TotalAngelToClaimText.text);
	}

	[Fact]
	public void AGoldClaimCosts20GoldAndKeepsTheProgress()
	{
		TestWorld.Load();
		Give(4e15);
		MessageDispatcher.SendMessage("test", "OnIncrementGold", 25.0, 0);
		Investors.OnClaimInvestors();
		Investors.OnClaimPopupNoReset_Chips();
		Assert.True(Investors.ClaimWithChipsPopup[0].activeSelf);
		Investors.OnClaimInvestorsConfirmation("yes");
		Assert.Equal(5, Money.TotalGold);
		Assert.Equal(300, Investors.TotalAngel);
		Assert.Equal(4e15, Money.totalMoney);
	}

	[Fact]
	public void AGoldClaimWithoutTwentyGoldIsRefused()
	{
		TestWorld.Load();
		Give(4e15);
		MessageDispatcher.SendMessage("test", "OnIncrementGold", 19.0, 0);
		Investors.OnClaimInvestors();
		Investors.OnClaimPopupNoReset_Chips();
		Assert.True(Investors.OnShowNotEnoughGold[0].activeSelf);
		Assert.False(Investors.ClaimWithChipsPopup[0].activeSelf);
		Assert.Equal(19, Money.TotalGold);
		Assert.Equal(0, Investors.TotalAngel);
	}

	[Fact]
	public void AnInvestorUpgradeSpendsInvestorsAndMultipliesItsBusinessesProfit()
	{
		TestWorld.Load();
		AngelUpGradeScript upgrades = TestWorld.Find<AngelUpGradeScript>("Upgrades/AngelUpgradeManager");
		// Upgrade 9, "Sushi Home Delivery Surge": Delivery x3 for 38147 investors.
		upgrades.OnUpProfit(9);
		Assert.False(upgrades.angelSpenTpopUp[0].activeSelf);
		Give(1e20);
		Claim();
		Give(60);
		Gen("Delivery").OnUnlockGen();
		double earnings = Gen("Delivery").earningsPerCycle;
		upgrades.OnUpProfit(9);
		Assert.True(upgrades.angelSpenTpopUp[0].activeSelf);
		upgrades.OnAcceptSpendProgrammer();
		Assert.Equal(47434 - 38147, Investors.TotalAngel);
		Assert.Equal(3 * earnings, Gen("Delivery").earningsPerCycle, 6);
	}

	[Fact]
	public void AnInvestorUpgradeBoughtLeavesOneCheckRunningAndItsBonusCountedOnce()
	{
		TestWorld.Load();
		Give(1e20);
		Claim();
		AngelUpGradeScript upgrades = TestWorld.Find<AngelUpGradeScript>("Upgrades/AngelUpgradeManager");
		// Each check pass tells the buy-all button its state: as many passes after a purchase as before.
		int checks = 0;
		MessageDispatcher.AddListener("OnChangeStatusBuy_Angle", m => checks++, true);
		Host.Advance(6);
		int before = checks;
		// Upgrade 9: Delivery x3.
		upgrades.OnUpProfit(9);
		upgrades.OnAcceptSpendProgrammer();
		checks = 0;
		Host.Advance(6);
		Assert.InRange(checks, before - 1, before + 1);

		upgrades.enabled = false;
		upgrades.enabled = true;
		Assert.Equal(3, upgrades.GenMultipliers[1]);
	}

	// A managed business runs and tutorial 3 is done: the rating request comes after its wait.
	static RateReviewScript AskToRate()
	{
		TestWorld.Load();
		Give(1000);
		Game.OnBuyManager("Restaurant");
		TutorialManager tutorial = TestWorld.Find<TutorialManager>("Managers/TutorialManager");
		tutorial.OnTutorialShowEvent(3);
		tutorial.OnCloseTutorialUsingChar(3);
		RateReviewScript rate = TestWorld.Find<RateReviewScript>("RateReviewHandler");
		rate.OnCheckIfHasRateReview();
		Host.Advance(rate.timeShowup + 10, 10);
		Assert.True(rate.rateReviewObj[0].activeSelf);
		return rate;
	}

	static void Click(RateReviewScript rate, string button)
	{
		rate.rateReviewObj[0].transform.GetChild(1).Find(button).GetComponent<Button>().onClick.Invoke();
	}

	[Fact]
	public void RatingOpensTheStoreAndPaysTwelveHoursOfTimeWarpOnceOnComingBack()
	{
		RateReviewScript rate = AskToRate();
		Click(rate, "YesBtn");
		Assert.Equal(rate.GplayRateMeLink, Host.OpenedUrls.Single());
		GeneratorScript gen = Gen("Restaurant");
		double before = Money.totalMoney;
		Host.Pause(true);
		Host.Pause(false);
		Host.Pause(true);
		Host.Pause(false);
		Assert.Equal(12 * 3600 * gen.earningsPerCycle / gen.tempTime, Money.totalMoney - before, 3);
		Assert.True(rate.rateReviewObjReward[0].activeSelf);
	}

	// The player quits and comes back the given hours later (the quit's time is saved that much earlier).
	static RateReviewScript Away(int hours)
	{
		Host.Quit();
		ES2.Save(DateTime.Now.AddHours(-hours).ToBinary().ToString(), "RateReviewTimeLeftOffline");
		TestWorld.Load("MainScene", Host.SaveFolder);
		RateReviewScript rate = TestWorld.Find<RateReviewScript>("RateReviewHandler");
		rate.OnCheckIfHasRateReview();
		return rate;
	}

	[Fact]
	public void LaterAsksAgainADayLater()
	{
		Click(AskToRate(), "NoBtn");
		Assert.False(Away(23).rateReviewObj[0].activeSelf);
		RateReviewScript rate = Away(2);
		Assert.True(rate.rateReviewObj[0].activeSelf);
		Assert.Equal("<color=#FF4F00FF>+24 hours Time-warp.</color>", rate.rateReviewObj[0].transform.GetChild(1).Find("RewardText").GetComponent<TextMeshProUGUI>().text);
	}
}
