using System.Linq;
using com.ootii.Messages;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CoinsTests
{
	static MoneyManager Money { get { return TestWorld.Find<MoneyManager>("Managers/MoneyManager"); } }

	[Fact]
	public void Explore()
	{
		TestWorld.Load();
		MessageDispatcher.SendMessage("test", "OnIncrementMoney", 1000.0, 0);
		TutorialManager t = TestWorld.Find<TutorialManager>("Managers/TutorialManager");
		t.OnTutorialShowEvent(10); t.OnCloseTutorialUsingChar(10);
		ConveyorScript c = TestWorld.Find<ConveyorScript>("Managers/Conveyor");
		System.Console.WriteLine("tut " + t.tutorialStats[10] + " sm " + c.StartMoving + " cd " + c.countdownSpawn);
		c.StartMoving = true; c.countdownSpawn = true;
		Host.Advance(151, 1);
		var boxes = Host.Objects.Where(o => o.name.StartsWith("GiftBox")).ToList();
		System.Console.WriteLine("boxes " + string.Join(",", boxes.Select(b => b.name + ":" + b.transform.parent?.name)));
		boxes.Last().GetComponent<Button>().onClick.Invoke();
		System.Console.WriteLine("offered " + c.Offered);
		Host.Frame(); Host.Frame(); Host.Frame(); Host.Frame(); Host.Frame();
		var coins = Host.Objects.Where(o => o.GetComponent<CoinScript>() != null).ToList();
		System.Console.WriteLine("coins " + string.Join(",", coins.Select(b => b.name + ":" + b.transform.parent?.name + ":" + b.GetComponent<CoinScript>().enabled+ b.activeInHierarchy)));
		System.Console.WriteLine("money " + Money.totalMoney + " gold " + Money.TotalGold + " errors " + string.Join("\n", Host.Errors));
		Host.Advance(5);
		System.Console.WriteLine("money " + Money.totalMoney + " gold " + Money.TotalGold + " errors " + string.Join("\n", Host.Errors));
	}
}
