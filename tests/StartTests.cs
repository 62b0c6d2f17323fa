using UnityEngine;
using Xunit;

public class StartTests
{
	// The start program's own path: the splash hands over to MainScene, then typed taps buy a level of
	// the first business and it earns by the new level.
	[Fact]
	public void SplashHandsOverAndABusinessIsBoughtAndEarns()
	{
		Program.Start(TestWorld.NewSaveFolder());
		Assert.Equal("MainScene", Application.loadedLevelName);
		for (int i = 0; i < 5; i++)
		{
			Program.Command("Generators/LandScape/Restaurant GeneratorScript.OnTapGen");
			Program.Command("wait 1");
		}
		MoneyManager money = TestWorld.Find<MoneyManager>("Managers/MoneyManager");
		Assert.Equal(5, money.totalMoney);

		Assert.Contains("levelText: 2", Program.Command("Managers/GameManager GameManager.OnUpgradeProfit Restaurant"));
		Program.Command("Generators/LandScape/Restaurant GeneratorScript.OnTapGen");
		Assert.Contains("totalMoneyText: $2.72", Program.Command("wait 1"));
		Assert.Empty(Host.Errors);
	}

	// The player's other acts from the prompt: leaving schedules the reminders and coming back cancels them;
	// turning the device swaps the layouts.
	[Fact]
	public void LeavingComingBackAndTurningReachTheGame()
	{
		Program.Start(TestWorld.NewSaveFolder());
		Assert.Contains("[notification 3 in 1.00:00:00]", Program.Command("leave"));
		Assert.Contains("[notifications] all cancelled", Program.Command("back"));
		Assert.Contains("portraitPanel: shown", Program.Command("turn"));
		Assert.Contains("landscapePanel: shown", Program.Command("turn"));
	}
}
