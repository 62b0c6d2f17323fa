using UnityEngine;
using com.ootii.Messages;

/// <summary>
/// Beside TimeTrackerScript, which calls OnCheck100Mil every two minutes of play: reports once, through the
/// analytics (OnSendAnalytics_Unity), when the player's cash first reaches 100 million.
/// </summary>
public class AdStatsTracker : MonoBehaviour
{
	public void OnCheck100Mil()
	{
		// The game scene holds the money; the splash does not.
		if (!ES2.Exists("Reached100Mil") && GameObject.Find("Managers/MoneyManager") && GameObject.Find("Managers/MoneyManager").GetComponent<MoneyManager>().totalMoney >= 100000000)
		{
			ES2.Save(1, "Reached100Mil");
			MessageDispatcher.SendMessage(this, "OnSendAnalytics_Unity", new string[] { "Cash", "Reached 100 Million" }, 0);
		}
	}
}
