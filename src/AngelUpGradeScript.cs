/*
 * Runs the shop for upgrades paid for with the saved "TotalAngel" balance of the current world,
 * with each upgrade drawn twice, once in each of two parallel panel arrays. On enable it migrates
 * and loads the saved bought flags, builds every row's text and button in OnStartSetup, and then
 * dispatches "OnRestUpgradesAngel", which shows up to ten unbought rows and restarts the
 * OnCheckBuy coroutine. That coroutine polls the balance twice a second, colours the affordable
 * rows and builds the quick-buy list. Buying goes from OnUpProfit to a confirmation popup, then to
 * OnAcceptSpendProgrammer, which saves the flag and sends the upgrade's effect as messages.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using com.ootii.Messages;

public class AngelUpGradeScript : MonoBehaviour
{
	public UpgradeMasterScript upgradeMasterList;
	public MoneyManager MoneyManagerObj;
	public MainGeneratorScript mainGen;
	public TextMeshProUGUI[] Text_TotalAngel;
	/// <summary>
	/// Each entry selects its upgrade's effect: "All", "Investor", a generator code, or a generator
	/// code followed by "_Level".
	/// </summary>
	public string[] nameString;
	public string[] nameUpgradeString = new string[] { };
	public string[] nameUpgradeStringDiscript = new string[] { };
	/// <summary>
	/// Cost and profit are parallel to AngelUpgradeObject and indexed by the same upgrade index.
	/// </summary>
	public double[] upgradeCost;
	public double[] numProfit;
	public Sprite[] btnIcon;
	public GameObject[] AngelUpgradeObject;
	public GameObject[] AngelUpgradeObjectPort;
	public GameObject[] angelSpenTpopUp;
	private int numUpgrade;
	/// <summary>
	/// Index of the upgrade waiting for confirmation, set by OnUpProfit or by the quick-buy loop
	/// and read by OnAcceptSpendProgrammer.
	/// </summary>
	private int NumToUpgrade;
	public Sprite buyReady;
	public Sprite buyNotReady;
	public Color availToBuyBoarder;
	public Color availToBuy;
	public Color notAvailToBuy;
	public Color notAvailToBuyBoarder;
	private int numStartCount;
	/// <summary>
	/// One slot per generator, holding the sum of numProfit of the bought upgrades that apply to
	/// it.
	/// </summary>
	public float[] GenMultipliers = new float[10];

	// Check to start
	private bool OnStarChecking;
	private Coroutine CheckBuyRoutine;
	/// <summary>
	/// Indices of the rows currently shown and unbought, in index order, refilled by
	/// OnRestUpgrades.
	/// </summary>
	private int[] ArrayTocheck;

	// Quick Upgrade
	private int tempNumToQuickBuy;
	private bool OnQuickUpgrade;
	/// <summary>
	/// Upgrades the current balance covers together, picked greedily by OnCheckBuy and bought in
	/// order by OnBuyNumberToUpgrade.
	/// </summary>
	private List<int> QuickBuyList;

	/// <summary>
	/// Bought flag per upgrade index, saved as one list per world.
	/// </summary>
	public List<bool> StatusList;

	void OnEnable()
	{
		MessageDispatcher.AddListener("OnRestUpgradesAngel", OnRestUpgrades, true);
		MessageDispatcher.AddListener("OnResetAllDataAngle", OnResetAllDataAngle, true);
		// Master List
		nameUpgradeString = upgradeMasterList.AngelUpgradeName;
		StatusList = new List<bool>();
		// Migrates older saves that kept one key per upgrade: each key found is deleted and
		// becomes a true entry, and the list is saved only if at least one was found.
		bool IsDeleteOld = false;
		for (int i = 0; i < AngelUpgradeObject.Length; i++)
		{
			if (ES2.Exists("AngleUpgrades_" + nameString[i] + "-upNum:" + i + "_" + MoneyManagerObj.worldName))
			{
				ES2.Delete("AngleUpgrades_" + nameString[i] + "-upNum:" + i + "_" + MoneyManagerObj.worldName);
				IsDeleteOld = true;
				StatusList.Add(true);
			}
			else
			{
				StatusList.Add(false);
			}

		}
		if (IsDeleteOld)
		{
			ES2.Save(StatusList, "AngelUpgradeList_" + MoneyManagerObj.worldName);
		}
			
		// Load
		if (ES2.Exists("AngelUpgradeList_" + MoneyManagerObj.worldName))
		{
			StatusList = ES2.LoadList<bool> ("AngelUpgradeList_" + MoneyManagerObj.worldName);
		}
		else
		{
			for (int i = 0; i < AngelUpgradeObject.Length; i++)
			{
				StatusList.Add(false);
			}
			ES2.Save(StatusList, "AngelUpgradeList_" + MoneyManagerObj.worldName);
		}

		for (int i = 0; i < angelSpenTpopUp.Length; i++)
		{
			angelSpenTpopUp[i].SetActive(false);
		}
		// Start Setup
		GenMultipliers = new float[10];
		OnStartSetup();
		MessageDispatcher.SendMessage(this, "OnRestUpgradesAngel", 0, 0);
	}
	void OnDisable()
	{
		OnStarChecking = false;
		for (int i = 0; i < AngelUpgradeObject.Length; i++)
		{
			// OnStartSetup adds a click listener every time it runs, so the listeners are removed
			// here to keep them from stacking after the object is enabled again.
			AngelUpgradeObject[i].transform.Find("BuyBtn").GetComponent<Button>().onClick.RemoveAllListeners();
			AngelUpgradeObjectPort[i].transform.Find("BuyBtn").GetComponent<Button>().onClick.RemoveAllListeners();
		}
		MessageDispatcher.RemoveListener("OnRestUpgradesAngel", OnRestUpgrades, true);
		MessageDispatcher.RemoveListener("OnResetAllDataAngle", OnResetAllDataAngle, true);
	}
	private void OnResetAllDataAngle (IMessage rMessage)
	{
		numUpgrade = 0;
		// The counter is overwritten only when its key exists; otherwise OnStartSetup creates it
		// with 0.
		if (ES2.Exists("TotalAngelUnlock_" + MoneyManagerObj.worldName))
		{
			ES2.Save(numUpgrade, "TotalAngelUnlock_" + MoneyManagerObj.worldName);
		}
		for (int i = 0; i < AngelUpgradeObject.Length; i++)
		{
			StatusList[i] = false;
			// Remove function
			AngelUpgradeObject[i].transform.Find("BuyBtn").GetComponent<Button>().onClick.RemoveAllListeners();
			AngelUpgradeObjectPort[i].transform.Find("BuyBtn").GetComponent<Button>().onClick.RemoveAllListeners();
		}
		ES2.Save(StatusList, "AngelUpgradeList_" + MoneyManagerObj.worldName);
		GenMultipliers = new float[10];
		OnStartSetup();
		MessageDispatcher.SendMessage(this, "OnRestUpgradesAngel", 0, 0);
	}
	//Check has any not buy Upgade
	private void OnRestUpgrades(IMessage rMessage)
	{
		int tempAvailInt = 0;
		OnQuickUpgrade = false;
		// Sized for the ten visible slots and trimmed once the loop has filled them.
		ArrayTocheck = new int[10];
		for (int i = 0; i < AngelUpgradeObject.Length; i++)
		{
			if (StatusList[i])
			{
				AngelUpgradeObject[i].SetActive(false);
				AngelUpgradeObjectPort[i].SetActive(false);
			}
			else
			{
				// Only the first ten unbought upgrades by index are shown. With 15 unbought
				// upgrades, the five with the highest indices stay hidden until earlier ones are
				// bought.
				if (tempAvailInt < 10)
				{
					ArrayTocheck[tempAvailInt] = i;
					tempAvailInt++;
					AngelUpgradeObject[i].SetActive(true);
					AngelUpgradeObjectPort[i].SetActive(true);
				}
				else
				{
					AngelUpgradeObject[i].SetActive(false);
					AngelUpgradeObjectPort[i].SetActive(false);
				}

			}
		}
		// Trims the array to the rows actually shown. For example, with 4 unbought upgrades the
		// length becomes 4.
		Array.Resize(ref ArrayTocheck, tempAvailInt);
		// Available to be check A
		OnStarChecking = true;
		// Stops any earlier poller so that only one OnCheckBuy loop updates the buttons.
		if (CheckBuyRoutine != null)
		{
			StopCoroutine(CheckBuyRoutine);
		}
		CheckBuyRoutine = StartCoroutine(OnCheckBuy());
	}

	private void OnStartSetup ()
	{

		if (ES2.Exists("TotalAngelUnlock_" + MoneyManagerObj.worldName))
		{
			numUpgrade = ES2.Load<int>("TotalAngelUnlock_" + MoneyManagerObj.worldName);
		}
		else
		{
			numUpgrade = 0;
			ES2.Save(numUpgrade, "TotalAngelUnlock_" + MoneyManagerObj.worldName);
		}
		for (int i = 0; i < AngelUpgradeObject.Length; i++)
		{
			string textDes = "";
			// The lambda captures this per-iteration copy, so each button passes its own index
			// rather than the loop counter's final value.
			int tempInt = i;
			// Uses btnIcon[10] for every row, so btnIcon needs at least 11 sprites.
			AngelUpgradeObject[i].transform.Find("Icon").transform.Find("Icon").GetComponent<Image>().sprite = btnIcon[10];
			AngelUpgradeObjectPort[i].transform.Find("Icon").transform.Find("Icon").GetComponent<Image>().sprite = btnIcon[10];
			// Set btn
			AngelUpgradeObject[i].transform.Find("BuyBtn").GetComponent<Button>().onClick.AddListener(() => OnUpProfit(tempInt));
			AngelUpgradeObjectPort[i].transform.Find("BuyBtn").GetComponent<Button>().onClick.AddListener(() => OnUpProfit(tempInt));
			if (StatusList[i])
			{
				if (nameString[i] == "All")
				{
					// GenMultipliers has 10 slots, so this loop requires genNames_Code to have at
					// most 10 entries.
					for (int j = 0; j < mainGen.genNames_Code.Length; j++)
					{
						GenMultipliers[j] = GenMultipliers[j] + (float)numProfit[i];
					}
				}
				else
				{
					for (int j = 0; j < mainGen.genNames_Code.Length; j++)
					{
						if (mainGen.genNames_Code[j] == nameString[i])
						{
							GenMultipliers[j] = GenMultipliers[j] + (float)numProfit[i];
							break;
						}
					}
				}
				numStartCount++;
			}

			if (nameString[i] == "All")
			{
				textDes = "All Profits x" + numProfit[i].ToString();
			}
			else if (nameString[i] == "Investor")
			{
				textDes = "Grand Masters Effectiveness +" + numProfit[i].ToString() + "%";
			}
			else
			{
				// Upgrades whose name matches no generator code, such as the "_Level" entries,
				// keep an empty description.
				for (int j = 0; j < mainGen.genNames_Code.Length; j++)
				{
					if (nameString[i] == mainGen.genNames_Code[j])
					{
						textDes = mainGen.genNamesString[j] + " Profits x" + numProfit[i].ToString();
						break;
					}
				}
			}
			AngelUpgradeObject[i].transform.Find("Black").transform.Find("Text01").GetComponent<TextMeshProUGUI>().text = nameUpgradeString[i];
			// Appends the cost, coloured by a TextMeshPro rich-text tag. For example, "All Profits
			// x3" followed by the formatted cost and "Grand Masters".
			AngelUpgradeObject[i].transform.Find("Black").transform.Find("Text02").GetComponent<TextMeshProUGUI>().text = textDes + " <#503434FF>" + MoneyManagerObj.GetStringForValueNumbers(upgradeCost[i]) + "</color> Grand Masters";

			AngelUpgradeObjectPort[i].transform.Find("Black").transform.Find("Text01").GetComponent<TextMeshProUGUI>().text = nameUpgradeString[i];
			AngelUpgradeObjectPort[i].transform.Find("Black").transform.Find("Text02").GetComponent<TextMeshProUGUI>().text = textDes + " <#503434FF>" + MoneyManagerObj.GetStringForValueNumbers(upgradeCost[i]) + "</color> Grand Masters";


			// Every row starts as not ready, and OnCheckBuy switches it once the balance covers
			// it.
			AngelUpgradeObjectPort[i].transform.Find("BuyBtn").GetComponent<Image>().sprite = buyNotReady;
			AngelUpgradeObject[i].transform.Find("BuyBtn").GetComponent<Image>().sprite = buyNotReady;

		}
	}



	IEnumerator OnCheckBuy()
	{
		while (OnStarChecking)
		{
			yield return new WaitForSeconds(0.5f);
			double total = 0;
			if (!OnQuickUpgrade)
			{
				// The list is rebuilt only outside quick mode, so the list that
				// OnBuyNumberToUpgrade is walking is not replaced.
				QuickBuyList = new List<int>();
			}

			if (ES2.Exists("TotalAngel_" + MoneyManagerObj.worldName))
			{
				// The balance is read from storage on every tick, so it reflects spending by other
				// listeners.
				total = ES2.Load<double>("TotalAngel_" + MoneyManagerObj.worldName);
			}
			else
			{
				total = 0;
			}
			for (int i = 0; i < Text_TotalAngel.Length; i++)
			{
				Text_TotalAngel[i].text = "Total Grand Masters " + MoneyManagerObj.GetStringForValueNumbers(total);
			}
			bool IsGetNotBuy = false;
			double tempTotalBuyAvail = 0;
			tempNumToQuickBuy = 0;
			for (int i = 0; i < ArrayTocheck.Length; i++)
			{
				int tempInt = ArrayTocheck[i];
				// Affordability is judged greedily against the running total. With a balance of
				// 100 and costs 30, 80 and 50, the 30 fits (sum 30), the 80 does not (110), and
				// the 50 does (80). So the 80 stays not ready even though it is affordable alone.
				// In quick mode the running total stays 0, so each row is judged by itself.
				if (total - (tempTotalBuyAvail + upgradeCost[tempInt]) >= 0)
				{
					if (total - (tempTotalBuyAvail + upgradeCost[tempInt]) >= 0 && !OnQuickUpgrade)
					{
						QuickBuyList.Add(tempInt);
						tempTotalBuyAvail += upgradeCost[tempInt];
						tempNumToQuickBuy++;
					}
					// Off notify
					IsGetNotBuy = true;

					// The menu notification is raised only when a visible row changes from not
					// ready to ready, not on every tick.
					if (AngelUpgradeObject[tempInt].transform.Find("BuyBtn").GetComponent<Image>().sprite == buyNotReady && AngelUpgradeObject[tempInt].activeSelf)
					{
						MessageDispatcher.SendMessage(this, "OnTriggerMenuNotifyOn", 12, 0);

					}

					AngelUpgradeObject[tempInt].transform.Find("BuyBtn").GetComponent<Image>().sprite = buyReady;
					AngelUpgradeObjectPort[tempInt].transform.Find("BuyBtn").GetComponent<Image>().sprite = buyReady;
					AngelUpgradeObject[tempInt].transform.Find("BuyBtn").transform.Find("Border").GetComponent<Image>().color = availToBuyBoarder;
					AngelUpgradeObjectPort[tempInt].transform.Find("BuyBtn").transform.Find("Border").GetComponent<Image>().color = availToBuyBoarder;
				}
				else
				{
					AngelUpgradeObject[tempInt].transform.Find("BuyBtn").GetComponent<Image>().sprite = buyNotReady;
					AngelUpgradeObjectPort[tempInt].transform.Find("BuyBtn").GetComponent<Image>().sprite = buyNotReady;
					AngelUpgradeObject[tempInt].transform.Find("BuyBtn").transform.Find("Border").GetComponent<Image>().color = notAvailToBuyBoarder;
					AngelUpgradeObjectPort[tempInt].transform.Find("BuyBtn").transform.Find("Border").GetComponent<Image>().color = notAvailToBuyBoarder;
				}
			}

			//Check can buy upgrade
			if (tempNumToQuickBuy >= 1)
			{
				// The payload is {1 when at least one upgrade fits, else 0; combined cost of the
				// quick-buy list}.
				double[] arrData = new double[] { 1, tempTotalBuyAvail };
				MessageDispatcher.SendMessage(this, "OnChangeStatusBuy_Angle", arrData, 0);
			}
			else
			{
				double[] arrData = new double[] { 0, tempTotalBuyAvail };
				MessageDispatcher.SendMessage(this, "OnChangeStatusBuy_Angle", arrData, 0);
			}


			if (!IsGetNotBuy)
			{
				MessageDispatcher.SendMessage(this, "OnTriggerMenuNotifyOff", 12, 0);
			}
			// Yielding a plain value waits one frame before the loop condition is checked again.
			yield return OnStarChecking;

		}
	}
	public void OnAcceptSpendProgrammer()
	{
		// Applies the purchase to the index chosen earlier, without checking the balance again.
		int numbtn = NumToUpgrade;
		Debug.Log("Purchase");
		AngelUpgradeObject[numbtn].SetActive(false);
		AngelUpgradeObjectPort[numbtn].SetActive(false);
		StatusList[numbtn] = true;
		ES2.Save(StatusList, "AngelUpgradeList_" + MoneyManagerObj.worldName);
		numUpgrade++;
		numStartCount++;
		if (!OnQuickUpgrade)
		{
			MessageDispatcher.SendMessage(this, "OnRestUpgradesAngel", 0, 0);
		}
		ES2.Save(numUpgrade, "TotalAngelUnlock_" + MoneyManagerObj.worldName);
		// Sends the cost as the amount to deduct; the balance itself is changed by whoever handles
		// this message.
		MessageDispatcher.SendMessage(this, "OnDicrementAngel", upgradeCost[numbtn], 0);
		//Check Buy
		if (!OnQuickUpgrade)
		{

			OnStarChecking = false;
			StopCoroutine(CheckBuyRoutine);
			// PopAlert for success
			MessageDispatcher.SendMessage(this, "PopButton", 1, 0);
			MessageDispatcher.SendMessage(this, "OnRestUpgradesAngel", 0, 0);
		}
		else
		{
			// Quick mode ends only after the last upgrade of QuickBuyList is bought, which resets
			// the button and refreshes the list once.
			if (QuickBuyList[QuickBuyList.Count - 1] == numbtn)
			{
				double[] arrData = new double[] { 0, 0 };
				MessageDispatcher.SendMessage(this, "OnChangeStatusBuy_Angle", arrData, 0);
				QuickBuyList = new List<int>();
				MessageDispatcher.SendMessage(this, "OnRestUpgradesAngel", 0, 0);
				OnQuickUpgrade = false;
			}
		}
		//Check Per
		if (nameString[numbtn] == "All")
		{
			for (int j = 0; j < mainGen.genNames_Code.Length; j++)
			{
				GenMultipliers[j] = GenMultipliers[j] + (float)numProfit[numbtn];
				MessageDispatcher.SendMessage(this, "OnAngelMultiplier" + mainGen.genNames_Code[j], numProfit[numbtn], 0);

			}
		}
		else if (nameString[numbtn] == "Investor")
		{
			MessageDispatcher.SendMessage(this, "OnUpgradePerBonus", numProfit[numbtn], 0);
		}
		else
		{

			bool haveCheck = false;
			for (int j = 0; j < mainGen.genNames_Code.Length; j++)
			{
				// A name such as a generator code plus "_Level" is sent on as its own message and
				// does not change GenMultipliers.
				if (nameString[numbtn] == mainGen.genNames_Code[j] + "_Level")
				{
					haveCheck = true;
					break;
				}
			}
			if (haveCheck)
			{
				MessageDispatcher.SendMessage(this, "OnLevelUpgrade_" + nameString[numbtn], numProfit[numbtn],0);
			}
			else
			{
				for (int j = 0; j < mainGen.genNames_Code.Length; j++)
				{
					if (mainGen.genNames_Code[j] == nameString[numbtn])
					{
						GenMultipliers[j] = GenMultipliers[j] + (float)numProfit[numbtn];
						break;
					}
				}
				MessageDispatcher.SendMessage(this, "OnAngelMultiplier" + nameString[numbtn], numProfit[numbtn], 0);

			}

	
		}
		// Closes the confirmation popups after every purchase, including each one bought in quick
		// mode.
		OnCancelSpendProgrammer();
	}
	public void OnCancelSpendProgrammer()
	{
		// remove all
		for (int i = 0; i < angelSpenTpopUp.Length; i++)
		{
			angelSpenTpopUp[i].SetActive(false);
		}
	}
	void OnShowPopupProgrammerSpend()
	{
		for (int i = 0; i < angelSpenTpopUp.Length; i++)
		{
			angelSpenTpopUp[i].SetActive(true);
			// Every popup shows the cost of the upgrade in NumToUpgrade, so that index must be set
			// before this is called.
			string text_Des = " Are you sure you want to spend <#fff200>" + MoneyManagerObj.GetStringForValueNumbers(upgradeCost[NumToUpgrade]) + "</color> Grand Masters for this upgrade?";
			angelSpenTpopUp[i].transform.Find("InvestorsYesNoBg/Text03").gameObject.GetComponent<TextMeshProUGUI>().text = text_Des;

		}

	}

	public void OnUpProfit(int numbtn)
	{
		double total;
		if (ES2.Exists("TotalAngel_" + MoneyManagerObj.worldName))
		{
			total = ES2.Load<double>("TotalAngel_" + MoneyManagerObj.worldName);
		}
		else
		{
			total = 0;
		}
		// The balance must cover the cost exactly or more. With 50 available and a cost of 50, the
		// result is 0 and the popup opens.
		if (total - upgradeCost[numbtn] >= 0)
		{
			//Pop
			MessageDispatcher.SendMessage(this, "PopButton", 1, 0);
			NumToUpgrade = numbtn;
			OnShowPopupProgrammerSpend();
		}
		else
		{
			//Pop
			MessageDispatcher.SendMessage(this, "PopButton", 2, 0);

		}


	}
	public void OnBuyNumberToUpgrade()
	{
		//Pop
		MessageDispatcher.SendMessage(this, "PopButton", 1, 0);
		// Presses that arrive while a quick buy is running are ignored.
		if (!OnQuickUpgrade)
		{

			MessageDispatcher.SendMessage(this, "OnChangeStatusBuying_Angle", 0, 0);
			MessageDispatcher.SendMessage(this, "OnTapGA_Report", "OnBuyAll_Godfather", 0);
			OnQuickUpgrade = true;
			// Stops the poller before buying; the refresh after the last purchase starts it again.
			OnStarChecking = false;
			StopCoroutine(CheckBuyRoutine);
			// Buys in the order OnCheckBuy added the indices, and OnAcceptSpendProgrammer leaves
			// quick mode when it reaches the last one.
			for (int i = 0; i < QuickBuyList.Count; i++)
			{
				Debug.Log(i);
				NumToUpgrade = QuickBuyList[i];
				OnAcceptSpendProgrammer();
			}
		}
	}
}
