/*
 * Covers the timed extras, driving each reward the way the game does: Watch sets the ad name on
 * AdController and calls its finished-ad handler, and other rewards are sent straight as
 * OnSpinnerGiveReward messages with a slot index. Time is then advanced, often in long steps, and
 * the test reads back multipliers, cash, gold, saved keys and the notifications scheduled on quit
 * or pause. HireFirstManager lets the Restaurant run by itself at 1 per 0.6 s cycle, so time warps
 * and deals can be checked as whole cycles, for example one hour paying 3600 / 0.6 = 6000.
 */
using System;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using com.ootii.Messages;
using UnityEngine;
using Xunit;

/// <summary>The timed extras: the ad boost and its reminder, the wheel's spins and its tutorial, the weekend
/// deal, Sensei's journey and the 100 million report.</summary>
public class ExtrasTests
{
	// A rewarded ad has played to its end: AdController hands out what it was watched for.
	static void Watch(string ad)
	{
		// adNameUsed chooses which reward OnSHowingADS hands out; the two seconds after it let
		// delayed messages from the dispatcher arrive on later frames.
		AdController ads = TestWorld.Find<AdController>("GameTimer");
		ads.adNameUsed = ad;
		ads.OnSHowingADS();
		Host.Advance(2);
	}

	// The first business gets its manager, so it runs by itself (and time warps pay for it).
	static GeneratorScript HireFirstManager()
	{
		// 1000 is exactly the Restaurant manager's price.
		MessageDispatcher.SendMessage(null, "OnIncrementMoney", 1e3, 0);
		TestWorld.Find<GameManager>("Managers/GameManager").OnBuyManager("Restaurant");
		return TestWorld.Find<GeneratorScript>("Generators/LandScape/Restaurant");
	}

	[Fact]
	public void AdBoostDoublesProfitsSixTimesADayAndEnds()
	{
		TestWorld.Load();
		TimeManager boost = TestWorld.Find<TimeManager>("TimeManager");
		GeneratorScript gen = TestWorld.Find<GeneratorScript>("Generators/LandScape/Restaurant");
		Watch("admultiplier");
		Assert.True(boost.adMultiplierStatus);
		// Four hours, 14400 s; the range allows for the two seconds Watch advances.
		Assert.InRange(boost.adTimerHolder, 14390, 14400);
		// The first of six daily boosts is used, so five remain.
		Assert.Equal("You have 5 more ad bonuses that you can use today", boost.onPopupAdRemaining.text);
		// The boost doubles the level-1 earnings of 1.
		Assert.Equal(2, gen.earningsPerCycle);

		// Five more uses bring the daily limit down to 0, which swaps the watch button for
		// continue.
		for (int i = 0; i < 5; i++) Watch("admultiplier");
		Assert.Equal(0, boost.adMultiplierLimit);
		Assert.False(boost.watchbtn.activeSelf);
		Assert.True(boost.continueBtn.activeSelf);

		// Covers all six boosts' time even if they add up, in 600 s steps.
		Host.Advance(6 * 14400, 600);
		Assert.False(boost.adMultiplierStatus);
		Assert.Equal(1, gen.earningsPerCycle);
	}

