/*
 * Runs one world's timed ad profit boost, its daily limit of ad boosts, and the offline earnings
 * shown on return. Values persist through ES2 under keys that end in MoneyManagerObj.worldName,
 * and other components talk to it through MessageDispatcher: it takes boost, gold and ad-watch
 * messages and sends "OnSetAdMultiplier" and "OnCheckReward". OnEnable loads the multipliers,
 * starts the CalculateReward coroutine and runs OnSetupAdMultiplierTimer, which restores the day's
 * limit and the remaining boost time. Update counts the boost down every frame, while pause and
 * quit save the remaining time; a resume that doesn't follow an ad runs setup and the reward check
 * again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;
using System;
using System.Security.Cryptography;
using UnityEngine.Purchasing;
using com.ootii.Messages;

public class TimeManager : MonoBehaviour
{
	/// <summary>
	/// Length in seconds of one offline earning interval; CalculateReward divides elapsed seconds
	/// by it, so it must not be zero.
	/// </summary>
	public double offlineSeconds = 5;
	/// <summary>
	/// Offline earnings per interval, summed over all running managed generators by
	/// CalculateReward.
	/// </summary>
	public double numOfflineErn;
	public string[] nameGenerators;

	/// <summary>
	/// Ad boosts left today; it is reset to 6 on a new day and saved as "AdLimitPerDay_".
	/// </summary>
	public int adMultiplierLimit = 6;
	public double adMultiplier = 2;
	public double permanentAdMultiplier = 2;
	public MoneyManager MoneyManagerObj;
	public MainGeneratorScript mainGen;

	private double rewardGet;
	public TextMeshProUGUI onGameTextTimer;
	public TextMeshProUGUI onGameTextTimerPort;
	public TextMeshProUGUI onPopupTextTimer;
	public TextMeshProUGUI onPopupTextTimerPort;
	public TextMeshProUGUI onPopupAdRemaining;
	public TextMeshProUGUI onPopupAdRemainingPort;
	public TextMeshProUGUI onPopupMessage;
	public TextMeshProUGUI onPopupMessagePort;


	public GameObject watchbtn;
	public GameObject continueBtn;
	public GameObject tvboarder;

	public GameObject watchbtnPort;
	public GameObject continueBtnPort;
	public GameObject tvboarderPort;


	/// <summary>
	/// Seconds added to adTimerHolder for each ad-boost start.
	/// </summary>
	public float adMultiplierTimer;
	public bool adMultiplierStatus;
	/// <summary>
	/// Remaining boost time in seconds; Update lowers it by Time.deltaTime while adMultiplierStatus
	/// is true.
	/// </summary>
	public float adTimerHolder;

	private System.DateTime currentDate;
	private System.DateTime oldDate;

	public Color origColor;
	public Color blinkColor;

	public Color lightLightColor;

	/// <summary>
	/// Cleared on pause and set again on resume, so a resume reruns setup and the reward check only
	/// once per pause.
	/// </summary>
	private bool adplier;
	/// <summary>
	/// Set by "OnWatchingAds" so the resume that follows an ad skips the setup and reward rerun.
	/// </summary>
	private bool watchingAds;

	public double AmountBusiness = 0;
	public double BoostGoldMultiplier = 0;

	public TextMeshProUGUI[] multiplierText;


	/// <summary>
	/// Listeners added here are removed in OnDisable with the same arguments; both sides must
	/// change together.
	/// </summary>
	void OnEnable()
	{
		watchingAds = false;

		nameGenerators = mainGen.genNames_Code;

		MessageDispatcher.AddListener("OnStartAdMultiplierTime", OnStartAdMultiplierTime, true);
		MessageDispatcher.AddListener("OnResetAllGenerator", OnResetAllGenerator, true);

		MessageDispatcher.AddListener("OnBoostWithGold", OnBoostWithGold, true);
		MessageDispatcher.AddListener("OnWatchingAds", OnWatchingAds, true);
		MessageDispatcher.AddListener("OnUseAdsLimit", OnUseAdsLimit, true);

		adplier = true;
		// The first load of a world writes the defaults (permanent 2, gold 0) so that later loads
		// find the keys.
		if (ES2.Exists("permanentAdMultiplier_" + MoneyManagerObj.worldName))
		{
			permanentAdMultiplier = ES2.Load<double>("permanentAdMultiplier_" + MoneyManagerObj.worldName);
		}

		else
		{
			permanentAdMultiplier = 2;
			ES2.Save(permanentAdMultiplier, "permanentAdMultiplier_" + MoneyManagerObj.worldName);
		}


		if (ES2.Exists("BoostGoldMultiplier" + MoneyManagerObj.worldName))
		{
			BoostGoldMultiplier = ES2.Load<double>("BoostGoldMultiplier" + MoneyManagerObj.worldName);
		}

		else
		{
			BoostGoldMultiplier = 0;
			ES2.Save(BoostGoldMultiplier, "BoostGoldMultiplier" + MoneyManagerObj.worldName);
		}

		// Shows gold plus permanent no matter whether the boost is on; UpdateMultiplier, run from
		// OnSetupAdMultiplierTimer, replaces this text.
		for(int i=0; i<multiplierText.Length; i++)
        {
			multiplierText[i].text = "x" + (BoostGoldMultiplier + permanentAdMultiplier);
		}

		StartCoroutine(CalculateReward());

		OnSetupAdMultiplierTimer();


	}

   

    /// <summary>
    /// The remaining boost time is written here only while the boost is running.
    /// </summary>
    void OnDisable()
	{
        if (adMultiplierStatus)
        {
			ES2.Save(adTimerHolder, "AdMultiplierTime_" + MoneyManagerObj.worldName);

		}


		MessageDispatcher.RemoveListener("OnStartAdMultiplierTime", OnStartAdMultiplierTime, true);
		MessageDispatcher.RemoveListener("OnResetAllGenerator", OnResetAllGenerator, true);
		MessageDispatcher.RemoveListener("OnBoostWithGold", OnBoostWithGold, true);
		MessageDispatcher.RemoveListener("OnWatchingAds", OnWatchingAds, true);
		MessageDispatcher.RemoveListener("OnUseAdsLimit", OnUseAdsLimit, true);

	}

	/// <summary>
	/// Marks the next resume as coming back from an ad; see OnApplicationPause.
	/// </summary>
	private void OnWatchingAds(IMessage rMessage)
    {
		watchingAds = true;
    }



	/// <summary>
	/// Gold boosts add up and persist. For example, a stored 3 plus Data 2 gives 5, and with the ad
	/// boost on and permanent 2 the message carries 7.
	/// </summary>
	private void OnBoostWithGold(IMessage rMessage)
    {
		

		// Data must hold a boxed double; any other type makes this cast throw.
		double _GoldMultiplier = (double)rMessage.Data;

		
		BoostGoldMultiplier = BoostGoldMultiplier + _GoldMultiplier;

		ES2.Save(BoostGoldMultiplier, "BoostGoldMultiplier" + MoneyManagerObj.worldName);


		// The permanent ad part is counted only while the timed boost runs; the message goes out
		// after 0.5 seconds.
		MessageDispatcher.SendMessage(this, "OnSetAdMultiplier", BoostGoldMultiplier + (adMultiplierStatus ? permanentAdMultiplier : 0), 0.5f);

		UpdateMultiplier();

	}

	private void OnResetAllGenerator(IMessage rMessage)
	{
	}

	/// <summary>
	/// Uses one of today's boosts; OnUpdateAdMultiplier then clamps the limit at zero, updates the
	/// buttons and saves it.
	/// </summary>
	private void OnUseAdsLimit(IMessage rMessage)
    {
		adMultiplierLimit = adMultiplierLimit - 1;
		OnUpdateAdMultiplier();

	}


	/// <summary>
	/// The multiplier message is sent only on the first start; while the boost is already on, a
	/// start only adds time.
	/// </summary>
	private void OnStartAdMultiplierTime(IMessage rMessage)
	{
		if (!adMultiplierStatus)
		{
			adMultiplierStatus = true;
			MessageDispatcher.SendMessage(this, "OnSetAdMultiplier", BoostGoldMultiplier + permanentAdMultiplier, 0.5f);
		}
		
			
		
		for(int i = 0; i < multiplierText.Length; i++)
        {
			multiplierText[i].text = "x" + (BoostGoldMultiplier + permanentAdMultiplier);
		}

		

		
		
		continueBtn.SetActive(false);
		watchbtn.SetActive(false);



		continueBtnPort.SetActive(false);
		watchbtnPort.SetActive(false);

		// Time stacks: 100 seconds left plus a 14400-second adMultiplierTimer gives 14500.
		// OnUpdateAdMultiplier then sets both button pairs again from the remaining limit.
		adTimerHolder = adTimerHolder + adMultiplierTimer;
		OnUpdateAdMultiplier();


	}



	/// <summary>
	/// Inactive with no gold boost shows x2; inactive with gold shows the gold value alone; active
	/// shows gold plus permanent.
	/// </summary>
	private void UpdateMultiplier()
    {

        double _AdMult = BoostGoldMultiplier + permanentAdMultiplier;

		if (!adMultiplierStatus)
			_AdMult = BoostGoldMultiplier + 0;
		
        if (BoostGoldMultiplier == 0 &&  !adMultiplierStatus)
        {
			_AdMult = 2;
        }


		for(int i = 0; i< multiplierText.Length; i++)
        {
			multiplierText[i].text = "x" + _AdMult;

        }

    }

	/// <summary>
	/// Builds the remaining-boost text and sets the buttons. For example, a limit of 1 gives "You
	/// have 1 more ad bonus that you can use today" and shows the watch buttons; a limit of 0 or
	/// below shows the continue buttons instead.
	/// </summary>
	private void OnUpdateAdMultiplier()
	{

		string _bonusWord = "bonuses";
		string _moreWord = "more";
		// _bonusWord picks "bonus" or "bonuses" for the count. _moreWord drops "more" when none are
		// left.
		if (adMultiplierLimit > 0)
		{
			continueBtn.SetActive(false);
			watchbtn.SetActive(true);

			continueBtnPort.SetActive(false);
			watchbtnPort.SetActive(true);


			if (adMultiplierLimit == 1)
            {
				_bonusWord = "bonus";
            }
		}

		else
		{
			_moreWord = "";
			adMultiplierLimit = 0;

			continueBtn.SetActive(true);
			watchbtn.SetActive(false);


			continueBtnPort.SetActive(true);
			watchbtnPort.SetActive(false);

		}

		string _text = "You have " + adMultiplierLimit + " " + _moreWord + " ad " + _bonusWord + " that you can use today";

		onPopupAdRemaining.text = _text;
		onPopupAdRemainingPort.text = _text;
		// The saved limit is what OnSetupAdMultiplierTimer reads back on the same day.
		ES2.Save(adMultiplierLimit,"AdLimitPerDay_" + MoneyManagerObj.worldName);
	}


	/// <summary>
	/// Sets the popup text: an offer of the multiplier while the boost is off, and an offer of more
	/// time while it runs.
	/// </summary>
	public void OpenAdMultiplerScreen()
    {
		double _AdMult = BoostGoldMultiplier + permanentAdMultiplier;

		if (BoostGoldMultiplier == 0 && !adMultiplierStatus)
        {
			_AdMult = 2;
        }
        if (!adMultiplierStatus)
        {
			onPopupMessage.text = "Watch fine quality ad and will recieve a x" + _AdMult + " Profit boost for 4 hrs";
			onPopupMessagePort.text = "Watch fine quality ad and will recieve a x" + _AdMult + " Profit boost for 4 hrs";
		}
			
        else
        {
			onPopupMessage.text = "Watch another ad to increase your timer by 4 hours";
			onPopupMessagePort.text = "Watch another ad to increase your timer by 4 hours";
		}
		
        
    }


	/// <summary>
	/// Restores the daily limit, then the remaining boost time, then sets the multiplier text and
	/// popup messages.
	/// </summary>
	void OnSetupAdMultiplierTimer()
	{

		// "HasDate_" holds only the day of the month (1–31). When it differs from today's day, the
		// limit is reset to 6 and today's day is stored.
		if (ES2.Exists("HasDate_" + MoneyManagerObj.worldName))
		{
			int _today = DateTime.Now.Day;
			int _storedToday = ES2.Load<int>("HasDate_" + MoneyManagerObj.worldName);

			if(_storedToday == _today)
            {

				if (ES2.Exists("AdLimitPerDay_" + MoneyManagerObj.worldName))
				{

					adMultiplierLimit = ES2.Load<int>("AdLimitPerDay_" + MoneyManagerObj.worldName);
				}

				else
				{

					adMultiplierLimit = 6;
					ES2.Save(adMultiplierLimit, "AdLimitPerDay_" + MoneyManagerObj.worldName);

					int _day = DateTime.Now.Day;
					ES2.Save(_day, "HasDate_" + MoneyManagerObj.worldName);
				}

			}

            else
            {
				adMultiplierLimit = 6;
				ES2.Save(adMultiplierLimit, "AdLimitPerDay_" + MoneyManagerObj.worldName);

				int _day = DateTime.Now.Day;
				ES2.Save(_day, "HasDate_" + MoneyManagerObj.worldName);
			}


		}

		else
		{
			adMultiplierLimit = 6;
			ES2.Save(adMultiplierLimit, "AdLimitPerDay_" + MoneyManagerObj.worldName);

			int _day = DateTime.Now.Day;
			ES2.Save(_day, "HasDate_" + MoneyManagerObj.worldName);
		}

		



        continueBtn.SetActive(false);
        watchbtn.SetActive(false);


		continueBtnPort.SetActive(false);
		watchbtnPort.SetActive(false);


		// Any limit other than zero shows the watch buttons; zero shows the continue buttons.
		if (adMultiplierLimit != 0)
        {
			continueBtn.SetActive(false);
			watchbtn.SetActive(true);

			continueBtnPort.SetActive(false);
			watchbtnPort.SetActive(true);

		}

		else
        {
			continueBtn.SetActive(true);
			watchbtn.SetActive(false);


			continueBtnPort.SetActive(true);
			watchbtnPort.SetActive(false);

		}


		if (ES2.Exists("AdMultiplierTime_" + MoneyManagerObj.worldName))
		{

			// A saved time of zero means no boost was left at the last save.
			if (ES2.Load<float>("AdMultiplierTime_" + MoneyManagerObj.worldName) == 0)
			{
				adMultiplierStatus = false;
			}

			else
			{

				// Elapsed time is measured from the global "sysString" stamp. If that key is
				// missing, adTimerHolder keeps its value from memory, and the boost is marked
				// active below only while that value is above zero.
				if (ES2.Exists("sysString"))
				{
					currentDate = System.DateTime.Now;
					string sysDateTime = ES2.Load<string>("sysString");
					System.DateTime oldDate = System.DateTime.FromBinary(System.Convert.ToInt64(sysDateTime));


					System.TimeSpan difference = currentDate.Subtract(oldDate);

					// Convert.ToInt32 rounds the elapsed seconds to the nearest whole second.
					int seconds = System.Convert.ToInt32(difference.TotalSeconds);

					// Saved time is the seconds left when the stamp was written. With 3600 saved
					// and 600 seconds elapsed, 3000 remain and the boost resumes; with 4000
					// seconds elapsed the boost ends and only the gold multiplier is sent.
					if (System.Convert.ToInt32(ES2.Load<float>("AdMultiplierTime_" + MoneyManagerObj.worldName)) < seconds)
					{

						print("No Time Left");
						adTimerHolder = 0;

						UpdateTimeString();

						ES2.Save(adTimerHolder, "AdMultiplierTime_" + MoneyManagerObj.worldName);

						MessageDispatcher.SendMessage(this, "OnSetAdMultiplier", BoostGoldMultiplier + 0, 0.5f);


					}
					else
					{

						print("Still has Time Left");
						adMultiplierStatus = true;
						adTimerHolder = ES2.Load<float>("AdMultiplierTime_" + MoneyManagerObj.worldName) - (float)difference.TotalSeconds;

						MessageDispatcher.SendMessage(this, "OnSetAdMultiplier", BoostGoldMultiplier + permanentAdMultiplier, 0.5f);
					}
				}
				// The boost stays active only while time is left.
				adMultiplierStatus = adTimerHolder > 0;


			}

		}
		else
		{
			adMultiplierStatus = false;
			adTimerHolder = 0;
			ES2.Save(adTimerHolder, "AdMultiplierTime_" + MoneyManagerObj.worldName);
		}


		UpdateMultiplier();


		OpenAdMultiplerScreen();
		string _text = "You have " + adMultiplierLimit + " more ad bonuses that you can use today";
		onPopupAdRemaining.text = _text;
		onPopupAdRemainingPort.text = _text;
	}

	




	/// <summary>
	/// Shows adTimerHolder as total hours, minutes and seconds on all four timer labels.
	/// </summary>
	void UpdateTimeString()
	{
		System.TimeSpan timeSpan = System.TimeSpan.FromSeconds(adTimerHolder);
		// Hours come from TotalHours, so they can go past 24: 90000 seconds gives "25:00:00".
		string timeText = string.Format("{0:D2}:{1:D2}:{2:D2}", ((int)timeSpan.TotalHours), timeSpan.Minutes, timeSpan.Seconds);
	

		onGameTextTimer.text = timeText;
		onGameTextTimerPort.text = timeText;

		onPopupTextTimer.text = timeText;
		onPopupTextTimerPort.text = timeText;
	}



	// Update is called once per frame
	void Update()
	{
		if (adMultiplierStatus)
		{
			// The time span is taken before the clamp below, so the frame that ends the boost
			// formats a small negative value.
			adTimerHolder -= Time.deltaTime;

			System.TimeSpan timeSpan = System.TimeSpan.FromSeconds(adTimerHolder);
			// When the countdown passes zero the boost stops, the gold-only multiplier is sent at
			// once, and the label changes back.
			if (adTimerHolder < 0)
			{
				adTimerHolder = 0;
				adMultiplierStatus = false;


				string timeText = string.Format("{0:D2}:{1:D2}:{2:D2}", ((int)timeSpan.TotalHours), timeSpan.Minutes, timeSpan.Seconds);
				
				onGameTextTimer.text = timeText;
				onGameTextTimerPort.text = timeText;

				onPopupTextTimer.text = timeText;
				onPopupTextTimerPort.text = timeText;

				
			

				MessageDispatcher.SendMessage(this, "OnSetAdMultiplier", BoostGoldMultiplier + 0, 0);
				UpdateMultiplier();



			}
			else
			{

				string timeText = string.Format("{0:D2}:{1:D2}:{2:D2}", ((int)timeSpan.TotalHours), timeSpan.Minutes, timeSpan.Seconds);

				

				onGameTextTimer.text = timeText;
				onGameTextTimerPort.text = timeText;

				onPopupTextTimer.text = timeText + " Remaining";
				onPopupTextTimerPort.text = timeText + " Remaining";

				tvboarder.GetComponent<Image>().color = origColor;
				tvboarderPort.GetComponent<Image>().color = origColor;
			}
			
		}
		else
        {
			// While no boost runs, PingPong(Time.time, 1) moves between 0 and 1, so the border
			// fades between the two colors once each second.
			tvboarder.GetComponent<Image>().color = Color.Lerp(origColor, blinkColor, Mathf.PingPong(Time.time, 1));
			tvboarderPort.GetComponent<Image>().color = Color.Lerp(origColor, blinkColor, Mathf.PingPong(Time.time, 1));

		}
	}



	/// <summary>
	/// Waits 0.5 seconds, then finds the active scene and generators by object name; both objects
	/// must exist or the lookups throw.
	/// </summary>
	public IEnumerator CalculateReward()
	{
		yield return new WaitForSeconds(0.5f);

		 string currentAreaTimer = GameObject.Find("GameTimer").GetComponent<TimerSingleton>().ActiveScene;
		

		mainGen = GameObject.Find("Generators").GetComponent<MainGeneratorScript>();

		nameGenerators = mainGen.genNames_Code;



		// Offline time is measured from a per-scene stamp, "sysString_" plus the scene name, while
		// the boost uses the global "sysString".
		if (ES2.Exists("sysString_" + currentAreaTimer))
		{
			numOfflineErn = 0;

			for (int i = 0; i < nameGenerators.Length; i++)
			{
				if (ES2.Exists("btnName_" + nameGenerators[i]))
				{

					bool _HasManager = ES2.Load<bool>("btnName_" + nameGenerators[i] + "?tag=HasManager");
					bool _Status = ES2.Load<bool>("btnName_" + nameGenerators[i] + "?tag=Status");


					// Only generators that have a manager and a set Status earn offline.
					if (_HasManager && _Status)
					{

						double _Amount = ES2.Load<double>("btnName_" + nameGenerators[i] + "?tag=Amount");
						double _UnlockMultiplier = ES2.Load<double>("btnName_" + nameGenerators[i] + "?tag=UnlockedprofitMultiplier");
						double _AngelMultipler = ES2.Load<double>("btnName_" + nameGenerators[i] + "?tag=angelMultiplier");
						double _UpgradeMuliplier = ES2.Load<double>("btnName_" + nameGenerators[i] + "?tag=UpgradeprofitMultiplier");
						double _AdMultiplier = 0;
						int _Level = ES2.Load<int>("btnName_" + nameGenerators[i] + "?tag=Level");





						// If the world's boost key is missing, the ad part stays 0.
						if (ES2.Exists("AdMultiplierTime_" + MoneyManagerObj.worldName))
						{
							// The ad part is 0 when the key is missing, 1 when the saved time is
							// zero, and 2 when boost time remains.
							if (ES2.Load<float>("AdMultiplierTime_" + MoneyManagerObj.worldName) == 0)
							{

								_AdMultiplier = 1;
							}

							else
							{
								_AdMultiplier = 2;
							}
						}

						// The multipliers are added, not multiplied; only when all three are zero
						// does the factor fall back to 1.
						double _mult = 0;
						if (_UnlockMultiplier == 0 && _UpgradeMuliplier == 0 && _AdMultiplier == 0)
						{
							_mult = 1;
						}
						else
						{
							_mult = _UnlockMultiplier + _UpgradeMuliplier + _AdMultiplier;
						}



						// For example, Amount 10, Level 5, factor 3 and angel 1 give 150, and 15
						// of it is added per interval.
						double _Total = _Amount * _Level * _mult * _AngelMultipler;

						numOfflineErn = numOfflineErn + (_Total * 0.1f);

					}
				}
			}


			currentDate = System.DateTime.Now;
			string sysDateTime = ES2.Load<string>("sysString_" + currentAreaTimer);
			DateTime oldDate = DateTime.FromBinary(Convert.ToInt64(sysDateTime));


			TimeSpan difference = currentDate.Subtract(oldDate);
			int seconds = Convert.ToInt32(difference.TotalSeconds);

			Debug.Log(seconds + " offline time Seconds " + currentAreaTimer);




			// Absences of 59 seconds or less give no reward and go straight to the rate-review
			// check.
			if (seconds > 59)
			{



				// With offlineSeconds 5 and 120 seconds away there are 24 intervals, and a
				// per-interval sum of 15 gives a reward of 360.
				double intervals = seconds / offlineSeconds;

				rewardGet = intervals * numOfflineErn;



				double[] rewardAndSeconds = { rewardGet, seconds };

				// The reward and the seconds away are sent together as a two-element array;
				// rewards of 0.9 or less lead to the rate-review check.
				if (rewardGet > 0.9f)
                {
					MessageDispatcher.SendMessage(this, "OnCheckReward", rewardAndSeconds, 0.5f);

				}
				else
                {
					GameObject.Find("RateReviewHandler").GetComponent<RateReviewScript>().OnCheckIfHasRateReview();
				}
				
			}
            else
            {
				GameObject.Find("RateReviewHandler").GetComponent<RateReviewScript>().OnCheckIfHasRateReview();
			}



		}

		else
		{
			GameObject.Find("RateReviewHandler").GetComponent<RateReviewScript>().OnCheckIfHasRateReview();

		}



	}


	/// <summary>
	/// Saves the remaining time. While the boost runs, it also asks for a notification with the
	/// remaining seconds as its time.
	/// </summary>
	void OnApplicationQuit()
	{

		ES2.Save(adTimerHolder, "AdMultiplierTime_" + MoneyManagerObj.worldName);

		if (adMultiplierStatus)
		{
			MyCustomMessage aMessage = MyCustomMessage.Allocate();
			aMessage.Type = "OnSetCustomNotification";
			aMessage.NotificationMessage = "Ohayou! Ads multiplier is out of juice. Kick it back and earn double!";
			aMessage.NotificationTime = adTimerHolder;
			aMessage.Sender = this;
			aMessage.Delay = 1;
			MessageDispatcher.SendMessage(aMessage);
		}



	}

	/// <summary>
	/// Pausing saves the remaining time. A resume after an ad only clears watchingAds; any other
	/// resume reloads the timer and checks the offline reward.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			adplier = false;
			ES2.Save(adTimerHolder, "AdMultiplierTime_" + MoneyManagerObj.worldName);
		}


		else if (!pauseStatus)
		{

			
			currentDate = System.DateTime.Now;

			if (!watchingAds)
			{

				// The adplier guard makes the reload happen once for each pause.
				if (!adplier)
				{
					adplier = true;

					OnSetupAdMultiplierTimer();

					StartCoroutine(CalculateReward());
				}

			}
			else
            {
				watchingAds = false;
            }
			


		}
	}
}
