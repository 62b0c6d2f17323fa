/*
 * Counts down to a rate-the-game popup, offering a time-warp cash reward. The countdown only
 * advances while a managed, active generator exists and tutorial step 3 is done. The remaining
 * seconds and a wall-clock stamp are saved through ES2, so time spent closed counts against the
 * remainder. Yes records the rating, opens the store link, and pays the reward when the app
 * resumes. Later restarts a one-day countdown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using com.ootii.Messages;

public class RateReviewScript : MonoBehaviour {

	/// <summary>
	/// Summed for the reward value and checked to decide whether the countdown may advance.
	/// </summary>
	public GeneratorScript[] generatorsObj;
	/// <summary>
	/// Each popup's child 1 must contain Message, YesBtn, NoBtn and RewardText objects, or the
	/// lookups throw.
	/// </summary>
	public GameObject[] rateReviewObj;
	public GameObject[] rateReviewObjReward;
	public bool OnStartTime;
	public bool tapRateBtn;
	public bool clearToShow;
	public bool hasRateReview;
	public float timeShowup;
	/// <summary>
	/// The inspector countdown length, captured in OnEnable before any saved value overwrites
	/// timeShowup. It is restored whenever the countdown fires.
	/// </summary>
	private float timeShowupTemp;
	public int ActivePopups;
	public string iOSRateMeLink;
	public string GplayRateMeLink; 
	DateTime currentDate;

	void OnEnable()
	{
		timeShowupTemp = timeShowup;

		// Listeners are added on every enable, after the earlier ones are removed, so repeated
		// enables do not stack duplicate handlers.
		for (int b =0; b<rateReviewObjReward.Length; b++) {
			rateReviewObjReward[b].SetActive(false);
			rateReviewObjReward[b].transform.GetChild(1).Find("Message"). GetComponent<TextMeshProUGUI>().text = "";
			rateReviewObjReward[b].transform.GetChild(1).Find("YesBtn").GetComponent<Button>().onClick.RemoveAllListeners();
			rateReviewObjReward[b].transform.GetChild(1).Find("YesBtn").GetComponent<Button>().onClick.AddListener(() => {OnCloseReward();});

		}
		for (int a =0; a<rateReviewObj.Length; a++) {
			rateReviewObj[a].SetActive(false);
			rateReviewObj[a].transform.GetChild(1).Find("Message"). GetComponent<TextMeshProUGUI>().text = "Help us by rating the game.\n<color=#FF4F00FF>(we have gift as thanks)";

			// Locals captured by the lambdas below: 0 selects the Yes path and 1 the Later path in
			// OnUpdateMessage.
			int numYes =0;
			int numNo =1;
			rateReviewObj[a].transform.GetChild(1).Find("YesBtn").GetComponent<Button>().onClick.RemoveAllListeners();
			rateReviewObj[a].transform.GetChild(1).Find("NoBtn").GetComponent<Button>().onClick.RemoveAllListeners();
			rateReviewObj[a].transform.GetChild(1).Find("YesBtn").GetComponent<Button>().onClick.AddListener(() => {OnUpdateMessage(numYes);});
			rateReviewObj[a].transform.GetChild(1).Find("NoBtn").GetComponent<Button>().onClick.AddListener(() => {OnUpdateMessage(numNo);});
		
		}

		// Three cases: already rated stops the countdown; a saved remainder is reduced by offline
		// time; a first run counts from the inspector value.
		if (!ES2.Exists ("HasRateReviewSetTime")) {
			if (ES2.Exists ("RateReviewSetTime")) {
				timeShowup = ES2.Load<float>("RateReviewSetTime");
				OnCalculateTime();
			} else {
				OnStartTime = true;
			}
		} else {
			OnStartTime = false;
		}
	}
	
	void OnDisable()
	{
		ES2.Save (DateTime.Now.ToBinary ().ToString (), "RateReviewTimeLeftOffline");
	}
	/// <summary>
	/// Allows the popup to appear. If the countdown already expired, the popup shows now instead of
	/// waiting.
	/// </summary>
	public void OnCheckIfHasRateReview()
	{
		clearToShow = true;
		if (hasRateReview) {
			OnShowPopup();
		}
	}
	void OnCloseReward()
	{
		for (int a =0; a<rateReviewObjReward.Length; a++) {
			rateReviewObjReward[a].SetActive(false);
		}
	}
	void OpenReward()
	{
		// The first reward pays 12 hours and later ones pay 24. Pressing Later also sets the key,
		// so a player who deferred once gets 24.
		int numHours = 12;
		if (!ES2.Exists("firstRateReviewSetTime")) {
			ES2.Save (true, "firstRateReviewSetTime");
			numHours = 12;
		} else {
			numHours = 12*2;
		}
		double rewardInMoney = OnTimeWarpHours (numHours);
		MoneyManager moneyManager = GameObject.Find ("Managers/MoneyManager").GetComponent<MoneyManager>();
		for (int a =0; a<rateReviewObjReward.Length; a++) {
			rateReviewObjReward[a].SetActive(true);
			rateReviewObjReward[a].transform.GetChild(1).Find("Message"). GetComponent<TextMeshProUGUI>().text = "Thank you for rating our GAME! You get <color=#FF4F00FF>$" + moneyManager.GEtNumberNoDecimal(rewardInMoney) + "</color> from " + numHours + " hours Time-warp.";
		}
		MessageDispatcher.SendMessage(this, "OnIncrementMoney", rewardInMoney, 0.0f);
		MessageDispatcher.SendMessage(this, "OnGA_Report", "Rating_v3:GiveReward_v3" , 0);
		tapRateBtn = false;

	}
	double OnTimeWarpHours(int numHours)
	{
		int timeWarpHours = numHours;
		double rewardInMoney = 0;
		for (int numObj = 0; numObj < generatorsObj.Length; numObj ++)
		{	
			if (generatorsObj[numObj].hasManagerGen && generatorsObj[numObj].isActiveGen)
			{
				double oneCycleEarning =  generatorsObj[numObj].earningsPerCycle;
				float time = generatorsObj[numObj].tempTime;
				// Per-hour earning is earnings per cycle over cycle seconds, times 3600. For
				// example, 50 per 10 s cycle gives 18000 an hour, or 216000 for 12 hours.
				double hourlyEarning = (((oneCycleEarning / time) * 60) * 60) ;
				rewardInMoney += hourlyEarning * timeWarpHours;
			}
		}
		return rewardInMoney;
	}
	bool checkifhasManagerRunning()
	{
		bool managerRunning = false;
		bool tutorialStepDone = false;
		if (ES2.Exists("TotalTutorial")) {
			// The saved tutorial array needs at least four entries, because index 3 is read.
			tutorialStepDone = ES2.LoadArray<bool>( "TotalTutorial")[3];
			if (tutorialStepDone) {
				tutorialStepDone = true;
			}
		}
		for (int i = 0; i < generatorsObj.Length; i ++) {	
			if (generatorsObj [i].hasManagerGen && generatorsObj [i].isActiveGen && tutorialStepDone) {
				managerRunning = true;
				break;
			}

		}
		return managerRunning;
	}
	void OnShowPopup()
	{
		MessageDispatcher.SendMessage(this, "OnGA_Report", "Rating_v3:ShowingRatePopup_v3", 0);
		tapRateBtn = false;
		// Uses the same 12-or-24 rule as OpenReward, so the promised hours match the payment.
		int numHours = 12;
		if (!ES2.Exists ("firstRateReviewSetTime")) {
			numHours = 12;
		} else {
			numHours = 12*2;
		}
		for (int a =0; a<rateReviewObj.Length; a++) {
			rateReviewObj[a].SetActive(true);
			rateReviewObj[a].transform.GetChild(1).Find ("RewardText").GetComponent<TextMeshProUGUI> ().text = "<color=#FF4F00FF>+" + numHours + " hours Time-warp.</color>";
		}
	}

	public void OnUpdateMessage(int numbtn)
	{
		if (numbtn == 0) {

			MessageDispatcher.SendMessage(this, "OnGA_Report", "Rating_v3:YES_RateTheApp_v3", 0);
			// This key makes later OnEnable calls stop the countdown. tapRateBtn makes the next
			// resume call OpenReward.
			ES2.Save (true, "HasRateReviewSetTime");
			
			tapRateBtn = true;
			hasRateReview = false;
			OnCloseRatePopup();
			Application.OpenURL(GplayRateMeLink);
			
		}
		else if (numbtn == 1) {
			
			MessageDispatcher.SendMessage(this, "OnGA_Report", "Rating_v3:Later_RateTheApp_v3", 0);
			ES2.Save (true, "firstRateReviewSetTime");
			
			OnSetTime(1);
			OnStartTime = true;
			OnCloseRatePopup();
			
		}

	}
	void OnSetTime(int numSet)
	{
		//1 day
		timeShowup = 60f*60f*24f ;
		ES2.Save (timeShowup, "RateReviewSetTime");
	}
	void OnCloseRatePopup()
	{
		ActivePopups = 0;
		for (int a =0; a<rateReviewObj.Length; a++) {
			rateReviewObj[a].SetActive(false);
		}
	}
	void Update ()
	{
		if (OnStartTime ) {
			// Time only counts down while a manager is running, so idle play without one does not
			// bring the popup closer.
			if (checkifhasManagerRunning()) {
				timeShowup -= Time.deltaTime;
				if (timeShowup < 0) {
					timeShowup = timeShowupTemp;
					OnStartTime  = false;
					hasRateReview = true;
					ES2.Save (timeShowup, "RateReviewSetTime");
					if (clearToShow) {
						OnShowPopup();
					}
				}
			}
		}
	}
	/// <summary>
	/// Subtracts the time elapsed since the last saved stamp from the saved remainder. For example,
	/// 86400 s saved and 3600 s elapsed leave 82800 s. A missing stamp decodes as the earliest
	/// DateTime, so elapsed time is huge and the popup is due at once.
	/// </summary>
	void OnCalculateTime()
	{
		if (ES2.Exists ("RateReviewSetTime") ) {
			OnStartTime = false;
			currentDate = System.DateTime.Now;
			long leftAtBinary = 0;
			if (ES2.Exists("RateReviewTimeLeftOffline")) {
				leftAtBinary = Convert.ToInt64 (ES2.Load<string> ("RateReviewTimeLeftOffline"));		
			}
			DateTime oldDate = DateTime.FromBinary (leftAtBinary);
			TimeSpan difference = currentDate.Subtract (oldDate);
			var secondDiff = Convert.ToInt64 (difference.TotalSeconds);
			
			float checkSeconds = ES2.Load<float> ("RateReviewSetTime");
			float timeleft = 0;
			if (checkSeconds < difference.TotalSeconds ) {
				timeleft = 0;
				timeShowup = timeShowupTemp;
				OnStartTime  = false;
				ES2.Save (0f, "RateReviewSetTime");
				hasRateReview = true;
				if (!ES2.Exists ("HasRateReviewSetTime")) {
					if (clearToShow) {
						OnShowPopup();
					}
				}
			} else{
				timeleft = checkSeconds - (float)difference.TotalSeconds;
				timeShowup = timeleft;
				OnStartTime = true;
				hasRateReview = false;
			}
			// Re-stamping makes the next calculation measure from now rather than counting the
			// same interval twice.
			ES2.Save (DateTime.Now.ToBinary ().ToString (), "RateReviewTimeLeftOffline");
		}
	}
	void OnApplicationQuit()
	{
		ES2.Save (DateTime.Now.ToBinary ().ToString (), "RateReviewTimeLeftOffline");
		// The remainder is saved only while counting, so a finished or stopped countdown keeps its
		// saved value.
		if (OnStartTime && checkifhasManagerRunning()) {
			ES2.Save (timeShowup, "RateReviewSetTime");
		}
	}
	void OnApplicationPause (bool pauseStatus)
	{
		if (pauseStatus) {
			ES2.Save (DateTime.Now.ToBinary ().ToString (), "RateReviewTimeLeftOffline");
			if (OnStartTime && checkifhasManagerRunning() ) {
				ES2.Save (timeShowup, "RateReviewSetTime");
			}
		} else if (!pauseStatus) {
			if (OnStartTime && checkifhasManagerRunning() ) {
				OnCalculateTime();
			}
			// Returning from the store after pressing Yes pays the reward.
			if (tapRateBtn) {
				OpenReward();
			}
		}
	}
	string MyEscapeURL (string url)
	{
		return WWW.EscapeURL (url).Replace("+","%20");
	}

}
