/*
 * Covers the MainScene businesses through GameManager, GeneratorScript and the upgrade scripts,
 * checking cash, level, cycle time and earnings after each action. Price mirrors the level cost so
 * the expected cash can be computed rather than hard-coded. Each test loads a fresh world, gives
 * it cash and calls the same methods the buttons call.
 */
using System;
using com.ootii.Messages;
using UnityEngine;
using Xunit;
using static TestWorld;

/// <summary>The businesses in MainScene: buying levels, earning, managers, multipliers, saves and the earnings
/// ticker. The first business (Restaurant) starts at level 1, earns 1 per level in 0.6 s, its
/// levels cost 4 × 1.07^level and its manager 1000.</summary>
public class BusinessTests
{
	/// <summary>
	/// Looked up on each use, so after TestWorld.Restart it finds the new scene's objects.
	/// </summary>
	static GameManager Game { get { return TestWorld.Find<GameManager>("Managers/GameManager"); } }
	static GeneratorScript Gen(string code) { return TestWorld.Find<GeneratorScript>("Generators/LandScape/" + code); }

	/// <summary>
	/// Sums the cost of n levels bought one after another from the given level: Price(1, 1) is 4 ×
	/// 1.07 = 4.28, and Price(1, 11) adds the prices of levels 1 to 11.
	/// </summary>
	static double Price(int level, int n)
	{
		double price = 0;
		for (int i = 0; i < n; i++) price += 4 * Math.Pow(1.07, level + i);
		return price;
	}

	[Fact]
	public void BuyingX1X10AndMaxChargesTheLevelsPriceAndAddsThem()
	{
		TestWorld.Load();
		Give(1000);
		Gen("Delivery").OnUnlockGen();
		Assert.True(ES2.Load<bool>("btnName_Delivery?tag=Status"));
		// Unlocking Delivery takes 60 of the 1000.
		Assert.Equal(940, Money.totalMoney, 6);

		GeneratorScript gen = Gen("Restaurant");
		Game.OnUpgradeProfit("Restaurant");
		Assert.Equal(2, gen.levelItem);
		Assert.Equal(940 - Price(1, 1), Money.totalMoney, 6);

		// From x1 to x10: level 2 plus 10 gives 12, and its cost joins the first purchase's, so
		// the total is Price(1, 11).
		Game.OnChangeMultiplier();
		Game.OnUpgradeProfit("Restaurant");
		Assert.Equal(12, gen.levelItem);
		Assert.Equal(940 - Price(1, 11), Money.totalMoney, 6);

		// Two more presses pass x100 and reach max.
		Game.OnChangeMultiplier();
		Game.OnChangeMultiplier();
		Game.OnUpgradeProfit("Restaurant");
		Assert.True(gen.levelItem > 12);
		// Max stops only when the next level is out of reach, so what is left is below its price.
		Assert.InRange(Money.totalMoney, 0, Price(gen.levelItem, 1));
		Assert.Empty(Host.Errors);
	}

	// The upgrade calculator with 300 to spend on levels from 100 at 10% more each: 110, 121, 133.10, ...
	[Fact]
	public void TheUpgradeCalculatorPricesX1X10AndMaxAndKeepsAPurchase()
	{
		Host.Reset();
		Host.Log = System.IO.TextWriter.Null;
		Host.SaveFolder = NewSaveFolder();
		Scenes.Register();
		Host.LoadScene("MainScene");
		// Set as in the inspector, before its Start on the first frame.
		UpgradeCalutulator calc = TestWorld.Find<UpgradeCalutulator>("Upgrades/Calculator");
		calc.temptotalMoney = 300; calc.upgradeAmount = 100; calc.percentUpgrade = 0.1; calc.OnStart = true;
		// Sets the multiplier, runs one frame so the calculator redraws, and reads back the price
		// text with " ready" when the button can be pressed.
		System.Func<int, string> show = m => { calc.multiplier = m; Host.Frame(); return calc.upText.text + (calc.upBtn.interactable ? " ready" : ""); };
		// x10 sums 100 × 1.1^1 … 100 × 1.1^10 = 1100 × (1.1^10 − 1) ≈ 1753.12, more than 300, so
		// not ready.
		Assert.Equal("$1753.12", show(10));
		// Max: 110 + 121 = 231 fits in 300, while adding 133.10 would make 364.10.
		Assert.Equal("$231.00 ready", show(0));
		Assert.Equal("$110.00 ready", show(1));
		calc.OnReduce();
		Assert.Equal("$121.00 ready", show(1));
		calc.OnReduce();
		// After buying 110 and 121, 69 is left, below 133.10.
		Assert.Equal("$133.10", show(1));
	}

