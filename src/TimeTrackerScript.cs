using System;
using UnityEngine;


/// <summary>
/// Persistent singleton that counts play time for the current day and reports every two minutes.
/// </summary>
public class TimeTrackerScript : MonoBehaviour {
	private static TimeTrackerScript _instance;
	public float TimeSpentInApp;
	public float cashTimeTrack;
	public static TimeTrackerScript instance{
		get {
			if (_instance == null)
			{
				_instance = FindObjectOfType<TimeTrackerScript>();

				// Throws if no instance exists in the scene, because _instance stays null.
				DontDestroyOnLoad(_instance.gameObject);
			}
			
			return _instance;
		}
	}

	void Awake()
	{
		if(_instance == null)
		{
			//If I am the first instance, make me the Singleton
			_instance = this;
			DontDestroyOnLoad(this);
		}
		else
		{
			//If a Singleton already exists and you find
			//another reference in scene, destroy it!
			if(this != _instance)
			{
				// Only the duplicate is destroyed. OnLoadFiles still runs for it below.
				Destroy(this.gameObject);
			}
		}
		OnLoadFiles();
	}

	void OnLoadFiles()
	{
		if (ES2.Exists("DayCheckToday")) {
			DateTime DayCheck = Convert.ToDateTime(ES2.Load<string> ("DayCheckToday"));
			// Calendar days are compared, so 23:00 to 01:00 starts the new day's total.
			int DiffDays = DateTime.Now.Date.Subtract (DayCheck.Date).Days;
			if (DiffDays >= 1) {
				TimeSpentInApp = 0;
				ES2.Save (TimeSpentInApp, "TimeSpentInApp");
			} else {
				TimeSpentInApp = ES2.Load<float> ("TimeSpentInApp");
			}
		} else {
			ES2.Save (TimeSpentInApp, "TimeSpentInApp");
			// On first run no DayCheckToday is written; it is written only on pause or quit.
			ES2.Save (Convert.ToString(DateTime.Now), "TapSpinDate");
		}
	}
	// Update is called once per frame
	void Update () {
		TimeSpentInApp += Time.deltaTime;
		cashTimeTrack += Time.deltaTime;

		// 60*2 = 120 seconds of foreground time between checks.
		if (cashTimeTrack >= 60*2) {
			base.gameObject.GetComponent<AdStatsTracker> ().OnCheck100Mil ();
			cashTimeTrack = 0; 
		}

	}

	void OnApplicationQuit()
	{
		ES2.Save (TimeSpentInApp, "TimeSpentInApp");
		ES2.Save (Convert.ToString(DateTime.Now), "DayCheckToday");
	}

	void OnApplicationPause (bool pauseStatus)
	{
		if (pauseStatus) {
			ES2.Save (Convert.ToString(DateTime.Now), "DayCheckToday");
			ES2.Save (TimeSpentInApp, "TimeSpentInApp");
		} else if (!pauseStatus) {
			OnLoadFiles();
		}
	}
}
