/*
 * Tracks which one-time cash upgrades are bought in the current world, saving them with ES2 under
 * keys ending in MoneyManagerObj.worldName, and fills two UI entries per upgrade. Bought upgrades
 * add their profit values into per-generator multipliers. OnEnable and OnResetAllData rebuild
 * state through OnStartSetup, then send OnRestUpgradesCash, whose handler OnRestUpgrades shows at
 * most ten unbought upgrades and restarts the OnCheckBuy coroutine. That coroutine polls money
 * every half second, marks affordable buttons, and reports the EZ-buy target and the buy-all set
 * through messages. Button clicks, buy-all and EZ buy each end in OnUpProfit, which charges by
 * message, saves the status and informs generators.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine.SceneManagement;

using com.ootii.Messages;

public class UpGradeScript : MonoBehaviour {
	public UpgradeMasterScript upgradeMasterList;
	public MoneyManager MoneyManagerObj;  
	public MainGeneratorScript mainGen; 
	//Upgrade
	public string[] nameString;
	/// <summary>
	/// Like nameString, these arrays are indexed by upgrade number and need at least
	/// CashUpgradeObject.Length entries; nameUpgrade_1 is replaced from upgradeMasterList on
	/// enable.
	/// </summary>
	public string[] nameUpgrade_1;
	public string[] nameUpgradeString_2;
	public double[] upgradeCost;
	public float[] numProfit_1;
	/// <summary>
	/// Indexed by generator position in mainGen.genNames_Code; slot 10 is the shared icon for
	/// Investor and All upgrades.
	/// </summary>
	public Sprite[] btnIcon;
	/// <summary>
	/// Each upgrade has one object here and one in CashUpgradeObjectPort at the same index, and
	/// every UI change is applied to both.
	/// </summary>
	public GameObject[] CashUpgradeObject;
	public GameObject[] CashUpgradeObjectPort;	

	public Color availToBuyBoarder;
	public Color availToBuy;
	public Color notAvailToBuy;
	public Color notAvailToBuyBoarder;

	/// <summary>
	/// Set only in MainScene, when something becomes affordable while tutorial step 12 is not done;
	/// nothing here clears it.
	/// </summary>
	public bool hasAvailableToBuy = false;

	public Sprite buyReady;
	public Sprite buyNotReady;

	/// <summary>
	/// Bumped for each saved purchase OnStartSetup finds and for each purchase in OnUpProfit.
	/// </summary>
	private int numStartCount = 0;

	/// <summary>
	/// Total purchases, saved under TotalUpgrades_&lt;world&gt; after each purchase and zeroed by
	/// OnResetAllData.
	/// </summary>
	private int numUpgrade;

	/// <summary>
	/// Keeps the OnCheckBuy loop running; clearing it ends the loop at its next condition check.
	/// </summary>
	private bool OnStarChecking = false;

	private int numLastCout = 10;

	private bool OnQuickUpgrade = false;//Quick Buy All cash upgrades prevent double buy
	private bool OnEzUpgradeTool = false;//Ez Buy cheapsest

	private int[] ArrayTocheck;
	/// <summary>
	/// Number of leading ArrayToQuickBuy entries filled by the last check pass; OnUpProfit reads
	/// the last of them to detect the end of a buy-all batch.
	/// </summary>
	private int tempNumToQuickBuy;
	// The upgrades the check loop counted for buy-all, in the order they are bought.
	private int[] ArrayToQuickBuy = new int[10];
	/// <summary>
	/// Lets OnRestUpgrades stop the running loop before starting another, so only one loop runs.
	/// </summary>
	private Coroutine CheckBuyRoutine;

	//For EZ buy quick upgrade 
	private int EzNumGetNumber;
	private Sprite EzSpriteGet;

	/// <summary>
	/// OnDisable removes these listeners and the button listeners, so enabling again does not stack
	/// handlers.
	/// </summary>
	void OnEnable () {			
		//Listens	
		MessageDispatcher.AddListener ("OnRestUpgradesCash", OnRestUpgrades, true);	
		MessageDispatcher.AddListener ("OnResetAllData", OnResetAllData, true);

		nameUpgrade_1 = upgradeMasterList.UpgradeNames;

		StatusList = new List<bool>();

		// Converts per-upgrade saved keys into the single UpgradeList_<world> list: each key found
		// is deleted and its upgrade counted as bought.
		bool IsConvert = false;
		for (int i = 0; i < CashUpgradeObject.Length; i++) {
			if(ES2.Exists("CashUpgrades_" + nameString[i] + "-upNum:" + i + "_" + MoneyManagerObj.worldName)){				
				ES2.Delete ("CashUpgrades_" + nameString[i] + "-upNum:" + i + "_" + MoneyManagerObj.worldName);
				IsConvert = true;
				StatusList.Add (true);
			}else{
				StatusList.Add (false);
			}
		}
		if(IsConvert){
			ES2.Save (StatusList, "UpgradeList_" + MoneyManagerObj.worldName);
		}

		//loading our UpgradeList		
		if (ES2.Exists ("UpgradeList_" + MoneyManagerObj.worldName)) {
			// A saved list, including one just written by the conversion, replaces the list built
			// above.
			StatusList = ES2.LoadList<bool>("UpgradeList_" + MoneyManagerObj.worldName);
		} else {
			for (int i = 0; i < CashUpgradeObject.Length; i++) {
				StatusList.Add (false);
			}
			ES2.Save(StatusList, "UpgradeList_" + MoneyManagerObj.worldName);
		}

		// Multipliers are rebuilt from zero by OnStartSetup from the loaded StatusList.
		GenMultipliers = new float[10];
		OnStartSetup ();

		// This object listens for OnRestUpgradesCash, so the message reaches OnRestUpgrades, which
		// shows unbought upgrades and starts the check loop.
		MessageDispatcher.SendMessage (this, "OnRestUpgradesCash", 0, 0);   
	}

	void OnDisable() {
		OnStarChecking = false;
		for (int i = 0; i < CashUpgradeObject.Length; i++) {
			// OnStartSetup adds a click listener per button on every enable; without this removal
			// a later enable would make one click call OnUpProfit twice.
			CashUpgradeObject[i].transform.Find("BuyBtn").GetComponent<Button>().onClick.RemoveAllListeners();
			CashUpgradeObjectPort[i].transform.Find("BuyBtn").GetComponent<Button>().onClick.RemoveAllListeners();
		}
		MessageDispatcher.RemoveListener ("OnRestUpgradesCash", OnRestUpgrades, true);
 		MessageDispatcher.RemoveListener ("OnResetAllData", OnResetAllData, true);
	}

	/// <summary>
	/// Clears every purchase for this world and rebuilds UI and multipliers; button listeners go
	/// first because OnStartSetup adds them again.
	/// </summary>
	void OnResetAllData(IMessage rMessage)
	{			
		numUpgrade = 0;
		OnStarChecking = false;
		//resetting data 
		if (ES2.Exists ("TotalUpgrades_" + MoneyManagerObj.worldName)) {
			ES2.Save(numUpgrade, "TotalUpgrades_" + MoneyManagerObj.worldName);	
		}
		for (int i = 0; i < CashUpgradeObject.Length; i++) {
			StatusList[i] = false;

			//removing upgrade buttons
			CashUpgradeObject[i].transform.Find("BuyBtn").GetComponent<Button>().onClick.RemoveAllListeners();
			CashUpgradeObjectPort[i].transform.Find("BuyBtn").GetComponent<Button>().onClick.RemoveAllListeners();
		}
		ES2.Save (StatusList, "UpgradeList_" + MoneyManagerObj.worldName);

		//resetting Multipliers
		GenMultipliers = new float[10];
		OnStartSetup ();
		MessageDispatcher.SendMessage (this, "OnRestUpgradesCash", 0, 0);   
	}

	/// <summary>
	/// Callers replace GenMultipliers before calling, because this method only adds bought upgrades
	/// into it.
	/// </summary>
	void OnStartSetup() {			
		if (ES2.Exists ("TotalUpgrades_" + MoneyManagerObj.worldName)) {
			numUpgrade = ES2.Load<int>("TotalUpgrades_" + MoneyManagerObj.worldName);
		} else {
			numUpgrade = 0;
			ES2.Save(numUpgrade, "TotalUpgrades_" + MoneyManagerObj.worldName);	
		}

		for (int i = 0; i < CashUpgradeObject.Length; i++) {	

			//Icons		
			string tStrProfitString = ""; 

			CashUpgradeObject[i].transform.Find("Icon").transform.Find("Icon").GetComponent<Image> ().preserveAspect = true;
			if (nameString [i] == "Investor" || nameString [i] == "All") {

				CashUpgradeObject [i].transform.Find ("Icon").transform.Find ("Icon").GetComponent<Image> ().sprite = btnIcon [10];
				CashUpgradeObjectPort [i].transform.Find ("Icon").transform.Find ("Icon").GetComponent<Image> ().sprite = btnIcon [10];
				if (nameString [i] == "Investor") {
					tStrProfitString = "Grand Masters Effectiveness +" + numProfit_1 [i].ToString () + "%";
				} else {
					tStrProfitString = "All Profits x" + numProfit_1 [i].ToString ();
				}
			} else {
				// Other upgrades take icon and text from the generator whose code equals
				// nameString[i]; with no match the text stays empty and the icon is left as it
				// was.
				for (int a = 0; a < mainGen.genNames_Code.Length; a++) {
					if (nameString [i] == mainGen.genNames_Code [a]) {
						CashUpgradeObject [i].transform.Find ("Icon").transform.Find ("Icon").GetComponent<Image> ().sprite = btnIcon [a];
						CashUpgradeObjectPort [i].transform.Find ("Icon").transform.Find ("Icon").GetComponent<Image> ().sprite = btnIcon [a];
						tStrProfitString = mainGen.genNamesString [a] + " Profits x" + numProfit_1 [i];
						break;
					}
				}
			}

			nameUpgradeString_2 [i] = tStrProfitString;

			// A for loop shares one variable across iterations, so capturing i directly would make
			// every button call OnUpProfit with CashUpgradeObject.Length.
			int tempInt = i;
			CashUpgradeObject[i].transform.Find("BuyBtn").GetComponent<Button>().onClick.AddListener(() => { OnUpProfit(tempInt); }); 			
			CashUpgradeObjectPort[i].transform.Find("BuyBtn").GetComponent<Button>().onClick.AddListener(() => { OnUpProfit(tempInt); }); 			

			// Bonuses add rather than multiply: bought All upgrades worth 2 and 3 leave each
			// generator slot at 5. Generator positions above 9 would fall outside the 10 slots.
			if (StatusList [i] == true) {
				numStartCount += 1;
				if (nameString [i] == "All") {
					//adding to all
					for (int a = 0; a < mainGen.genNames_Code.Length; a++) {
						GenMultipliers [a] += numProfit_1 [i];
					}
				} else {				
					//adding to an Entry				
					for (int a = 0; a < mainGen.genNames_Code.Length; a++) {
						if (mainGen.genNames_Code [a] == nameString [i]) {
							GenMultipliers [a] += numProfit_1 [i];							
							break;
						}
					}						
				}
			}	

			//Text
			CashUpgradeObject[i].transform.Find("Black").transform.Find("Text01").GetComponent<TextMeshProUGUI>().text = nameUpgrade_1[i];
			CashUpgradeObject[i].transform.Find("Black").transform.Find("Text02").GetComponent<TextMeshProUGUI>().text = tStrProfitString + " $" + MoneyManagerObj.GetStringForValue (upgradeCost [i]);

			CashUpgradeObjectPort[i].transform.Find("Black").transform.Find("Text01").GetComponent<TextMeshProUGUI>().text = nameUpgrade_1[i];
			CashUpgradeObjectPort[i].transform.Find("Black").transform.Find("Text02").GetComponent<TextMeshProUGUI>().text = tStrProfitString + " $" + MoneyManagerObj.GetStringForValue (upgradeCost [i]);

			//Buy Button
			CashUpgradeObject [i].transform.Find ("BuyBtn").GetComponent<Image> ().sprite = buyNotReady; 	
			CashUpgradeObjectPort [i].transform.Find ("BuyBtn").GetComponent<Image> ().sprite = buyNotReady; 	
		}			
	}

	//List
	public List<bool> StatusList;	


	/// <summary>
	/// Bought upgrades are hidden and at most ten unbought ones show in index order, so buying one
	/// reveals the next; with 14 upgrades and none bought, 0 to 9 show and 10 to 13 wait.
	/// </summary>
	void OnRestUpgrades(IMessage rMessage) {		
		int tempIntTofill = 0;
		// Holds up to ten unbought upgrades in index order, trimmed to the slots filled.
		ArrayTocheck = new int[10];
		for (int i = 0; i < CashUpgradeObject.Length; i++) {
			if (StatusList[i]) {
				CashUpgradeObject[i].SetActive(false);
				CashUpgradeObjectPort[i].SetActive(false);
			} else {				
				if (tempIntTofill < 10) {
					ArrayTocheck[tempIntTofill] = i;
					tempIntTofill++;
					CashUpgradeObject[i].SetActive(true);
					CashUpgradeObjectPort[i].SetActive(true);
				} else {
					CashUpgradeObject[i].SetActive(false);	
					CashUpgradeObjectPort[i].SetActive(false);
				}
			}
		}	
		// Trimming to the filled count keeps zero padding, which would point at upgrade 0, out of
		// the check loop.
		System.Array.Resize(ref ArrayTocheck, tempIntTofill);
		OnStarChecking = true;
		if (CheckBuyRoutine != null) {
			StopCoroutine (CheckBuyRoutine);
		}
		CheckBuyRoutine = StartCoroutine (OnCheckBuy ());
	}

	IEnumerator OnCheckBuy() {
		while (OnStarChecking) {
			yield return new WaitForSeconds (0.5f);


			bool tempCheckForNotifyMenu = false;
			double tempSpentMoney = 0;
			tempNumToQuickBuy = 0;

			for (int i = 0; i < ArrayTocheck.Length; i++) {				
				int tempIntNumberCheck = ArrayTocheck [i];
				if (i == 0 && !OnEzUpgradeTool) {
					//easy set up
					EzNumGetNumber = tempIntNumberCheck;
					EzSpriteGet = CashUpgradeObject [tempIntNumberCheck].transform.Find ("Icon").transform.Find ("Icon").GetComponent<Image> ().sprite;
				}
				// The first test marks the button ready; the second builds the buy-all set
				// greedily in index order. With 100 money and costs 40, 50, 30, the set takes 40
				// and 50 (90); 30 is affordable alone but 120 is not, so it is left out.
				if (MoneyManagerObj.totalMoney - upgradeCost [tempIntNumberCheck] >= 0) {
					if (MoneyManagerObj.totalMoney - (tempSpentMoney + upgradeCost [tempIntNumberCheck]) >= 0) {
						//for quick buy
						tempSpentMoney += upgradeCost [tempIntNumberCheck];
						ArrayToQuickBuy [tempNumToQuickBuy] = tempIntNumberCheck;
						tempNumToQuickBuy++;
					} 
					// un hide button
					tempCheckForNotifyMenu = true;
					// OnEzUpgradeTool is on only while the EZ target itself is affordable, and
					// while on it keeps the target from being re-picked.
					if (EzNumGetNumber == tempIntNumberCheck) {
						OnEzUpgradeTool = true;
					}
					MessageDispatcher.SendMessage (this, "OnShowTutorial", 12, 0); 					
					// Tested before the sprite becomes buyReady below, so the notify message goes
					// out only when an upgrade turns from not ready to ready.
					if (CashUpgradeObject [tempIntNumberCheck].transform.Find ("BuyBtn").GetComponent<Image> ().sprite == buyNotReady && CashUpgradeObject[tempIntNumberCheck].activeSelf == true) {
						MessageDispatcher.SendMessage (this, "OnTriggerMenuNotifyOn", 11, 0); 
					}

					if (Application.loadedLevelName == "MainScene" && !hasAvailableToBuy) {
						if (!GameObject.Find ("Managers/TutorialManager").GetComponent<TutorialManager> ().tutorialStats [12]) {
							hasAvailableToBuy = true;
						}
			  		}

					CashUpgradeObject [tempIntNumberCheck].transform.Find ("BuyBtn").GetComponent<Image> ().sprite = buyReady; 
					CashUpgradeObjectPort [tempIntNumberCheck].transform.Find ("BuyBtn").GetComponent<Image> ().sprite = buyReady; 
				} else {					
					if (EzNumGetNumber == tempIntNumberCheck) {
						OnEzUpgradeTool = false;	
					}

					CashUpgradeObject [tempIntNumberCheck].transform.Find ("BuyBtn").GetComponent<Image> ().sprite = buyNotReady; 															
					CashUpgradeObjectPort [tempIntNumberCheck].transform.Find ("BuyBtn").GetComponent<Image> ().sprite = buyNotReady; 															
				}

			}

			//EZUpgrade tool				
			if (ES2.Exists ("OnShowEzBuyUpgrades_" + MoneyManagerObj.worldName)) {
				double[] tempDoubleArray = new double[2];
				tempDoubleArray [1] = numProfit_1 [EzNumGetNumber];
				if (OnEzUpgradeTool) {					
					tempDoubleArray [0] = 1;
				} else {	
					tempDoubleArray [0] = 0;
				}	
				MessageDispatcher.SendMessage (this, "OnChangeIconEzBuy", EzSpriteGet, 0);  		      
				MessageDispatcher.SendMessage (this, "OnChangeStatusEzBuy", tempDoubleArray, 0); 
			}
			//EZUpgrade tool - END 

			//Quick Upgrade All
			//Quick Buy All Tool
			if (tempNumToQuickBuy >= 1) {
				double[] tempDoubleArray = new double[2];				
				tempDoubleArray [0] = 1;
				tempDoubleArray [1] = tempSpentMoney;
				MessageDispatcher.SendMessage (this, "OnChangeStatusBuy", tempDoubleArray, 0); 
			} else {
				double[] tempDoubleArray = new double[2];				
				tempDoubleArray [0] = 0;
				tempDoubleArray [1] = tempSpentMoney;
				MessageDispatcher.SendMessage (this, "OnChangeStatusBuy", tempDoubleArray, 0); 
			}
			//Quick Upgrade ALL - END

			if (tempCheckForNotifyMenu == false) {					
				MessageDispatcher.SendMessage (this, "OnTriggerMenuNotifyOff", 11, 0);
			}
			// Yielding a bool makes Unity wait one more frame before the loop condition is tested
			// again.
			yield return OnStarChecking;
		}
	}


	//implement quick upgraded
	public void OnUpProfit(int numbtn) {
		//money
		if (MoneyManagerObj.totalMoney - upgradeCost [numbtn] >= 0) {
			// The charge is made by whatever handles OnDicrementMoney; this method only checks
			// that totalMoney covers the cost.
			MessageDispatcher.SendMessage (this, "OnDicrementMoney", upgradeCost [numbtn], 0); 

			//Hide
			CashUpgradeObject[numbtn].SetActive(false);
			CashUpgradeObjectPort[numbtn].SetActive(false);

			// Saved at once so OnRestUpgrades and later loads treat the upgrade as bought.
			StatusList [numbtn] = true;
			ES2.Save (StatusList, "UpgradeList_" + MoneyManagerObj.worldName);

			MessageDispatcher.SendMessage (this, "OnCloseTutorial", 13, 0); 

			numUpgrade++;
			numStartCount++;
			// A single purchase refreshes the list at once. In a buy-all batch, only buying the
			// last ArrayToQuickBuy entry ends the batch, sends a fresh two-slot array with both
			// slots 0 and refreshes once, which also restarts the check loop.
			if (OnQuickUpgrade == false) {
				MessageDispatcher.SendMessage (this, "PopButton", 1, 0);   
				MessageDispatcher.SendMessage (this, "OnRestUpgradesCash", 0, 0);   
			}else if(ArrayToQuickBuy[tempNumToQuickBuy - 1] == numbtn){
				OnQuickUpgrade = false;
				double[] tempDoubleArray = new double[2];
				MessageDispatcher.SendMessage (this, "OnChangeStatusBuy", tempDoubleArray, 0); 
				MessageDispatcher.SendMessage (this, "OnRestUpgradesCash", 0, 0); 
			}

			if (OnEzUpgradeTool == true) {
				OnEzUpgradeTool = false;	
			}	

			ES2.Save(numUpgrade, "TotalUpgrades_" + MoneyManagerObj.worldName);	

			// The message casts the profit to int, so 2.5 is sent as 2 while GenMultipliers keeps
			// 2.5. Investor touches no slot and sends its value as a bonus instead.
			if (nameString [numbtn] == "All") {				
				for (int i = 0; i < mainGen.genNames_Code.Length; i++) {
					GenMultipliers[i] += numProfit_1 [numbtn];
					MessageDispatcher.SendMessage (this, "OnUpgradeMultiplier" + mainGen.genNames_Code[i], (int)numProfit_1 [numbtn], 0);
				}				
			} else if(nameString [numbtn] == "Investor") {
				MessageDispatcher.SendMessage (this, "OnUpgradePerBonus", (double)numProfit_1 [numbtn], 0);  
			}else{
				for (int i = 0; i < mainGen.genNames_Code.Length; i++) {
					if (mainGen.genNames_Code[i] == nameString [numbtn]) {
						GenMultipliers[i] += numProfit_1 [numbtn];							
						break;
					}
				}				
				MessageDispatcher.SendMessage (this, "OnUpgradeMultiplier" + nameString [numbtn], (int)numProfit_1 [numbtn], 0);
			}
		} else {
			MessageDispatcher.SendMessage (this, "PopButton", 2, 0);   
		}  
	}


	/// <summary>
	/// Per-generator sums of bought profit values, indexed like mainGen.genNames_Code; reset only
	/// by replacing the array.
	/// </summary>
	public float[] GenMultipliers = new float[10];
	/// <summary>
	/// Buys, in order, each upgrade the last check pass put in ArrayToQuickBuy; OnQuickUpgrade
	/// blocks a second batch until the last purchase ends this one.
	/// </summary>
	public void OnBuyNumberToUpgrade()
	{		
		MessageDispatcher.SendMessage (this, "PopButton", 1, 0);   	
		if (OnQuickUpgrade == false) {	
			MessageDispatcher.SendMessage (this, "OnChangeStatusBuying", 0, 0);   
			MessageDispatcher.SendMessage (this, "OnTapGA_Report", "AllOnBuy_Cash", 0);   
			// Stops the check loop so that ArrayToQuickBuy and tempNumToQuickBuy stay fixed while
			// the loop below spends them.
			OnStarChecking = false;       
			OnQuickUpgrade = true;
			for (int i = 0; i < tempNumToQuickBuy; i++) {
				OnUpProfit (ArrayToQuickBuy [i]);
			}			
		}
	}

	/// <summary>
	/// Buys the EZ target only while the last check pass found it affordable.
	/// </summary>
	public void OnEzBuyNumberToUpgrade()
	{		
		if (OnEzUpgradeTool == true) {		
			OnUpProfit (EzNumGetNumber);
		}	
	}

}
