using System;
using System.Linq;
using AppAdvisory.Ads;
using com.ootii.Messages;
using GoogleMobileAds.Api;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestWorld;

/// <summary>Coins: the gift boxes on the belt, the coins they drop flying to their counter, and the rolling
/// bonus coins.</summary>
public class CoinsTests : IDisposable
{
	static void Click(GameObject o) { o.GetComponent<Button>().onClick.Invoke(); }
	static GameObject[] All(string name) { return Host.Objects.Where(o => o.name == name).ToArray(); }
	ConveyorScript belt;

	public void Dispose() { RewardBasedVideoAd.FailToLoad = false; AdsManager.CloseEarly = false; }

	// With 1000 in cash, no box comes until tutorial 10 is done; then one comes and is tapped. The weights
	// make the roll pick the given reward (0 coins, 1 gold, 2 big cash offer, 3 big gold offer).
	void TapBox(int pick)
	{
		TestWorld.Load();
		MessageDispatcher.SendMessage("test", "OnIncrementMoney", 1000.0, 0);
		belt = TestWorld.Find<ConveyorScript>("Managers/Conveyor");
		Host.Advance(belt.timeShowup + 1, 1);
		Assert.Empty(All("GiftBox(Clone)"));
		TutorialManager tutorial = TestWorld.Find<TutorialManager>("Managers/TutorialManager");
		tutorial.OnTutorialShowEvent(10);
		tutorial.OnCloseTutorialUsingChar(10);
		float[] w = new float[4];
		w[pick] = 99;
		belt.coinWeight = w[0]; belt.gensWeight = w[1]; belt.bigcoinWeight = w[2]; belt.gens15Weight = w[3];
		Host.Advance(belt.timeShowup + 1, 1);
		Click(All("GiftBox(Clone)")[0]);
		Host.Advance(0.5f);
	}

	[Fact]
	public void ATappedCoinSendsEveryCoinToItsCounterWhichPaysAndPulses()
	{
		TapBox(0);
		GameObject[] coins = All("Coin(Clone)");
		Assert.Equal(5, coins.Length);
		Transform icon = GameObject.Find("Managers/CashIcon").transform;
		Click(coins[0]);
		float peak = 0;
		for (int i = 0; i < 11; i++) { Host.Frame(); peak = Math.Max(peak, icon.localScale.x); }
		// Each coin carries 5% of the cash; untapped, they would rest a second before flying.
		Assert.Equal(1250, Money.totalMoney, 6);
		Assert.Empty(All("Coin(Clone)"));
		Assert.True(peak > 1.2f);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AGoldBoxDropsThreeGold()
	{
		TapBox(1);
		Host.Advance(4);
		Assert.Equal(3, Money.TotalGold);
		Assert.Equal(1000, Money.totalMoney);
		Assert.Empty(All("GiftBox(Clone)"));
	}

	[Fact]
	public void TheBigCashOfferPaysTwiceTheCashOnceItsAdIsWatched()
	{
		TapBox(2);
		Transform offer = belt.OfferPopup[0].transform.GetChild(0);
		Assert.True(belt.OfferPopup[0].activeSelf);
		Assert.Equal(Money.GetStringForValue(2000), offer.GetChild(2).GetComponent<TextMeshProUGUI>().text);
		TestWorld.Find<NetWorkCheck>("Options").networkState = true;
		Click(offer.GetChild(4).gameObject);
		Host.Advance(2);
		Click(belt.OfferPopupReward[0].transform.GetChild(0).GetChild(4).gameObject);
		Host.Advance(3);
		Assert.Equal(3000, Money.totalMoney, 6);
	}

	[Fact]
	public void AnOfferAdClosedEarlyPaysNothingAndTheBoxesComeAgain()
	{
		RewardBasedVideoAd.FailToLoad = true;
		AdsManager.CloseEarly = true;
		TapBox(3);
		TestWorld.Find<NetWorkCheck>("Options").networkState = true;
		Click(belt.OfferPopup[0].transform.GetChild(0).GetChild(4).gameObject);
		Host.Advance(belt.timeShowup + 2, 1);
		Assert.Equal(0, Money.TotalGold);
		Assert.False(belt.OfferPopupReward[0].activeSelf);
		Assert.Equal(2, All("GiftBox(Clone)").Count(b => b.GetComponent<Button>().enabled));
		// The opened boxes are gone: only the new pair is on the belt.
		Assert.Equal(2, All("GiftBox(Clone)").Length);
	}

	static void LevelTo25(GeneratorScript gen) { MessageDispatcher.SendMessage("test", "OnAdvisorUpgrade" + gen.name, 25.0 - gen.levelItem, 0); }

	// Whether the bonus coins roll by within the longest wait (10 s, then 180 s).
	static bool Rolled(BonusController bonus)
	{
		for (int i = 0; i < 200; i++)
		{
			Host.Advance(1, 1);
			if (bonus.BottomBunos[0].activeSelf) return true;
		}
		return false;
	}

	[Fact]
	public void OnceFiveBusinessesReachLevel25BonusCoinsRollByAndATapPays()
	{
		TestWorld.Load();
		MessageDispatcher.SendMessage("test", "OnIncrementMoney", 1e15, 0);
		BonusController bonus = TestWorld.Find<BonusController>("Managers/BonusController");
		// The first of the five is the last to reach level 25.
		foreach (GeneratorScript gen in bonus.generators.Skip(1).Take(4)) LevelTo25(gen);
		Assert.False(Rolled(bonus));
		LevelTo25(bonus.generators[0]);
		Assert.True(Rolled(bonus));

		double before = Money.totalMoney;
		bonus.OnBonusCoins(bonus.coinObj[0]);
		double paid = Money.totalMoney - before;
		Assert.Contains(paid, bonus.randomCoin);
		Assert.Equal("$" + paid, All("BonusText(Clone)").Single().GetComponent<TextMeshPro>().text);
	}

	[Fact]
	public void TheBonusCoinsRollOnceACycle()
	{
		TestWorld.Load();
		Give(1e15);
		BonusController bonus = TestWorld.Find<BonusController>("Managers/BonusController");
		foreach (GeneratorScript gen in bonus.generators.Take(5)) LevelTo25(gen);
		Assert.True(Rolled(bonus));
		// With a 1 s countdown a cycle is a wait of 5 or 10 s, about 1 s and the 8 s roll, so 300 s
		// hold about 15 to 21 rolls.
		bonus.timeCoin = new float[] { 1 };
		int rolls = 0;
		MessageDispatcher.AddListener("PopButton", m => { if ((int)m.Data == 5) rolls++; }, true);
		Host.Advance(300, 0.5f);
		Assert.InRange(rolls, 13, 22);
	}
}
