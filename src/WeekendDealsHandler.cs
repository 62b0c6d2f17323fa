using System;
using UnityEngine;
using com.ootii.Messages;

/// <summary>
/// The weekend deal, started when the starter pack or a wheel multiplier runs out: on the deal days its buttons
/// show, once a day; taking it gives dealDays days of time warp, which ShopManager pays on OnDealsTimeWarp.
/// </summary>
public class WeekendDealsHandler : MonoBehaviour
{
	public GameObject[] dealBtns;
	public int dealDays = 1;
	public DayOfWeek[] dealWeekDays = { DayOfWeek.Saturday, DayOfWeek.Sunday };

	public void OnStartWeekendDeal()
	{
		// The day the deal was last taken is saved, so it shows again only on another deal day.
		bool open = Array.IndexOf(dealWeekDays, DateTime.Now.DayOfWeek) >= 0 && !(ES2.Exists("WeekendDealTaken") && ES2.Load<string>("WeekendDealTaken") == DateTime.Now.ToString("yyyy-MM-dd"));
		for (int i = 0; i < dealBtns.Length; i++)
		{
			dealBtns[i].SetActive(open);
		}
	}

	public void OnTakeWeekendDeal()
	{
		ES2.Save(DateTime.Now.ToString("yyyy-MM-dd"), "WeekendDealTaken");
		MessageDispatcher.SendMessage(this, "OnDealsTimeWarp", dealDays, 0);
		OnStartWeekendDeal();
	}
}
