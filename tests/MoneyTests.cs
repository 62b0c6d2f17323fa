/*
 * Checks the cash and gold kept by the shared money manager. One test buys a manager, quits an
 * hour back and collects the offline earnings, then compares them with the offline screen. The
 * others check that a purchase the cash can't cover changes nothing, that the totals and the
 * lifetime earnings come back after a restart, and how large amounts are written. AwayAnHour is
 * public and is also used by the ad-boost test in SlipsTests.
 */
using System;
using com.ootii.Messages;
using TMPro;
using UnityEngine;
using Xunit;
using static TestWorld;

/// <summary>The cash and the gold: offline earnings, spending, saves and the number formatting.</summary>
public class MoneyTests
{
	static GameManager Game { get { return TestWorld.Find<GameManager>("Managers/GameManager"); } }

	// The player quits, is away an hour (the quit's time is saved an hour earlier) and comes back.
	public static void AwayAnHour()
	{
		Host.Quit();
		// Saved after Quit and before the load, so the loaded scene reads a quit time one hour
		// back from the save folder.
		ES2.Save(DateTime.Now.AddHours(-1).ToBinary().ToString(), "sysString_MainScene");
		TestWorld.Load("MainScene", Host.SaveFolder);
		Host.Advance(1.5f);
	}

	[Fact]
	public void CollectingTheOfflineEarningsPaysTheAmountShown()
	{
		TestWorld.Load();
		Give(1000);
		Game.OnBuyManager("Restaurant");
		AwayAnHour();
		// GameScreens[2] is the offline-earnings screen; its shown amount is read before
		// collecting.
		Transform screen = Game.GameScreens[2].transform.Find("OfflineEarningSmallBg/Elements");
		Assert.True(Game.GameScreens[2].activeSelf);
		string shown = screen.Find("MoneyEarn").GetComponent<TextMeshProUGUI>().text;

		double before = Money.totalMoney;
		Game.OnCollectOffline();
		double paid = Money.totalMoney - before;
		// One level earning 1 with its manager: 10% per 5 s, for an hour.
		Assert.Equal(72, paid, 0);
		// The figure on the offline screen is the formatted amount actually paid, with the same
		// "$" prefix as the cash label.
		Assert.Equal("$" + Money.GetStringForValue(paid), shown);
		Assert.Equal("$" + Money.GetStringForValue(Money.totalMoney), Money.totalMoneyText.text);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void BuyingWhatTheCashDoesNotCoverLeavesTheCash()
	{
		TestWorld.Load();
		Give(4);
		Game.OnUpgradeProfit("Restaurant");
		// With 4 in hand the upgrade is refused: the cash stays at 4 and the Restaurant stays at
		// level 1.
		Assert.Equal(4, Money.totalMoney);
		Assert.Equal(1, TestWorld.Find<GeneratorScript>("Generators/LandScape/Restaurant").levelItem);
	}

	[Fact]
	public void TheTotalsAndTheLifetimeEarningsAreThereAgainAfterARestart()
	{
		TestWorld.Load();
		Give(1500);
		MessageDispatcher.SendMessage("test", "OnDicrementMoney", 500.0, 0);
		MessageDispatcher.SendMessage("test", "OnIncrementGold", 12.0, 0);
		// 1500 given less 500 spent leaves 1000, and 12 gold less 5 leaves 7, while the lifetime
		// earnings stay at the 1500 given.
		MessageDispatcher.SendMessage("test", "OnDicrementGold", 5.0, 0);
		TestWorld.Restart();
		Assert.Equal(1000, Money.totalMoney);
		Assert.Equal(1500, Money.lifeTimeEarnings);
		Assert.Equal(7, Money.TotalGold);
		Assert.Equal("$1000.00", Money.totalMoneyTextPort.text);
		Assert.Equal("7", Money.totalGoldText.text);
	}

	[Fact]
	public void AmountsFromAMillionOnAreScaledWithTheirName()
	{
		TestWorld.Load();
		Assert.Equal("999999.50", Money.GetStringForValue(999999.5));
		Assert.Equal("999999", Money.GetStringForValueNumbers(999999));
		// 2.5e12 is written as 2.5 with its scale name, not as a long row of digits.
		Assert.Equal("2.5 Trillion", Money.GetStringForValue(2.5e12));
		// 1e66 is 1000 times a vigintillion (1e63), so the figure before the name can pass 999.
		Assert.Equal("1000 Vigintillion", Money.GetStringForValue(1e66));
	}
}
