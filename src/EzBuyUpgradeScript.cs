/*
 * Shows the quick-buy buttons once the "OnShowEzBuyUpgrades" message has been received for the
 * current world, and keeps them shown on later enables through a saved flag. Other messages update
 * every button's icon, and its label, colour and clickability.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using com.ootii.Messages;

public class EzBuyUpgradeScript : MonoBehaviour
{
	public MoneyManager mainMoney;
	public GameObject[] EzBuyBtn;
	public Color ColorAvail;
	public Color ColorNotAvail;
	public Color availToBuyBoarder;
	public Color notAvailToBuyBoarder;
	/// <summary>
	/// Only the existence of the flag key is checked, not its value; without the key every button
	/// stays hidden.
	/// </summary>
	void OnEnable()
	{
		MessageDispatcher.AddListener("OnShowEzBuyUpgrades", OnShowEzBuyUpgrades, true);
		MessageDispatcher.AddListener("OnChangeStatusEzBuy", OnChangeStatusEzBuy, true);
		MessageDispatcher.AddListener("OnChangeIconEzBuy", OnChangeIconEzBuy, true);

		if (ES2.Exists("OnShowEzBuyUpgrades_" + mainMoney.worldName))
		{
			OnActiveQuickBuy();
		}
		else
		{
			for (int i = 0; i < EzBuyBtn.Length; i++)
			{
				EzBuyBtn[i].SetActive(false);

			}
		}
	}
	void OnDisable()
	{
		MessageDispatcher.RemoveListener("OnShowEzBuyUpgrades", OnShowEzBuyUpgrades, true);
		MessageDispatcher.RemoveListener("OnChangeStatusEzBuy", OnChangeStatusEzBuy, true);
		MessageDispatcher.RemoveListener("OnChangeIconEzBuy", OnChangeIconEzBuy, true);
	}
	private void OnChangeIconEzBuy(IMessage rMessage)
	{
		// The message data must be a Sprite, and the same icon is applied to all buttons.
		Sprite tempIcon = (Sprite)rMessage.Data;
		for (int i = 0; i < EzBuyBtn.Length; i++)
		{
			EzBuyBtn[i].transform.Find("IconBg/Icon").GetComponent<Image>().sprite = tempIcon;

		}
	}
	private void OnShowEzBuyUpgrades(IMessage rMessage)
	{
		Debug.Log("On Active Quick Buy");
		// Saving any value creates the key that OnEnable checks for, so the buttons reappear after
		// the next enable.
		ES2.Save(1,"OnShowEzBuyUpgrades_" + mainMoney.worldName);
		OnActiveQuickBuy();
		
	}
	private void OnChangeStatusEzBuy (IMessage rMessage)
	{
		// Layout is {flag, profit}: flag 0 disables the button and 1 enables it; any other flag
		// leaves it unchanged.
		double[] arrData = (double[])rMessage.Data;
		if (arrData[0] == 0)
		{
			for (int i = 0; i < EzBuyBtn.Length; i++)
			{
				// The label shows the profit multiplier of the one-tap upgrade, written as "x" followed
				// by that number.
				EzBuyBtn[i].transform.Find("Name").transform.Find("xMultiplier").GetComponent<TextMeshProUGUI>().text = "x"+ arrData[1];

				EzBuyBtn[i].transform.Find("buyBTn").GetComponent<Image>().color = ColorNotAvail;
				EzBuyBtn[i].transform.Find("buyBTn/Image").GetComponent<Image>().color = notAvailToBuyBoarder;
				// Disabling the Button component keeps the button visible with the unavailable
				// colours while ignoring taps.
				EzBuyBtn[i].transform.Find("buyBTn").GetComponent<Button>().enabled = false;
			}

		}
		else if (arrData[0] == 1)
		{
			for (int i = 0; i < EzBuyBtn.Length; i++)
			{
				EzBuyBtn[i].transform.Find("Name").transform.Find("xMultiplier").GetComponent<TextMeshProUGUI>().text = "x" + arrData[1];
				EzBuyBtn[i].transform.Find("buyBTn").GetComponent<Image>().color = ColorAvail;
				EzBuyBtn[i].transform.Find("buyBTn/Image").GetComponent<Image>().color = availToBuyBoarder;
				EzBuyBtn[i].transform.Find("buyBTn").GetComponent<Button>().enabled = true;
			}
		}
	}
	private void OnActiveQuickBuy()
	{
		for (int i = 0; i < EzBuyBtn.Length; i++)
		{
			EzBuyBtn[i].SetActive(true);
		}
	}
}
