using System;
using System.IO;
using com.ootii.Messages;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>Purchases through IAP_Script and the store stand-in; the cloud save through FirebaseDataBaseScript.</summary>
public class StoreTests : IDisposable
{
	/// <summary>
	/// Read once, before the constructor overwrites it, so that Dispose can restore whatever value
	/// the process started with.
	/// </summary>
	readonly string database = Environment.GetEnvironmentVariable("CLOUD_DATABASE_FILE");

	public StoreTests()
	{
		// The file sits in a fresh folder and is only created when a save goes up, which lets the
		// failed sign-in test check that it does not exist.
		Environment.SetEnvironmentVariable("CLOUD_DATABASE_FILE", Path.Combine(TestWorld.NewSaveFolder(), "cloud.json"));
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("CLOUD_DATABASE_FILE", database);
		UnityPurchasing.Pays = false;
		Social.FailSignIn = false;
	}

	[Fact]
	public void AGoldPackShowsItsPriceAndPaysItsGoldOnlyWhenPaid()
	{
		TestWorld.Load();
		ShopManager shop = TestWorld.Find<ShopManager>("Managers/ShopManager");
		MoneyManager money = TestWorld.Find<MoneyManager>("Managers/MoneyManager");
		// 4.5 seconds of game time pass before the price labels are compared with the strings
		// IAP_Script holds.
		Host.Advance(4.5f);
		string[] prices = TestWorld.Find<IAP_Script>("GameTimer").StringtempCurrency;
		Assert.Equal(prices[2], shop.iapBtns[2].GetComponent<TextMeshProUGUI>().text);
		Assert.Equal(prices[6], shop.specialBtn[0].GetComponent<TextMeshProUGUI>().text);

		// With Pays still false the first purchase must leave gold unchanged; after Pays is set,
		// the same call adds exactly 150.
		double gold = money.TotalGold;
		shop.OnBuyGold(150);
		Assert.Equal(gold, money.TotalGold);
		UnityPurchasing.Pays = true;
		shop.OnBuyGold(150);
		Assert.Equal(gold + 150, money.TotalGold);
	}

	[Fact]
	public void TheStarterPackPaidGivesItsMoneyOnceAndEndsTheOffer()
	{
		TestWorld.Load();
		StartPackScript pack = TestWorld.Find<StartPackScript>("StarterPackManager");
		MoneyManager money = TestWorld.Find<MoneyManager>("Managers/MoneyManager");
		TutorialManager tutorial = TestWorld.Find<TutorialManager>("Managers/TutorialManager");
		// Step 13 of the tutorial is shown and closed before the pack is opened, which brings the
		// starter pack offer into reach.
		tutorial.OnTutorialShowEvent(13);
		tutorial.OnCloseTutorialUsingChar(13);
		pack.OnShowStarterPackFromUpgrade();
		pack.OnShowPackPopup();
		double cash = money.totalMoney;

		UnityPurchasing.Pays = true;
		TestWorld.Find<IAP_Script>("GameTimer").OnBuyStarterPack();
		Host.Advance(1);
		Assert.Equal(cash + 1e9, money.totalMoney);
		Assert.False(pack.PackPopup[0].activeSelf);
		Assert.False(pack.starterPackBtns[0].activeSelf);
		// This ES2 key, tied to the current world, is what records that the pack was bought.
		Assert.True(ES2.Exists("DoneStarterPack" + Scenes.World));
	}

	[Fact]
	public void TheSpecialOfferClosesOnlyWhenPaid()
	{
		TestWorld.Load();
		GameManager game = TestWorld.Find<GameManager>("Managers/GameManager");
		IAP_Script iap = TestWorld.Find<IAP_Script>("GameTimer");
		game.OnSpecialoffer();
		iap.OnBuySpecialOffer();
		Assert.True(game.specialOfferPopup[0].activeSelf);
		UnityPurchasing.Pays = true;
		iap.OnBuySpecialOffer();
		Assert.False(game.specialOfferPopup[0].activeSelf);
	}

	// The start program's start: the splash signs in and hands over to MainScene.
	static TutorialManager SignInToMainScene(string saveFolder)
	{
		Program.Start(saveFolder);
		Assert.Equal("MainScene", Application.loadedLevelName);
		return TestWorld.Find<TutorialManager>("Managers/TutorialManager");
	}

	[Fact]
	public void WhenSignInFailsTheGameStillStartsAndNothingGoesToTheCloud()
	{
		Social.FailSignIn = true;
		SignInToMainScene(TestWorld.NewSaveFolder()).OnRestorePopup();
		Host.Advance(1);
		Assert.False(File.Exists(Environment.GetEnvironmentVariable("CLOUD_DATABASE_FILE")));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ASaveWrittenUpIsOfferedToANewSaveFolderAndBroughtDown()
	{
		TutorialManager tutorial = SignInToMainScene(TestWorld.NewSaveFolder());
		MessageDispatcher.SendMessage(this, "OnIncrementMoney", 5000d, 0);
		MessageDispatcher.SendMessage(this, "OnIncrementGold", 30d, 0);
		TestWorld.Find<GameManager>("Managers/GameManager").OnUpgradeProfit("Restaurant");
		double cash = TestWorld.Find<MoneyManager>("Managers/MoneyManager").totalMoney;
		tutorial.OnRestorePopup(); // nothing in the cloud yet: the local save goes up
		Host.Advance(1);

		// A second start on a new folder acts as a new device, so its money is 0 until the cloud
		// save is brought down.
		tutorial = SignInToMainScene(TestWorld.NewSaveFolder());
		MoneyManager money = TestWorld.Find<MoneyManager>("Managers/MoneyManager");
		Assert.Equal(0, money.totalMoney);
		tutorial.OnRestorePopup();
		Host.Advance(1);
		// Under the popup's cloud panel, child 3 shows the gold and child 4 shows the cash.
		Transform cloud = tutorial.RestorGameSavePop[0].transform.GetChild(1).GetChild(2);
		Assert.True(tutorial.RestorGameSavePop[0].activeSelf);
		Assert.Equal("= 30", cloud.GetChild(3).GetComponent<TextMeshProUGUI>().text);
		Assert.Equal("$" + money.GetStringForValue(cash), cloud.GetChild(4).GetComponent<TextMeshProUGUI>().text);

		cloud.Find("okaybtn").GetComponent<Button>().onClick.Invoke();
		// Pressing okay reloads MainScene, so the managers are found again afterwards; the one
		// upgrade made earlier shows as Restaurant level 2.
		Host.Advance(5);
		Assert.Equal("MainScene", Application.loadedLevelName);
		money = TestWorld.Find<MoneyManager>("Managers/MoneyManager");
		Assert.Equal(cash, money.totalMoney);
		Assert.Equal(30, money.TotalGold);
		Assert.Equal(2, TestWorld.Find<GeneratorScript>("Generators/LandScape/Restaurant").levelItem);
	}
}