	[Fact]
	public void ATappedBusinessPaysOneCycleAndAManagedOneKeepsPaying()
	{
		TestWorld.Load();
		Gen("Restaurant").OnTapGen();
		Host.Advance(2);
		// One tap pays a single cycle of 1 at level 1.
		Assert.Equal(1, Money.totalMoney);

		Give(1000);
		Game.OnBuyManager("Restaurant");
		Host.Advance(5.9f);
		// The manager leaves 1; 5.9 s hold nine whole 0.6 s cycles, so 1 + 9 = 10.
		Assert.Equal(10, Money.totalMoney);
	}

	[Fact]
	public void HiringWithoutEnoughCashChangesNothing()
	{
		TestWorld.Load();
		// One short of the manager's 1000.
		Give(999);
		Game.OnBuyManager("Restaurant");
		Assert.False(Gen("Restaurant").hasManagerGen);
		Assert.False(ES2.Load<bool>("btnName_Restaurant?tag=HasManager"));
		Assert.Equal(999, Money.totalMoney);
	}

	[Fact]
	public void ACashUpgradeMilestonesAndDoubleSpeedChangeWhatACyclePays()
	{
		TestWorld.Load();
		Give(1e17);
		GeneratorScript gen = Gen("Restaurant");
		TestWorld.Find<UpGradeScript>("Upgrades/CashUpgradeManager").OnUpProfit(0);
		// The first cash upgrade makes the level-1 cycle pay 3.
		Assert.Equal(3, gen.earningsPerCycle);

		// x100: level 101 passes the milestones 25, 50 and 100, each doubling the speed.
		Game.OnChangeMultiplier();
		Game.OnChangeMultiplier();
		Game.OnUpgradeProfit("Restaurant");
		// Three doublings: 0.6 / 2 / 2 / 2.
		Assert.Equal(0.6f / 8, gen.tempTime);

		// Level 501: 200, 300 and 400 double it again, and 500 adds x3 to the cash upgrade's x3.
		for (int i = 0; i < 4; i++) Game.OnUpgradeProfit("Restaurant");
		Assert.Equal(0.6f / 64, gen.tempTime);
		// 501 levels, each paying 3 from the level's own earnings plus 3 from the milestone on top
		// of the upgrade.
		Assert.Equal(501 * (3 + 3), gen.earningsPerCycle);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheBusinessesAreThereAgainAfterARestart()
	{
		TestWorld.Load();
		Give(3e5);
		TestWorld.Find<UpGradeScript>("Upgrades/CashUpgradeManager").OnUpProfit(0);
		Game.OnUpgradeProfit("Restaurant");
		Game.OnBuyManager("Restaurant");

		TestWorld.Restart();
		GeneratorScript gen = Gen("Restaurant");
		Assert.Equal(2, gen.levelItem);
		Assert.True(gen.hasManagerGen);
		// Level 2 times the cash upgrade's 3, so both the level and the upgrade were kept across
		// the restart.
		Assert.Equal(2 * 3, gen.earningsPerCycle);
		double before = Money.totalMoney;
		Host.Advance(1);
		Assert.True(Money.totalMoney > before);
	}

	[Fact]
	public void TheTickerShowsWhatEachBusinessEarnsACycle()
	{
		TestWorld.Load();
		Give(10);
		Game.OnUpgradeProfit("Restaurant");
		Host.Advance(1);
		string shown = TestWorld.Find<Scroll>("Managers/Ticker").tinkerText1.GetComponent<TMPro.TextMeshProUGUI>().text;
		// After the upgrade the Restaurant earns 2 a cycle; Delivery, still locked, shows 0.
		Assert.StartsWith("Sushi Restaurant $2.00 <sprite name=PriceUp> Sushi Home Delivery $0.00 ", shown);
	}
}
