/*
 * Runs two timed business unlocks, index 0 for the resort and 1 for the old school, whose state
 * lives in the parallel arrays TimeBusinessUnlock, timerLaunch and AmountBusiness. OpenBusiness
 * charges the price through dispatched messages, saves the remaining seconds under an ES2 key and
 * sets timerLaunch. After that, Update counts the seconds down each frame while the world is
 * "Bitcoin". OnReduceTimeLaunch and OnCalculateTimeDuringOffline take time off the same counters,
 * and when one runs out its unlock buttons are swapped for launch buttons. The class also switches
 * between the MissionControl and EventsObject panel sets.
 */
using System;
using System.Runtime.CompilerServices;
using com.ootii.Messages;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BusinessManagerScript : MonoBehaviour
{
	/// <summary>
	/// Starts in the same panel state that OnOpenMissionControl sets, without the button sound.
	/// </summary>
	private void Start()
	{
		for (int i = 0; i < this.MissionControl.Length; i++)
		{
			this.MissionControl[i].SetActive(true);
		}
		for (int j = 0; j < this.EventsObject.Length; j++)
		{
			this.EventsObject[j].SetActive(false);
		}
	}

	private void OnDisable()
	{
	}

	/// <summary>
	/// Takes the seconds in the message data, which must be a boxed float, off each business whose
	/// save key exists; OpenBusiness creates that key. A result at or below zero is clamped to 0,
	/// and Update's next subtraction then makes it negative and completes the unlock, provided
	/// timerLaunch is set.
	/// </summary>
	private void OnReduceTimeLaunch(IMessage rMessage)
	{
		float seconds = (float)rMessage.Data;
		if (ES2.Exists("OpenResort"))
		{
			this.TimeBusinessUnlock[0] -= seconds;
			if (this.TimeBusinessUnlock[0] <= 0f)
			{
				this.TimeBusinessUnlock[0] = 0f;
			}
			else
			{
				// Hours come from TotalHours and do not wrap, so 3725 seconds shows "01:02:05" and
				// 90000 seconds shows "25:00:00".
				TimeSpan timeSpan = TimeSpan.FromSeconds(this.TimeBusinessUnlock[0]);
				for (int i = 0; i < this.Resort_Message_2_Time.Length; i++)
				{
					this.Resort_Message_2_Time[i].text = ((int)timeSpan.TotalHours).ToString("d2") + ":" + timeSpan.Minutes.ToString("d2") + ":" + timeSpan.Seconds.ToString("d2");
				}
			}
			ES2.Save<float>(this.TimeBusinessUnlock[0], "OpenResort");
			ES2.Save<float>(this.TimeBusinessUnlock[0], "OpenResort_Time");
		}
		if (ES2.Exists("OpenOldSchool"))
		{
			this.TimeBusinessUnlock[1] -= seconds;
			if (this.TimeBusinessUnlock[1] <= 0f)
			{
				this.TimeBusinessUnlock[1] = 0f;
			}
			else
			{
				TimeSpan timeSpan = TimeSpan.FromSeconds(this.TimeBusinessUnlock[1]);
				for (int j = 0; j < this.OldSchool_Message_2_Time.Length; j++)
				{
					this.OldSchool_Message_2_Time[j].text = ((int)timeSpan.TotalHours).ToString("d2") + ":" + timeSpan.Minutes.ToString("d2") + ":" + timeSpan.Seconds.ToString("d2");
				}
			}
			ES2.Save<float>(this.TimeBusinessUnlock[1], "OpenOldSchool");
			ES2.Save<float>(this.TimeBusinessUnlock[1], "OpenOldSchool_Time");
		}
	}

	/// <summary>
	/// BusinessNum indexes AmountBusiness, and only 0 or 1 starts a timer; any other valid index
	/// still charges the price and sends OnShowWatchLauch. PopButton gets 1 on success and 2 when
	/// money is short.
	/// </summary>
	public void OpenBusiness(int BusinessNum)
	{
		if (this.MoneyManagerObj.totalMoney >= this.AmountBusiness[BusinessNum])
		{
			MessageDispatcher.SendMessage(this, "PopButton", 1, 0f);
			MessageDispatcher.SendMessage(this, "OnDicrementMoney", this.AmountBusiness[BusinessNum], 0f);
			if (BusinessNum == 0)
			{
				this.OnShowUnlockBtn_Resort();
				// Saving the current remaining time creates the key that OnReduceTimeLaunch checks
				// before it touches this counter.
				ES2.Save<float>(this.TimeBusinessUnlock[0], "OpenResort");
				this.timerLaunch[0] = true;
				MessageDispatcher.SendMessage(this, "OnSendAnalytics_Unity", new string[]
				{
					"Business",
					"OpenResort"
				}, 0f);
			}
			else if (BusinessNum == 1)
			{
				this.OnShowUnlockBtn_OldSchool();
				ES2.Save<float>(this.TimeBusinessUnlock[1], "OpenOldSchool");
				this.timerLaunch[1] = true;
				MessageDispatcher.SendMessage(this, "OnSendAnalytics_Unity", new string[]
				{
					"Business",
					"OpenOldSchool"
				}, 0f);
			}
			MessageDispatcher.SendMessage(this, "OnShowWatchLauch", 0, 0.3f);
			return;
		}
		MessageDispatcher.SendMessage(this, "PopButton", 2, 0f);
	}

	/// <summary>
	/// Uses the launchBtnResort index for Resort_Message_1, Resort_Message_2_Time and
	/// UnlockBtnResort, so those arrays must be at least as long. Saving 0 keeps the key present,
	/// so later OnReduceTimeLaunch calls only re-clamp it at zero.
	/// </summary>
	private void OnShowLaunchBtn_Resort()
	{
		for (int i = 0; i < this.launchBtnResort.Length; i++)
		{
			this.launchBtnResort[i].SetActive(true);
			this.Resort_Message_1[i].text = "OPEN FOR".ToUpper();
			this.Resort_Message_2_Time[i].text = "Business".ToUpper();
			ES2.Save<float>(0f, "OpenResort");
			ES2.Save<float>(0f, "OpenResort_Time");
			this.UnlockBtnResort[i].SetActive(false);
		}
		MessageDispatcher.SendMessage(this, "OnShowWatchLauch", 0, 0.3f);
	}

	/// <summary>
	/// launchBtnResort is indexed by the UnlockBtnResort count and must be at least as long.
	/// </summary>
	private void OnShowUnlockBtn_Resort()
	{
		for (int i = 0; i < this.UnlockBtnResort.Length; i++)
		{
			this.launchBtnResort[i].SetActive(false);
			this.UnlockBtnResort[i].SetActive(true);
			this.UnlockBtnResort[i].GetComponentInChildren<TextMeshProUGUI>().text = "OPENING";
		}
	}

	private void OnShowLaunchBtn_OldSchool()
	{
		for (int i = 0; i < this.launchBtnOldSchool.Length; i++)
		{
			this.launchBtnOldSchool[i].SetActive(true);
			this.OldSchool_Message_1[i].text = "OPEN FOR".ToUpper();
			this.OldSchool_Message_2_Time[i].text = "Business".ToUpper();
			ES2.Save<float>(0f, "OpenOldSchool");
			ES2.Save<float>(0f, "OpenOldSchool_Time");
			this.UnlockBtnOldSchool[i].SetActive(false);
		}
		MessageDispatcher.SendMessage(this, "OnShowWatchLauch", 0, 0.3f);
	}

	private void OnShowUnlockBtn_OldSchool()
	{
		for (int i = 0; i < this.UnlockBtnOldSchool.Length; i++)
		{
			this.launchBtnOldSchool[i].SetActive(false);
			this.UnlockBtnOldSchool[i].SetActive(true);
			this.UnlockBtnOldSchool[i].GetComponentInChildren<TextMeshProUGUI>().text = "OPENING";
		}
	}

	/// <summary>
	/// This method and OnOpenEvents set opposite states, so only one panel set is active after
	/// either call.
	/// </summary>
	public void OnOpenMissionControl()
	{
		MessageDispatcher.SendMessage(this, "PopButton", 1, 0f);
		for (int i = 0; i < this.MissionControl.Length; i++)
		{
			this.MissionControl[i].SetActive(true);
		}
		for (int j = 0; j < this.EventsObject.Length; j++)
		{
			this.EventsObject[j].SetActive(false);
		}
	}

	public void OnOpenEvents()
	{
		MessageDispatcher.SendMessage(this, "PopButton", 1, 0f);
		for (int i = 0; i < this.MissionControl.Length; i++)
		{
			this.MissionControl[i].SetActive(false);
		}
		for (int j = 0; j < this.EventsObject.Length; j++)
		{
			this.EventsObject[j].SetActive(true);
		}
	}

	/// <summary>
	/// Zeroing the counter lets the next Update subtraction go below zero and finish the unlock, as
	/// long as timerLaunch[0] is set and the world is "Bitcoin".
	/// </summary>
	public void OnTestTime_Resort()
	{
		this.TimeBusinessUnlock[0] = 0f;
	}

	public void OnTestTime_OldSchool()
	{
		this.TimeBusinessUnlock[1] = 0f;
	}

	/// <summary>
	/// Reads "sysString" as the string form of a DateTime.ToBinary value and turns the time since
	/// then into whole seconds with Convert.ToInt32. Each running timer loses that many seconds.
	/// For example, 60 seconds left and 90 away gives -30, which stops the timer and shows the
	/// launch buttons. This path does not check the world name.
	/// </summary>
	private void OnCalculateTimeDuringOffline()
	{
		if (!ES2.Exists("sysString"))
		{
			return;
		}
		this.currentDate = DateTime.Now;
		int secondsAway = Convert.ToInt32(this.currentDate.Subtract(DateTime.FromBinary(Convert.ToInt64(ES2.Load<string>("sysString")))).TotalSeconds);
		if (this.timerLaunch[0])
		{
			Debug.Log(secondsAway.ToString() + " " + this.TimeBusinessUnlock[0].ToString());
			this.TimeBusinessUnlock[0] -= secondsAway;
			if (this.TimeBusinessUnlock[0] <= 0f)
			{
				this.timerLaunch[0] = false;
				Debug.Log("Opened");
				this.Resort_Business = true;
				this.OnShowLaunchBtn_Resort();
			}
		}
		if (this.timerLaunch[1])
		{
			Debug.Log(secondsAway.ToString() + " " + this.TimeBusinessUnlock[1].ToString());
			this.TimeBusinessUnlock[1] -= secondsAway;
			if (this.TimeBusinessUnlock[1] <= 0f)
			{
				this.timerLaunch[1] = false;
				Debug.Log("Opened");
				this.OSB_Business = true;
				this.OnShowLaunchBtn_OldSchool();
			}
		}
	}

	private void Update()
	{
		// In other worlds, Update leaves both counters untouched.
		if (this.MoneyManagerObj.worldName == "Bitcoin")
		{
			if (this.timerLaunch[0])
			{
				this.TimeBusinessUnlock[0] -= Time.deltaTime;
				// The strict comparison means a value of exactly 0 waits one more frame before
				// completing.
				if (this.TimeBusinessUnlock[0] < 0f)
				{
					this.timerLaunch[0] = false;
					this.Resort_Business = true;
					this.TimeBusinessUnlock[0] = 0f;
					ES2.Save<float>(0f, "OpenResort");
					this.OnShowLaunchBtn_Resort();
				}
				else
				{
					TimeSpan timeSpan = TimeSpan.FromSeconds(this.TimeBusinessUnlock[0]);
					for (int i = 0; i < this.Resort_Message_2_Time.Length; i++)
					{
						this.Resort_Message_2_Time[i].text = ((int)timeSpan.TotalHours).ToString("d2") + ":" + timeSpan.Minutes.ToString("d2") + ":" + timeSpan.Seconds.ToString("d2");
					}
				}
			}
			if (this.timerLaunch[1])
			{
				this.TimeBusinessUnlock[1] -= Time.deltaTime;
				if (this.TimeBusinessUnlock[1] < 0f)
				{
					this.timerLaunch[1] = false;
					this.OSB_Business = true;
					this.TimeBusinessUnlock[1] = 0f;
					ES2.Save<float>(0f, "OpenOldSchool");
					this.OnShowLaunchBtn_OldSchool();
					return;
				}
				TimeSpan timeSpan = TimeSpan.FromSeconds(this.TimeBusinessUnlock[1]);
				for (int j = 0; j < this.OldSchool_Message_2_Time.Length; j++)
				{
					this.OldSchool_Message_2_Time[j].text = ((int)timeSpan.TotalHours).ToString("d2") + ":" + timeSpan.Minutes.ToString("d2") + ":" + timeSpan.Seconds.ToString("d2");
				}
			}
		}
	}

	private void OnApplicationQuit()
	{
	}

	/// <summary>
	/// Packs the text and end time into a two-element string array for the
	/// OnSetupNotificationBusiness listener.
	/// </summary>
	private void OnSetUpNotification(string messageString, string timeEnd)
	{
		MessageDispatcher.SendMessage(this, "OnSetupNotificationBusiness", new string[]
		{
			messageString,
			timeEnd
		}, 0f);
	}

	public MoneyManager MoneyManagerObj;

	public GameObject[] MissionControl;

	public GameObject[] EventsObject;

	public GameObject[] launchPads;

	public float[] TimeBusinessUnlock;

	public double[] AmountBusiness;

	/// <summary>
	/// Set true when the resort countdown ends, either in Update or offline; this class never sets
	/// it back to false.
	/// </summary>
	public bool Resort_Business;

	public bool OSB_Business;

	public TextMeshProUGUI[] Resort_Message_1;

	public TextMeshProUGUI[] Resort_Message_2_Time;

	public TextMeshProUGUI[] OldSchool_Message_1;

	public TextMeshProUGUI[] OldSchool_Message_2_Time;

	public GameObject[] launchBtnResort;

	public GameObject[] UnlockBtnResort;

	public GameObject[] launchBtnOldSchool;

	public GameObject[] UnlockBtnOldSchool;

	private DateTime currentDate;

	private DateTime oldDate;

	/// <summary>
	/// True while a countdown runs; OpenBusiness sets it and each completion path clears it.
	/// </summary>
	public bool[] timerLaunch;
}