	[Fact]
	public void AtQuitARunningBoostLeavesItsReminders()
	{
		TestWorld.Load();
		TimeManager boost = TestWorld.Find<TimeManager>("TimeManager");
		Watch("admultiplier");
		MyCustomMessage reminder = null;
		MessageDispatcher.AddListener("OnSetCustomNotification", m => reminder = (MyCustomMessage)m, true);
		float left = boost.adTimerHolder;
		// Quitting schedules notification 2 with the boost's remaining time; the reminder message
		// is read only after one more frame.
		Host.Quit();
		Assert.Equal(left, NotificationManager.Scheduled.Single(n => n.Id == 2).Delay.TotalSeconds, 0);
		Host.Frame(1);
		Assert.Equal(left, reminder.NotificationTime);
		Assert.StartsWith("Ohayou!", reminder.NotificationMessage);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void WatchAndSpinTurnsTheWheelToASlotAndPaysIt()
	{
		TestWorld.Load();
		SpinHandler spin = TestWorld.Find<SpinHandler>("Managers/SpinHandler");
		Watch("WatchSpin");
		Host.Advance(3);
		float turned = spin.wheelObj[0].transform.localEulerAngles.z;
		// The wheel stops at three full turns (1080°) plus 45° per slot: for example 1215° gives
		// slot (1215 − 1080) / 45 = 3.
		int slot = (int)(turned - 1080) / 45;
		Assert.Equal(1080 + slot * 45, turned, 1);
		// Only a Chips slot pays gold and only a Multiplier slot sets TotalMultiplier; every other
		// slot leaves both at 0.
		Assert.Equal(spin.Rewards[slot] == "Chips" ? spin.giveRewards[slot] : 0, TestWorld.Find<MoneyManager>("Managers/MoneyManager").TotalGold);
		Assert.Equal(spin.Rewards[slot] == "Multiplier" ? spin.giveRewards[slot] : 0, spin.TotalMultiplier);
	}

	[Fact]
	public void TimeWarpSlotPaysHoursOfManagedEarnings()
	{
		TestWorld.Load();
		HireFirstManager();
		MoneyManager money = TestWorld.Find<MoneyManager>("Managers/MoneyManager");
		double before = money.totalMoney;
		MessageDispatcher.SendMessage(null, "OnSpinnerGiveReward", 2, 0);
		// Slot 2 pays one hour of managed earnings: 3600 / 0.6 = 6000 cycles of 1.
		Assert.Equal(3600 / 0.6, money.totalMoney - before, 2);
	}

	[Fact]
	public void SpinMultiplierPaysUntilItsTimeAndTheAddedTimeRunOut()
	{
		TestWorld.Load();
		SpinHandler spin = TestWorld.Find<SpinHandler>("Managers/SpinHandler");
		GeneratorScript gen = TestWorld.Find<GeneratorScript>("Generators/LandScape/Restaurant");
		// Slot 0 gives the x2 multiplier, raising the cycle from 1 to 2.
		MessageDispatcher.SendMessage(null, "OnSpinnerGiveReward", 0, 0);
		Assert.Equal(2, gen.earningsPerCycle);
		Watch("WatchSpinAddtime");
		// At 7000 s the multiplier still holds; by 7200 s it and the added time have run out.
		Host.Advance(7000, 100);
		Assert.Equal(2, spin.TotalMultiplier);
		Host.Advance(200, 100);
		Assert.Equal(0, spin.TotalMultiplier);
		Assert.Equal(1, gen.earningsPerCycle);
	}

	[Fact]
	public void WeekendDealOpensWhenTheWheelMultiplierEndsAndPaysItsDaysOnce()
	{
		TestWorld.Load();
		WeekendDealsHandler deal = TestWorld.Find<WeekendDealsHandler>("WeekendDealsHandler");
		// No deal days, so starting the deal leaves its button hidden.
		deal.dealWeekDays = new DayOfWeek[0];
		deal.OnStartWeekendDeal();
		Assert.False(deal.dealBtns[0].activeSelf);

		deal.dealWeekDays = new[] { DateTime.Now.DayOfWeek };
		// Slot 6's multiplier ends within 1810 s, and the deal opens when it does.
		MessageDispatcher.SendMessage(null, "OnSpinnerGiveReward", 6, 0);
		Host.Advance(1810, 10);
		Assert.True(deal.dealBtns[0].activeSelf);

		HireFirstManager();
		MoneyManager money = TestWorld.Find<MoneyManager>("Managers/MoneyManager");
		double before = money.totalMoney;
		deal.OnTakeWeekendDeal();
		// One day of managed earnings: 86400 / 0.6 = 144000.
		Assert.Equal(86400 / 0.6, money.totalMoney - before, 1);
		Assert.False(deal.dealBtns[0].activeSelf);
		// A second start keeps the deal closed, so it pays only once.
		deal.OnStartWeekendDeal();
		Assert.False(deal.dealBtns[0].activeSelf);
	}

	[Fact]
	public void SenseisJourneyRunsItsCourseAcrossARestart()
	{
		TestWorld.Load();
		TutorialManager tutorial = TestWorld.Find<TutorialManager>("Managers/TutorialManager");
		tutorial.OnTutorialShowEvent(13);
		tutorial.OnCloseTutorialUsingChar(13);
		TestWorld.Find<StartPackScript>("StarterPackManager").OnShowStarterPackFromUpgrade();
		Host.Advance(1);
		ExplorationScriptNew journey = TestWorld.Find<ExplorationScriptNew>("Exploration");
		ExplorationTutorial hints = TestWorld.Find<ExplorationTutorial>("Managers/ExplorationTutorial");
		Assert.True(journey.explorationBtns[0].activeSelf);
		Assert.True(hints.TutorialObj[0].activeSelf);

		journey.OnStartExploration();
		Assert.True(ES2.Exists("ActiveExploration"));
		Assert.True(hints.TutorialObj[1].activeSelf);
		// Pausing schedules notification 8 for the journey's full 14400 s.
		Host.Pause(true);
		NotificationParams back = NotificationManager.Scheduled.Single(n => n.Id == 8);
		Assert.Equal("Sensei's Journey Finished!", back.Title);
		Assert.Equal(14400, back.Delay.TotalSeconds, 0);
		Host.Pause(false);

		// The boost takes an hour off, leaving about 10800 s.
		Watch("BoostExploration");
		Assert.InRange(journey.timeShowup, 10790, 10800);
		// The journey, saved under ActiveExploration, resumes with its remaining time after the
		// restart.
		TestWorld.Restart();
		journey = TestWorld.Find<ExplorationScriptNew>("Exploration");
		Assert.True(journey.OnStartTime);
		Assert.InRange(journey.timeShowup, 10790, 10800);

		Host.Advance(10800, 600);
		Assert.False(journey.OnStartTime);
		// The finished journey pays 10 gold.
		Assert.Equal(10, TestWorld.Find<MoneyManager>("Managers/MoneyManager").TotalGold);
	}

	[Fact]
	public void ReachingHundredMillionCashIsReportedOnce()
	{
		TestWorld.Load("SplashScreen");
		int reports = 0;
		// Counts only the analytics messages whose first field is "Cash".
		MessageDispatcher.AddListener("OnSendAnalytics_Unity", m => reports += ((string[])m.Data)[0] == "Cash" ? 1 : 0, true);
		Host.Advance(125, 1);
		Assert.Equal(0, reports);
		MessageDispatcher.SendMessage(null, "OnIncrementMoney", 1e8, 0);
		// The report comes within 125 s of crossing 100 million, and the next 125 s bring no
		// second one.
		Host.Advance(125, 1);
		Assert.Equal(1, reports);
		Host.Advance(125, 1);
		Assert.Equal(1, reports);
	}

	[Fact]
	public void TheFreeSpinOpensTheWheelWithItsTutorialStepsAndGreatGoesBackToTheWheel()
	{
		TestWorld.Load();
		SpinHandler spin = TestWorld.Find<SpinHandler>("Managers/SpinHandler");
		SpinnerTutorial tutorial = TestWorld.Find<SpinnerTutorial>("Managers/SpinnerTutorial");
		// Sensei's journey ends, and brings the free spin.
		TestWorld.Find<ExplorationScriptNew>("Exploration").OnStartExploration();
		Host.Advance(14400, 600);
		Assert.True(spin.freespinBtn[0].activeSelf);
		Assert.True(tutorial.TutorialObj[0].activeSelf);

		spin.OnShowSpinner();
		Assert.True(spin.SpinWheelPanel[0].activeSelf);
		Assert.True(tutorial.TutorialObj[1].activeSelf);
		tutorial.OnSkipTutorial(1);
		Assert.False(tutorial.TutorialObj[1].activeSelf || tutorial.TutorialObj[2].activeSelf);
		// Skipping at step 1 marks the first three steps done and leaves the last open.
		Assert.Equal(new[] { true, true, true, false }, ES2.LoadList<bool>("SpinnerTutorial"));

		// Slot 1 opens the result panel, child 7; its okay button hides it and shows the wheel,
		// child 6.
		MessageDispatcher.SendMessage(null, "OnSpinnerGiveReward", 1, 0);
		Transform result = spin.SpinWheelPanel[0].transform.GetChild(7);
		Assert.True(result.gameObject.activeSelf);
		result.Find("okaybtn").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Assert.False(result.gameObject.activeSelf);
		Assert.True(spin.SpinWheelPanel[0].transform.GetChild(6).gameObject.activeSelf);
	}
}
