/*
 * Drives the game's UI, where every screen, popup, tab and notification dot exists twice: once in
 * the landscape panel and once in the portrait panel. Both copies are kept in step, and only the
 * panel that matches the device is shown. Start picks the panel and resets the UI. Update swaps
 * panels on rotation and pulses the menu circle. Other objects drive this class through
 * MessageDispatcher listeners, which are registered in OnEnable and removed in OnDisable, and UI
 * buttons call its public methods. Money changes go out as messages instead of being written to
 * MoneyManager directly.
 */
using UnityEngine;
using System;
using com.ootii.Messages;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class GameManager : MonoBehaviour {

	public MoneyManager MoneyManagerObj;



	public GameObject menuPopup;
	public GameObject launchPopLand;
	public GameObject launchPopPort;
	/// <summary>
	/// OnChangeMultiplier cycles this through 1, 10, 100 and 0, and shows 0 as MAX. Only these four
	/// values match one of its branches.
	/// </summary>
	double multiplierNum = 1;
	public GameObject landscapePanel;
	public GameObject portraitPanel;
	/// <summary>
	/// GameScreensPort is indexed with the same numbers and must be at least as long. Slot 0 is
	/// skipped by the hide loops, 2 holds offline earnings, 8 and 9 are chosen by the ad limit, and
	/// 14 holds the special offer.
	/// </summary>
	public GameObject[] GameScreens;
	public GameObject[] GameScreensPort;
	/// <summary>
	/// UpgradeScreenPort, upBtn and upBtnPort are indexed in the same loops as this array, so each
	/// must be at least as long as UpgradeScreen. Start also reads buttons 0 to 2.
	/// </summary>
	public GameObject[] UpgradeScreen;
	public GameObject[] UpgradeScreenPort;
	public TextMeshProUGUI multiplierText;
	public TextMeshProUGUI multiplierTextPort;
	public TimeManager adLimiter;
	public GameObject[] upBtn;
	public GameObject[] upBtnPort;
	public GameObject popupDoubleErning;
	public GameObject popupDoubleErningPort;
	public TextMeshProUGUI PopupTotalDoubleEarnings;
	public Color UpgradebtnActive = Color.white;
	public Color UpgradebtnDeactive = Color.black;
	/// <summary>
	/// These are the per-entry notification dots, mirrored in menucirclePort. OnTriggerMenuNotifyOn
	/// lights a dot by index, and OnShowScreen clears it when its screen opens.
	/// </summary>
	public GameObject[] menucircle;
	public GameObject[] menucirclePort;
	public GameObject menuMainCircle;
	public TextMeshProUGUI[] timeTextObj;
	string[] tipsMessage = {
		"It's well worth taking the time to think about where you really want to put the next Sushi Restaurant.",
		"Hire a manager to watch over your restaurant",
		"Only consider Sushi Masters to make sushis.",
		"It’s a basic rule of sushi making to always use the freshest fish.",
		"Bluefin now, Yellowfin tomorrow. Kampai!"
	};

	private bool menuNotify;
	public GameObject[] specialOfferPopup;
	bool portraitcheck;
	bool landscapecheck;
	bool StartApp;
	/// <summary>
	/// Holds the earnings from the last OnCheckReward message. Collecting pays this amount, while
	/// the double claim and its popup use twice the value.
	/// </summary>
	double OfflineNum;
	/// <summary>
	/// Remembers which tab code from 11 to 13 last lit dot 0, so that OnTriggerMenuNotifyOff only
	/// clears that dot for the same tab.
	/// </summary>
	int lastTabCode;
	bool tabCodeMatches;
	int oldScreen;
	// Use this for initialization
	void Start () {

		multiplierNum = 1;
		multiplierText.text = "x1";
		multiplierTextPort.text = "x1";
		menuPopup.SetActive (false);
		menuMainCircle.SetActive (false);
		launchPopLand.SetActive (false);
		launchPopPort.SetActive (false);
        menuNotify = false;
		if (Application.loadedLevelName == "MainScene") 
			Screen.orientation = ScreenOrientation.AutoRotation;


		// The sensor orientation decides first. FaceUp, FaceDown and Unknown fall through to
		// comparing the screen's size: 1920x1080 picks landscape, and a square screen picks
		// portrait.
		if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft || Input.deviceOrientation == DeviceOrientation.LandscapeRight)
		{
			landscapePanel.SetActive (true);
			portraitPanel.SetActive (false);
			landscapecheck = true;
			portraitcheck = false;
		}
		else if (Input.deviceOrientation == DeviceOrientation.Portrait || Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown)
		{
			landscapePanel.SetActive (false);
			portraitPanel.SetActive (true);
			portraitcheck = true;
			landscapecheck = false;
		}
		else
		{
			if (Screen.width > Screen.height) {
				landscapecheck = true;
				portraitcheck = false;
				landscapePanel.SetActive (true);
				portraitPanel.SetActive (false);
			}
			else {
				portraitcheck = true;
				landscapecheck = false;
				landscapePanel.SetActive (false);
				portraitPanel.SetActive (true);
			}
		}
		// Hides every tab and then shows tab 0, which matches the button highlighted below.
		for (int i = 0; i < UpgradeScreen.Length; i++) {
			UpgradeScreen [i].SetActive (false);
			UpgradeScreenPort [i].SetActive (false);
		}
			
		for (int i = 0; i < menucircle.Length; i++) {
			menucircle[i].SetActive (false);
			menucirclePort[i].SetActive (false);
		}
		UpgradeScreen [0].SetActive (true);
		UpgradeScreenPort [0].SetActive (true);
		popupDoubleErning.SetActive (false);
		popupDoubleErningPort.SetActive (false);
		for (int i = 0; i < specialOfferPopup.Length; i++) {
			specialOfferPopup [i].SetActive (false);
		}
		upBtn[0].transform.Find ("Name/Name").GetComponent<TextMeshProUGUI> ().color = UpgradebtnActive;
		upBtn [1].transform.Find ("Name/Name").GetComponent<TextMeshProUGUI> ().color = UpgradebtnDeactive;
		upBtn [2].transform.Find ("Name/Name").GetComponent<TextMeshProUGUI> ().color = UpgradebtnDeactive;

		upBtnPort[0].transform.Find ("Name/Name").GetComponent<TextMeshProUGUI> ().color = UpgradebtnActive;
		upBtnPort [1].transform.Find ("Name/Name").GetComponent<TextMeshProUGUI> ().color = UpgradebtnDeactive;
		upBtnPort [2].transform.Find ("Name/Name").GetComponent<TextMeshProUGUI> ().color = UpgradebtnDeactive;
	}
	void OnSetTipMessage()
	{
		// Random.Range with int bounds excludes the maximum, so with five tips the index is 0 to
		// 4. Every text field gets the same tip.
		int randomMessageNum = UnityEngine.Random.Range (0, tipsMessage.Length);
		for (int i = 0; i < timeTextObj.Length; i++) {
			timeTextObj [i].text = tipsMessage [randomMessageNum];
		}
	}

	public void OnCloseSpecialoffer()
	{
		MessageDispatcher.SendMessage(this, "PopButton", 1, 0);
		for (int i = 0; i < specialOfferPopup.Length; i++) {
			specialOfferPopup [i].SetActive (false);
		}
		GameScreens [14].SetActive (false);
		GameScreensPort [14].SetActive (false);
	}

	/// <summary>
	/// This is the exact inverse of OnCloseSpecialoffer: it shows every special offer popup plus
	/// slot 14 in both layouts.
	/// </summary>
	public void OnSpecialoffer()
	{
		MessageDispatcher.SendMessage(this, "PopButton", 1, 0);
		for (int i = 0; i < specialOfferPopup.Length; i++) {
			specialOfferPopup [i].SetActive (true);
		}
		GameScreens [14].SetActive (true);
		GameScreensPort [14].SetActive (true);
	}
	/// <summary>
	/// Dims every button and hides every tab before showing numScreen, so one tab is left visible
	/// and highlighted. numScreen must be a valid index in all four arrays.
	/// </summary>
	public void OnSwitchScreen(int numScreen)
	{
		MessageDispatcher.SendMessage(this, "PopButton", 1, 0);
		for (int i = 0; i < UpgradeScreen.Length; i++) {
			UpgradeScreen [i].SetActive (false);
			UpgradeScreenPort [i].SetActive (false);
			upBtn [i].transform.Find ("Name/Name").GetComponent<TextMeshProUGUI> ().color = UpgradebtnDeactive;
			upBtnPort[i].transform.Find ("Name/Name").GetComponent<TextMeshProUGUI> ().color = UpgradebtnDeactive;
		}
		upBtn [numScreen].transform.Find ("Name/Name").GetComponent<TextMeshProUGUI> ().color = UpgradebtnActive;
		upBtnPort[numScreen].transform.Find ("Name/Name").GetComponent<TextMeshProUGUI> ().color = UpgradebtnActive;

		UpgradeScreen [numScreen].SetActive (true);
		UpgradeScreenPort [numScreen].SetActive (true);
	}
	public void OnShowLaunchPop()
	{
		MessageDispatcher.SendMessage(this, "PopButton", 1, 0);
		launchPopLand.SetActive (true);
		launchPopPort.SetActive (true);
	}
	public void OnCloseLaunchPop()
	{
		MessageDispatcher.SendMessage(this, "PopButton", 1, 0);
		launchPopLand.SetActive (false);
		launchPopPort.SetActive (false);
	}
	/// <summary>
	/// Hides every screen except slot 0 before listening, so that re-enabling starts from the base
	/// screen. Each AddListener here has a matching RemoveListener with the same arguments in
	/// OnDisable.
	/// </summary>
	void OnEnable() {

		for (int i = 1; i < GameScreens.Length; i++) {
			GameScreens [i].SetActive (false);
			GameScreensPort [i].SetActive (false);
		}
			
		MessageDispatcher.AddListener ("OnCheckReward", OnCheckReward, true);
		MessageDispatcher.AddListener ("OnDoubleScreen", OnDoubleScreen, true);
		MessageDispatcher.AddListener ("OnTriggerMenuNotifyOn", OnTriggerMenuNotifyOn, true);
		MessageDispatcher.AddListener ("OnTriggerMenuNotifyOff", OnTriggerMenuNotifyOff, true);
		MessageDispatcher.AddListener ("OnRestMenuTriggers", OnRestMenuTriggers, true);
		MessageDispatcher.AddListener("OnCloseSpecialOffer", OnCloseSpecialOffer, true);

	}

	void OnDisable() {
		MessageDispatcher.RemoveListener("OnCheckReward", OnCheckReward, true);
		MessageDispatcher.RemoveListener("OnDoubleScreen", OnDoubleScreen, true);
		MessageDispatcher.RemoveListener ("OnTriggerMenuNotifyOn", OnTriggerMenuNotifyOn, true);
		MessageDispatcher.RemoveListener ("OnTriggerMenuNotifyOff", OnTriggerMenuNotifyOff, true);
		MessageDispatcher.RemoveListener ("OnRestMenuTriggers", OnRestMenuTriggers, true);
		MessageDispatcher.RemoveListener("OnCloseSpecialOffer", OnCloseSpecialOffer, true);
	}
	void OnCloseSpecialOffer(IMessage rMessage)
	{
		OnCloseSpecialoffer ();
	}

	/// <summary>
	/// Clears every dot in both layouts, but leaves menuNotify and menuMainCircle unchanged.
	/// </summary>
	void OnRestMenuTriggers(IMessage rMessage)
	{
			for (int i = 0; i < menucircle.Length; i++) {
				menucircle [i].SetActive (false);
				menucirclePort [i].SetActive (false);
			}
	}
	/// <summary>
	/// The check flags make this react only to a change, so the panels are not toggled and
	/// OnGA_Report is not sent every frame. The report text is worldName, a dash, then the
	/// orientation name, such as LandscapeLeft. Flat or unknown orientations keep the current
	/// layout.
	/// </summary>
	void Update()
	{
		if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft || Input.deviceOrientation == DeviceOrientation.LandscapeRight)
		{
			if (!landscapecheck) {
				landscapePanel.SetActive (true);
				portraitPanel.SetActive (false);
				landscapecheck = true;
				portraitcheck = false;
				MessageDispatcher.SendMessage (this, "OnGA_Report", MoneyManagerObj.worldName + "-" + Input.deviceOrientation.ToString (), 0);
				Debug.Log ("Landscape");
			}
		}
		if (Input.deviceOrientation == DeviceOrientation.Portrait || Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown)
		{
			if (!portraitcheck) {
				landscapePanel.SetActive (false);
				portraitPanel.SetActive (true);
				portraitcheck = true;
				landscapecheck = false;
				MessageDispatcher.SendMessage (this, "OnGA_Report", MoneyManagerObj.worldName + "-" + Input.deviceOrientation.ToString (), 0);
				Debug.Log ("Portrait");
			}
		}
		// Mathf.PingPong(Time.time, 1) runs from 0 to 1 and back every two seconds, so the circle
		// fades between green and its own color at zero alpha. When there is no notification, the
		// circle is held transparent.
		if (menuNotify) {

			Color mat = menuMainCircle.GetComponent<Image>().color;
			Color newColor = new Color(mat.r,mat.g,mat.b,0);
			menuMainCircle.GetComponent<Image>().color =  Color.Lerp(Color.green,newColor, Mathf.PingPong(Time.time, 1f));
		
		} else {

			Color mat = menuMainCircle.GetComponent<Image>().color;
			Color newColor = new Color(mat.r,mat.g,mat.b,0);
			menuMainCircle.GetComponent<Image>().color =  newColor;
		}
	}
	/// <summary>
	/// Opening the menu clears menuNotify, which stops the pulse in Update, and closes tutorial
	/// step 3.
	/// </summary>
	public void OnShowMenu()
	{
		MessageDispatcher.SendMessage(this, "PopButton", 1, 0);
		menuPopup.SetActive (true);
		menuNotify = false;
		MessageDispatcher.SendMessage(this, "OnCloseTutorial", 3, 0);
	}
	public void OnCloseMenu()
	{
		MessageDispatcher.SendMessage(this, "PopButton", 1, 0);
		menuNotify = false;
		menuMainCircle.SetActive (false);
		menuPopup.SetActive (false);
	}
	/// <summary>
	/// Data is an int. Codes 11, 12 and 13 switch to upgrade tab 0, 1 or 2, are stored in
	/// lastTabCode, and then light dot 0; for example, 12 opens tab 1 and lights menucircle[0]. Any
	/// other value must be a valid dot index in both arrays.
	/// </summary>
	void OnTriggerMenuNotifyOn(IMessage rMessage)
	{
		int dataNum = (int)rMessage.Data;
		menuNotify = true;
		if (dataNum == 11 || dataNum == 12 || dataNum == 13) {
			if (dataNum == 11) {
				OnSwitchScreen (0);
			} else if (dataNum == 12) {
				OnSwitchScreen (1);
			} else if (dataNum == 13) {
				OnSwitchScreen (2);
			}
			lastTabCode = dataNum;
			dataNum = 0;
		}
		menuMainCircle.SetActive (true);
		menucircle[dataNum].SetActive (true);
		menucirclePort [dataNum].SetActive (true);
	}
	/// <summary>
	/// A tab code clears dot 0 only when it equals lastTabCode, so turning off 11 after 12 lit the
	/// dot leaves it lit. lastTabCode is kept after a match. Plain indices clear their own dot.
	/// </summary>
	void OnTriggerMenuNotifyOff(IMessage rMessage)
	{
		int dataNum = (int)rMessage.Data;
		if (dataNum == 11 || dataNum == 12 || dataNum == 13) {
			if (lastTabCode == dataNum) {
				tabCodeMatches = true;
				dataNum = 0;
			} else {
				tabCodeMatches = false;
			}
			if (tabCodeMatches) {
				menucircle[0].SetActive (false);
				menucirclePort [0].SetActive (false);
			} else {
				return;
			}
		} else {
			menucircle[dataNum].SetActive (false);
			menucirclePort [dataNum].SetActive (false);
		}
	}
	/// <summary>
	/// Returns to screen 0, sets a new tip, and fills the popups with twice OfflineNum; for
	/// example, 1500 offline shows the formatted value of 3000. Each popup is hidden before it is
	/// shown, so its objects go through disable and enable again.
	/// </summary>
	void OnDoubleScreen(IMessage rMessage)
	{

		OnShowScreen (0);
		popupDoubleErning.SetActive (false);
		popupDoubleErningPort.SetActive (false);
		OnSetTipMessage ();
		popupDoubleErning.SetActive (true);
		popupDoubleErning.transform.Find ("OfflineEarningSmallBg").transform.Find ("MoneyEarn").GetComponent<TextMeshProUGUI> ().text = "$" + MoneyManagerObj.GetStringForValue (OfflineNum * 2);

		popupDoubleErningPort.SetActive (true);
		popupDoubleErningPort.transform.Find ("OfflineEarningSmallBg").transform.Find ("MoneyEarn").GetComponent<TextMeshProUGUI> ().text = "$" + MoneyManagerObj.GetStringForValue (OfflineNum * 2);

		popupDoubleErningPort.SetActive (true);
		popupDoubleErningPort.transform.Find ("OfflineEarningSmallBg").transform.Find ("MoneyEarn").GetComponent<TextMeshProUGUI> ().text = "$" + MoneyManagerObj.GetStringForValue (OfflineNum * 2);
	}
	/// <summary>
	/// Pays twice OfflineNum through OnIncrementMoney and hides both popups. It then finds
	/// RateReviewHandler by name, which must exist in the scene.
	/// </summary>
	public void OnClaimDoubleEarningOffline()
	{
		MessageDispatcher.SendMessage(this, "PopButton", 1, 0);
		MessageDispatcher.SendMessage(this, "OnIncrementMoney", OfflineNum*2, 0);
		popupDoubleErning.SetActive (false);
		popupDoubleErningPort.SetActive (false);
		GameObject.Find ("RateReviewHandler").GetComponent<RateReviewScript> ().OnCheckIfHasRateReview ();
	}
	/// <summary>
	/// Data must be a double array holding the earnings first and the offline seconds second. The
	/// hours come from the truncated TotalHours, so they can exceed 24: 90061 seconds shows
	/// 25:01:01.
	/// </summary>
	void OnCheckReward(IMessage rMessage)
	{
		double[] offlineData = (double[]) rMessage.Data;
		OfflineNum = offlineData [0];

		TimeSpan elapsedTime;

		elapsedTime = TimeSpan.FromSeconds (offlineData[1]);
		GameScreens [2].SetActive (true);
		GameScreens [2].transform.Find ("OfflineEarningSmallBg/Elements").transform.Find ("TimeText").GetComponent<TextMeshProUGUI> ().text = "You were offline for " + ((int)elapsedTime.TotalHours).ToString ("d2") + ":" + elapsedTime.Minutes.ToString ("d2") + ":" + elapsedTime.Seconds.ToString ("d2");
		GameScreens [2].transform.Find ("OfflineEarningSmallBg/Elements").transform.Find ("MoneyEarn").GetComponent<TextMeshProUGUI> ().text = "$" + MoneyManagerObj.GetStringForValue (OfflineNum);
		GameScreens [2].transform.Find ("OfflineEarningSmallBg/Elements").transform.Find ("DoubleEarnText").GetComponent<TextMeshProUGUI> ().text = "Watch Ad for <color=#00FF01FF>double earnings </color> ($" + MoneyManagerObj.GetStringForValue (OfflineNum*2) + ")";
		GameScreensPort [2].SetActive (true);
		GameScreensPort [2].transform.Find ("OfflineEarningSmallBg/Elements").transform.Find ("TimeText").GetComponent<TextMeshProUGUI> ().text = "You were offline for " + ((int)elapsedTime.TotalHours).ToString ("d2") + ":" + elapsedTime.Minutes.ToString ("d2") + ":" + elapsedTime.Seconds.ToString ("d2");
		GameScreensPort [2].transform.Find ("OfflineEarningSmallBg/Elements").transform.Find ("MoneyEarn").GetComponent<TextMeshProUGUI> ().text = "$" + MoneyManagerObj.GetStringForValue (OfflineNum);
		GameScreensPort [2].transform.Find ("OfflineEarningSmallBg/Elements").transform.Find ("DoubleEarnText").GetComponent<TextMeshProUGUI> ().text = "Watch Ad for <color=#00FF01FF>double earnings </color> ($" + MoneyManagerObj.GetStringForValue (OfflineNum*2) + ")";

	}
	/// <summary>
	/// Sends each new value as OnUpdateMultiplier, where 0 means MAX. Every press also closes
	/// tutorial step 8 and sends step 9 with a delay of 10.
	/// </summary>
	public void OnChangeMultiplier()
	{
		MessageDispatcher.SendMessage(this, "PopButton", 1, 0);
		if (multiplierNum == 1) {
			multiplierNum = 10;
			MessageDispatcher.SendMessage(this, "OnUpdateMultiplier", multiplierNum, 0);
			multiplierText.text = "x10";
			multiplierTextPort.text = "x10";
		} 
		else if (multiplierNum == 10) {
			multiplierNum = 100;
			MessageDispatcher.SendMessage(this, "OnUpdateMultiplier", multiplierNum, 0);
			multiplierText.text = "x100";
			multiplierTextPort.text = "x100";
		}
		else if (multiplierNum == 100) {
			multiplierNum = 0;
			MessageDispatcher.SendMessage(this, "OnUpdateMultiplier", multiplierNum, 0);
			multiplierText.text = "MAX";
			multiplierTextPort.text = "MAX";
		}else if (multiplierNum == 0) {
			multiplierNum = 1;
			MessageDispatcher.SendMessage(this, "OnUpdateMultiplier", multiplierNum, 0);
			multiplierText.text = "x1";
			multiplierTextPort.text = "x1";
		}
		MessageDispatcher.SendMessage(this, "OnCloseTutorial", 8, 0);
		MessageDispatcher.SendMessage(this, "OnShowTutorial", 9, 10);
	}
	/// <summary>
	/// Pays OfflineNum once at its plain value. Unlike most button handlers, it sends no PopButton.
	/// </summary>
	public void OnCollectOffline()
	{
		MessageDispatcher.SendMessage(this, "OnIncrementMoney", OfflineNum, 0);
		GameObject.Find ("RateReviewHandler").GetComponent<RateReviewScript> ().OnCheckIfHasRateReview ();
	}

	/// <summary>
	/// Hides the menu and every screen except slot 0, then shows the requested screen in both
	/// layouts. Screen 8 turns into 9 when adLimiter.adMultiplierLimit is 0. Some screens clear
	/// their dot by sending OnTriggerMenuNotifyOff back through the dispatcher: screen 1 clears dot
	/// 1, 3 clears 0, 4 clears 5, 5 clears 4, and 7 clears 2.
	/// </summary>
	public void OnShowScreen(int numScreen)
	{

		menuPopup.SetActive (false);
		for (int i = 1; i < GameScreens.Length; i++) {
			GameScreens [i].SetActive (false);
			GameScreensPort [i].SetActive (false);
		}
		if (numScreen == 8) {
			if (adLimiter.adMultiplierLimit != 0) {
				GameScreens [8].SetActive (true);
				GameScreensPort [8].SetActive (true);
			} else {
				GameScreens [9].SetActive (true);
				GameScreensPort [9].SetActive (true);
			}
			MessageDispatcher.SendMessage(this, "OnCloseTutorial", 9, 0);
			MessageDispatcher.SendMessage(this, "OnShowTutorial", 10, 0.5f);
		} else {
			GameScreens [numScreen].SetActive (true);
			GameScreensPort [numScreen].SetActive (true);
		}


		if (numScreen == 1) {
			if (menucircle [1].activeSelf || menucirclePort[1].activeSelf) {
				MessageDispatcher.SendMessage (this, "OnTriggerMenuNotifyOff", 1, 0);
			}
			MessageDispatcher.SendMessage(this, "OnCloseTutorial", 3, 0);
		}
		if (numScreen == 3) {
			if (menucircle [0].activeSelf || menucirclePort[0].activeSelf) {
				MessageDispatcher.SendMessage (this, "OnTriggerMenuNotifyOff", 0, 0);
			}
			// In MainScene, tutorial 12 closes when an upgrade is affordable. When none is
			// affordable and stat 12 is false, steps 12 and 13 both close. Step 13 shows only when
			// stat 12 is true and an upgrade is affordable. Both objects are found by path.
			if (Application.loadedLevelName == "MainScene") {
				if (GameObject.Find ("Upgrades/CashUpgradeManager").GetComponent<UpGradeScript> ().hasAvailableToBuy) {
					MessageDispatcher.SendMessage (this, "OnCloseTutorial", 12, 0);
				} else if (GameObject.Find ("Managers/TutorialManager").GetComponent<TutorialManager> ().tutorialStats [12] == false) {
					MessageDispatcher.SendMessage (this, "OnCloseTutorial", 12, 0);
					MessageDispatcher.SendMessage (this, "OnCloseTutorial", 13, 0);
				}
				if (GameObject.Find ("Managers/TutorialManager").GetComponent<TutorialManager> ().tutorialStats [12] == true && GameObject.Find ("Upgrades/CashUpgradeManager").GetComponent<UpGradeScript> ().hasAvailableToBuy) {
					MessageDispatcher.SendMessage (this, "OnShowTutorial", 13, 0);
				}
			}
		}
		if (numScreen == 4) {
			if (menucircle [5].activeSelf || menucirclePort[5].activeSelf) {
				MessageDispatcher.SendMessage (this, "OnTriggerMenuNotifyOff", 5, 0);
			}
		}
		if (numScreen == 5) {
			if (menucircle [4].activeSelf || menucirclePort[4].activeSelf) {
				MessageDispatcher.SendMessage (this, "OnTriggerMenuNotifyOff", 4, 0);
			}
			MessageDispatcher.SendMessage (this, "OnShowTutorial", 4, 0);
		}
		if (numScreen == 7) {
			if (menucircle [2].activeSelf || menucirclePort[2].activeSelf) {
				MessageDispatcher.SendMessage (this, "OnTriggerMenuNotifyOff", 2, 0);
			}
			MessageDispatcher.SendMessage (this, "OnShowTutorial", 5, 0);
		}
		MessageDispatcher.SendMessage(this, "PopButton", 1, 0);

	}


	/// <summary>
	/// The ES2 keys are "btnName_" plus the name and a tag: Status gates the purchase and profit_x3
	/// gives the cost. Money is compared directly but taken through OnDicrementMoney. The OnBuy
	/// command then goes to the message type "On" plus the name.
	/// </summary>
	public void OnUpgradeProfit(string nameString)
	{
		MessageDispatcher.SendMessage(this, "PopButton", 1, 0);
		if (ES2.Load<bool> ( "btnName_" + nameString + "?tag=Status")) {
			double profitCost = ES2.Load<double>( "btnName_" + nameString + "?tag=profit_x3");
			if (MoneyManagerObj.totalMoney >= profitCost) {
				MessageDispatcher.SendMessage (this, "OnDicrementMoney", profitCost, 0);
				MessageDispatcher.SendMessage (this, "On" + nameString, "OnBuy", 0);
			}
		}
	}
	/// <summary>
	/// Sends HireManager only while Status reads true and HasManager reads false. No cost is
	/// checked here.
	/// </summary>
	public void OnBuyManager(string nameString)
	{
		MessageDispatcher.SendMessage(this, "PopButton", 1, 0);
		if (ES2.Load<bool> ( "btnName_" + nameString + "?tag=Status")) {
			if (ES2.Load<bool> ("btnName_" + nameString + "?tag=HasManager") == false) {
				MessageDispatcher.SendMessage (this, "On" + nameString, "HireManager", 0);
			}
		}
	}
}
