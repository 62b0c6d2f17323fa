using System;
using com.ootii.Messages;
using UnityEngine;
using Xunit;
using static TestWorld;

/// <summary>The daily gold and the free timed reward.</summary>
public class RewardsTests
{
	static DailyRewardScript Daily { get { return TestWorld.Find<DailyRewardScript>("DailyRewardManager"); } }
	static RewardManager Reward { get { return TestWorld.Find<RewardManager>("RewardManager"); } }

	// The player quits and comes back the given number of days after the last collect.
	static void ComeBack(int days)
	{
		Host.Quit();
		ES2.Save(Convert.ToString(DateTime.Now.AddDays(-days)), "PlayDate");
		TestWorld.Load("MainScene", Host.SaveFolder);
	}

	static void AwayHours(double hours)
	{
		Host.Quit();
		ES2.Save(DateTime.Now.AddHours(-hours).ToBinary().ToString(), "sysString");
		TestWorld.Load("MainScene", Host.SaveFolder);
		Host.Advance(1.5f);
	}

	static double Collect()
	{
		double before = Money.TotalGold;
		Daily.OnCollectReward();
		return Money.TotalGold - before;
	}

	[Fact]
	public void TheDailyGoldComesOnceADayAndItsStreakMovesOnOrStartsOver()
	{
		TestWorld.Load();
		Assert.False(Daily.dailyRewardbtn.activeSelf);
		ComeBack(1);
		Assert.True(Daily.dailyRewardbtn.activeSelf);
		Assert.Equal(5, Collect());
		Assert.False(Daily.dailyRewardbtn.activeSelf);
		TestWorld.Restart();
		Assert.False(Daily.dailyRewardbtn.activeSelf);
		ComeBack(1);
		Assert.Equal(10, Collect());
		ComeBack(2);
		Assert.True(Daily.dailyRewardbtn.activeSelf);
		Assert.Equal(5, Collect());
	}

	[Fact]
	public void TheFreeRewardPaysItsChipsAfterTheAdAndIsBackWhenItsTimeHasRun()
	{
		// The first start only sets the clock at 0; the reward is there from the next start on.
		TestWorld.Load();
		Host.Advance(2);
		TestWorld.Restart();
		// The saved state is read 1.5 s of game time after the start; Find by path sees only shown objects.
		Host.Advance(1.3f);
		Assert.Null(GameObject.Find("RewardManager/rewardbtn"));
		Host.Advance(0.3f);
		Assert.NotNull(GameObject.Find("RewardManager/rewardbtn"));

		Reward.OnStartRewardTime();
		MessageDispatcher.SendMessage("ad", "OnShowReward", 0, 0);
		Assert.True(Reward.rewardPopupClaim.activeSelf);
		double before = Money.TotalGold;
		Reward.OnCloseClaimReward();
		Assert.Equal(Reward.rewardTextClaim.text, Money.TotalGold - before + " Golds");

		// Four hours to wait: two played, one away, then one more away.
		Reward.OncloseRewardPopup();
		Host.Advance(7200, 60);
		AwayHours(1);
		Assert.False(Reward.rewardbtn.activeSelf);
		AwayHours(1.01);
		Assert.True(Reward.rewardbtn.activeSelf);
	}

	// Ready when its four hours have run in play, or while paused: then in the shop too, and still on the next start.
	[Fact]
	public void TheFreeRewardIsReadyWhenItsTimeRunsOutInPlayOrAway()
	{
		TestWorld.Load();
		Host.Advance(2);
		TestWorld.Restart();
		Host.Advance(1.6f);
		Reward.OnStartRewardTime();
		Reward.OncloseRewardPopup();
		Host.Advance(4 * 3600 + 120, 60);
		Assert.True(Reward.hasReward);
		Assert.True(Reward.rewardbtn.activeSelf);
		Assert.True(Reward.shoprewardLand.activeSelf);

		Reward.OncloseRewardPopup();
		Host.Pause(true);
		ES2.Save(DateTime.Now.AddHours(-5).ToBinary().ToString(), "sysString");
		Host.Pause(false);
		Host.Advance(1.6f);
		Assert.True(Reward.shoprewardLand.activeSelf);
		AwayHours(0);
		Assert.True(Reward.hasReward);
		Assert.True(Reward.rewardbtn.activeSelf);
	}
}
