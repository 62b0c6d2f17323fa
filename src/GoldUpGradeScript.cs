using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using com.ootii.Messages;

/// <summary>
/// Gold-priced upgrade tab (upgrade tab 2, menu badge 13). nameString[i] says what upgrade i does:
/// "multiplier" (numProfit[i] is the profit multiplier) and "TimeWarp" (numProfit[i] is the shop's
/// time-warp index) are handed to ShopManager, which confirms and takes the gold; any other name is
/// the message that unlocks a button ("OnShowEzBuyUpgrades", "OnShowQuickBuyUpgrades"), paid here.
/// </summary>
public class GoldUpGradeScript : MonoBehaviour
{
	public MoneyManager MoneyManagerObj;
	public string[] nameString;
	public string[] nameUpgradeString;
	public string[] nameUpgradeStringDiscript;
	public double[] upgradeCost;
	public double[] numProfit;
	public GameObject[] GoldUpgradeObject;
	public GameObject[] GoldUpgradeObjectPort;
	public Sprite buyReady;
	public Sprite buyNotReady;
	private bool OnStarChecking;

	void Awake()
	{
		for (int i = 0; i < GoldUpgradeObject.Length; i++)
		{
			// Copied per iteration so each click listener captures its own index.
			int tempInt = i;
			GoldUpgradeObject[i].transform.Find("BuyBtn").GetComponent<Button>().onClick.AddListener(() => OnUpProfit(tempInt));
			GoldUpgradeObjectPort[i].transform.Find("BuyBtn").GetComponent<Button>().onClick.AddListener(() => OnUpProfit(tempInt));
			GoldUpgradeObject[i].transform.Find("Black/Text01").GetComponent<TextMeshProUGUI>().text = nameUpgradeString[i];
			GoldUpgradeObject[i].transform.Find("Black/Text02").GetComponent<TextMeshProUGUI>().text = nameUpgradeStringDiscript[i] + " <#503434FF>" + upgradeCost[i] + "</color> Gold";
			GoldUpgradeObjectPort[i].transform.Find("Black/Text01").GetComponent<TextMeshProUGUI>().text = nameUpgradeString[i];
			GoldUpgradeObjectPort[i].transform.Find("Black/Text02").GetComponent<TextMeshProUGUI>().text = nameUpgradeStringDiscript[i] + " <#503434FF>" + upgradeCost[i] + "</color> Gold";
			GoldUpgradeObject[i].transform.Find("BuyBtn").GetComponent<Image>().sprite = buyNotReady;
			GoldUpgradeObjectPort[i].transform.Find("BuyBtn").GetComponent<Image>().sprite = buyNotReady;
		}
	}

	void OnEnable()
	{
		MessageDispatcher.AddListener("OnUpgradeAdviser", OnUpgradeAdviser, true);
		OnStarChecking = true;
		StartCoroutine(OnCheckBuy());
	}

	void OnDisable()
	{
		OnStarChecking = false;
		MessageDispatcher.RemoveListener("OnUpgradeAdviser", OnUpgradeAdviser, true);
	}

	/// <summary>
	/// Every half second: hides the unlocks already bought (the key the unlocked script saves),
	/// marks the affordable rows and lights badge 13 when a row becomes affordable, off when none is.
	/// </summary>
	IEnumerator OnCheckBuy()
	{
		while (OnStarChecking)
		{
			yield return new WaitForSeconds(0.5f);
			bool IsGetNotBuy = false;
			for (int i = 0; i < GoldUpgradeObject.Length; i++)
			{
				bool isShown = !ES2.Exists(nameString[i] + "_" + MoneyManagerObj.worldName);
				GoldUpgradeObject[i].SetActive(isShown);
				GoldUpgradeObjectPort[i].SetActive(isShown);
				Sprite sprite = buyNotReady;
				if (isShown && MoneyManagerObj.TotalGold - upgradeCost[i] >= 0)
				{
					IsGetNotBuy = true;
					sprite = buyReady;
					if (GoldUpgradeObject[i].transform.Find("BuyBtn").GetComponent<Image>().sprite == buyNotReady)
					{
						MessageDispatcher.SendMessage(this, "OnTriggerMenuNotifyOn", 13, 0);
					}
				}
				GoldUpgradeObject[i].transform.Find("BuyBtn").GetComponent<Image>().sprite = sprite;
				GoldUpgradeObjectPort[i].transform.Find("BuyBtn").GetComponent<Image>().sprite = sprite;
			}
			if (!IsGetNotBuy)
			{
				MessageDispatcher.SendMessage(this, "OnTriggerMenuNotifyOff", 13, 0);
			}
		}
	}

	public void OnUpProfit(int numbtn)
	{
		if (nameString[numbtn] == "multiplier")
		{
			MessageDispatcher.SendMessage(this, "OnAddPermanentMultiplierShop", new double[] { numProfit[numbtn], upgradeCost[numbtn] }, 0);
		}
		else if (nameString[numbtn] == "TimeWarp")
		{
			MessageDispatcher.SendMessage(this, "OnTimeWarpGoldUpgrade", numProfit[numbtn], 0);
		}
		else if (MoneyManagerObj.TotalGold - upgradeCost[numbtn] >= 0)
		{
			MessageDispatcher.SendMessage(this, "PopButton", 1, 0);
			MessageDispatcher.SendMessage(this, nameString[numbtn], 0, 0);
			MessageDispatcher.SendMessage(this, "OnDicrementGold", upgradeCost[numbtn], 0);
		}
		else
		{
			MessageDispatcher.SendMessage(this, "PopButton", 2, 0);
		}
	}

	void OnUpgradeAdviser(IMessage rMessage)
	{
		OnUpProfit((int)rMessage.Data);
	}
}
