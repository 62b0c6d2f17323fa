/*
 * Builds local notifications from two inspector arrays and hands them to NotificationManager,
 * driven by messages sent through MessageDispatcher. OnEnable registers a handler for each message
 * name and OnDisable removes them, so messages sent while the object is disabled do nothing. When
 * the app pauses or quits, the script cancels every pending notification and then reschedules the
 * whole set. When the app resumes, it only cancels. Several slots only fire while scene objects
 * found by name (TimeManager, StarterPackManager, Exploration) are in a given state. Those slots
 * take their delays from those objects instead of the array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using com.ootii.Messages;
using Assets.SimpleAndroidNotifications;
using UnityEngine.UI;

public class FpNotificationSCript : MonoBehaviour {

    /// <summary>
    /// Parallel to ScheduleNotificationTime: slot i's text is paired with slot i's delay in
    /// seconds. ScheduleNotificationTime must be at least as long as this array, or scheduling
    /// throws.
    /// </summary>
    public string[] ShowPopupNotificationMessage;
	public float[] ScheduleNotificationTime;
	int numMessageUsed;
	int numNotificationSet;
	/// <summary>
	/// Sized to the message count by OnInitNotification; until that message arrives it is null.
	/// </summary>
	int[] NotificationId;
	/// <summary>
	/// Becomes true three seconds after Awake, through OnSetNotification.
	/// </summary>
	bool tokenSent;
	private static FpNotificationSCript _instance;
	/// <summary>
	/// Lazily falls back to a scene search the first time it is read. It stays null if no instance
	/// exists.
	/// </summary>
	public static FpNotificationSCript instance{
		get {
			if (_instance == null)
			{
				_instance = FindObjectOfType<FpNotificationSCript>();
			}
			
			return _instance;
		}
	}
	AudioSource audioPlayer;
	void Awake()
	{
		StartCoroutine (OnSetNotification());

	}
	IEnumerator OnSetNotification()
	{
		yield return new WaitForSeconds (3);
		tokenSent = true;
	}
	// Update is called once per frame
	void Update () {
	
	}
	void OnEnable()
	{
		// The name string must match the sender's exactly. "OnCancelScheduleNotification" (with
		// "ule") reaches the handler that cancels everything. "OnCancelSchedulaNotification"
		// reaches the empty one.
		MessageDispatcher.AddListener("OnCancelScheduleNotification", OnCancelScheduleNotification, true);
		MessageDispatcher.AddListener("OnStartSchedulaNotification", OnStartSchedulaNotification, true);
		MessageDispatcher.AddListener("OnCancelSchedulaNotification", OnCancelSchedulaNotification, true);
		MessageDispatcher.AddListener("OnInitNotification", OnInitNotification, true);
		MessageDispatcher.AddListener("OnSetCustomNotification", OnSetCustomNotification, true);
		MessageDispatcher.AddListener("OnSetupNotificationBusiness", OnSetupNotificationBusiness, true);
	}
	void OnDisable()
	{
		MessageDispatcher.RemoveListener("OnCancelScheduleNotification", OnCancelScheduleNotification, true);
		MessageDispatcher.RemoveListener("OnStartSchedulaNotification", OnStartSchedulaNotification, true);
		MessageDispatcher.RemoveListener("OnCancelSchedulaNotification", OnCancelSchedulaNotification, true);
		MessageDispatcher.RemoveListener("OnInitNotification", OnInitNotification, true);
		MessageDispatcher.RemoveListener("OnSetCustomNotification", OnSetCustomNotification, true);
		MessageDispatcher.RemoveListener("OnSetupNotificationBusiness", OnSetupNotificationBusiness, true);
	}
	void OnSetCustomNotification(IMessage rMessage)
	{
		var message = (MyCustomMessage)rMessage;
		string mssg = message.NotificationMessage;
		int timeNotify = (int)message.NotificationTime;
	}
	/// <summary>
	/// Data must be a string array: message text at index 0, and the delay in seconds as text at
	/// index 1. float.Parse throws if index 1 is not a number.
	/// </summary>
	void OnSetupNotificationBusiness(IMessage rMessage)
	{
		string[] mssg = (string[])rMessage.Data;

		string msgText = mssg[0];
		
		float delaySeconds = float.Parse(mssg[1]);
		
		NotificationParams notification = new NotificationParams
		{
			Id = UnityEngine.Random.Range(0, int.MaxValue),
			Delay = TimeSpan.FromSeconds(delaySeconds),
			Title = Application.productName.ToString(),
			Message = msgText,
			Ticker = "Ticker",
			Sound = true,
			Vibrate = true,
			Light = true,
			SmallIcon = NotificationIcon.Bell,
			SmallIconColor = new Color(0, 0.5f, 0),
			LargeIcon = "app_icon"
		};
		NotificationManager.SendCustom(notification);
	}
	void OnInitNotification(IMessage rMessage)
	{
		NotificationId = new int[ShowPopupNotificationMessage.Length];
		numMessageUsed = ShowPopupNotificationMessage.Length;
		for(int i =0; i< numMessageUsed; i++)
		{
		}
	}
	void OnCancelSchedulaNotification(IMessage rMessage)
	{
	}
	/// <summary>
	/// Walks every message slot. Slots 2 and 5–9 have their own rules, which may change the delay
	/// and title or skip the slot. Every other slot is sent with its configured delay. The slot
	/// index is used as the notification id.
	/// </summary>
	void OnStartSchedulaNotification(IMessage rMessage)
	{
		numMessageUsed = ShowPopupNotificationMessage.Length;
		for(int i =0; i< numMessageUsed; i++)
		{
			bool NotifyCheck = false;
			string notifythis = ShowPopupNotificationMessage[i];
			float delaySeconds = ScheduleNotificationTime[i];
			string titlename = Application.productName.ToString();
			// Slot 2 is sent only in MainScene with the ad multiplier active, and fires when the
			// ad timer runs out.
			if (i == 2) {
				if (Application.loadedLevelName == "MainScene"){
					if (GameObject.Find("TimeManager").GetComponent<TimeManager>().adMultiplierStatus) {
						delaySeconds = GameObject.Find("TimeManager").GetComponent<TimeManager>().adTimerHolder;
						NotifyCheck = true;
					}
				}
			} else if (i==5) {
				if (Application.loadedLevelName == "MainScene"){
					if (GameObject.Find("TimeManager").GetComponent<TimeManager>().adMultiplierStatus) {
						// Slot 5 fires four hours (14400 s) after the ad timer ends; for example,
						// adTimerHolder 600 gives 15000 s.
						delaySeconds = GameObject.Find("TimeManager").GetComponent<TimeManager>().adTimerHolder + 60 * 60 *4;
						NotifyCheck = true;
					}
				}

			} else if ( i == 6 ){ // starterpack
				if (Application.loadedLevelName == "MainScene"){
					if(GameObject.Find("StarterPackManager")){
						float packTimeLeft = GameObject.Find("StarterPackManager").GetComponent<StartPackScript>().timeEventHolder;
						if (packTimeLeft > 0f && GameObject.Find("StarterPackManager").GetComponent<StartPackScript>().startEventTime) {
							// Slot 6 fires three hours before the starter pack ends. With 14400 s
							// left, it fires after 3600 s. With under three hours left, the result
							// is negative and the slot is skipped.
							delaySeconds = packTimeLeft - (60 * 60 *3);
							NotifyCheck = true;
							if (delaySeconds < 0) {
								Debug.Log ("less 0 3hrs");
								delaySeconds = packTimeLeft;
								NotifyCheck = false;
							}
						} else {
							NotifyCheck = false;
						}
					}
				}
			} else if (i == 7) { // starterpack 1day

				// Slot 7 has no scene check. It fires 24 hours (86400 s) before the pack ends, and
				// is skipped when less than a day remains.
				if(GameObject.Find("StarterPackManager")){
					float packTimeLeft = GameObject.Find("StarterPackManager").GetComponent<StartPackScript>().timeEventHolder;
					if (packTimeLeft > 0f && GameObject.Find("StarterPackManager").GetComponent<StartPackScript>().startEventTime) {
						delaySeconds = packTimeLeft - (60 * 60 *24);
						NotifyCheck = true;
						if (delaySeconds < 0) {
							Debug.Log ("less 0 24hrs");
							delaySeconds = packTimeLeft;
							NotifyCheck = false;
						}
					} else {
						NotifyCheck = false;
					}
				}

			}
			else if (i == 8) { // exploration 
				if(GameObject.Find("Exploration")  ){
					// Slot 8 is sent only while an exploration runs. It fires at the exploration's
					// timeShowup with its own title.
					if(GameObject.Find("Exploration").GetComponent<ExplorationScriptNew>().OnStartTime){
						delaySeconds = GameObject.Find("Exploration").GetComponent<ExplorationScriptNew>().timeShowup;
						titlename = "Sensei's Journey Finished!";
						Debug.Log(titlename + " Set Notification  " + delaySeconds);
						NotifyCheck = true;
					}
				}
				
			}
			else if (i == 9) { // exploration
				if(GameObject.Find("Exploration") ) {

					// Slot 9 is sent only while no exploration runs. It targets the next midnight
					// that begins a Wednesday or Sunday.
					if(!GameObject.Find("Exploration").GetComponent<ExplorationScriptNew>().OnStartTime){
						titlename = "Sensei's Journey Challenge!";
						DateTime currentDate = System.DateTime.Now;
						DayOfWeek today = DateTime.Now.DayOfWeek;
						today.ToString();
						// The "d" format yields the enum's number, Sunday being 0, so todayint
						// runs 0–6.
						var dayOfWeek = today.ToString("d");  // 0 is Sunday

						int todayint = int.Parse(dayOfWeek);
						// The loop scans the days up to and including the next Sunday, so it
						// always meets a Wednesday or Sunday before it ends.
						int numtoEnd = 7-todayint;
						for (int numDay =0;numDay < numtoEnd;numDay ++){
							DayOfWeek day = currentDate.AddDays((numDay+1)).DayOfWeek ;
							if ((day.ToString() == "Wednesday") || (day.ToString() == "Sunday") )  { // hit wed hit sun
								int daysLeftTGo =  int.Parse(currentDate.AddDays ((numDay + 1)).DayOfWeek.ToString("d")) - todayint; //wed 3- 0 = 3
								if (daysLeftTGo < 0) {
									daysLeftTGo += 7;
								}
								// For example, on Monday (1) Wednesday is found with daysLeftTGo
								// 2, giving one full day plus the rest of today. On Thursday (4),
								// Sunday gives 0−4+7 = 3.
								float calc = ((daysLeftTGo - 1)* 24*60*60);
								// The seconds from now until tonight's midnight; adding it makes
								// the delay end exactly at the target day's start.
								float timeLeftInDay= (float)(currentDate.AddDays(1).Date - currentDate).TotalSeconds;
								delaySeconds = ( calc + timeLeftInDay);
								NotifyCheck = true;
								break;
							}

						}


					}

				}
			}
			else{
				NotifyCheck = true;
			}
			// Only slots whose rule passed are sent. Their title is the product name unless slot 8
			// or 9 replaced it.
			if (NotifyCheck) {
				NotificationParams notification = new NotificationParams
				{
					Id = i,
					Delay = TimeSpan.FromSeconds(delaySeconds),
					Title = titlename,
					Message =notifythis,
					Ticker = "Ticker",
					Sound = true,
					Vibrate = true,
					Light = true,
					SmallIcon = NotificationIcon.Bell,
					SmallIconColor = new Color(0, 0.5f, 0),
					LargeIcon = "app_icon"
				};
				NotificationManager.SendCustom(notification); 
			}
		}
	}

	void OnCancelScheduleNotification(IMessage rMessage)
	{
		NotificationManager.CancelAll();
	}

	public void OnNotificationShowPopup()
	{
	}
	public void OnScheduleNotification()
	{
		// A public entry point, so UI or other scripts can trigger scheduling without a message.
		MessageDispatcher.SendMessage(this, "OnStartSchedulaNotification", 0, 0.0f);

	}
	void OnApplicationQuit()
	{
		// Cancel comes before reschedule, so the fresh set replaces whatever was pending.
		MessageDispatcher.SendMessage(this, "OnCancelScheduleNotification", 0, 0f);
		MessageDispatcher.SendMessage(this, "OnStartSchedulaNotification", 0, 0.0f);
	}
	void OnApplicationPause (bool pauseStatus)
	{
		
		if (pauseStatus) {
			MessageDispatcher.SendMessage(this, "OnCancelScheduleNotification", 0, 0f);
			MessageDispatcher.SendMessage(this, "OnStartSchedulaNotification", 0, 0.0f);
		}
		else if (!pauseStatus) {
			// On resume only the cancel runs, so nothing scheduled fires while the game is in the
			// foreground.
			MessageDispatcher.SendMessage(this, "OnCancelScheduleNotification", 0, 0f);
		}
	}

}
