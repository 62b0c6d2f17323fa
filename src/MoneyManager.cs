using UnityEngine;
using com.ootii.Messages;
using TMPro;

/// <summary>
/// Holds the world's cash and the gold (one for all worlds). They change only through the money and
/// gold messages; cash earned also adds to the lifetime and season earnings the investors are
/// counted from. The cash, the gold and the lifetime earnings are saved as they change.
/// </summary>
public class MoneyManager : MoneyUnitHandler
{
	public string worldName;
	public double totalMoney;
	public double TotalGold;
	public double lifeTimeEarnings;
	public double seasonEarnings;
	public TextMeshProUGUI totalMoneyText;
	public TextMeshProUGUI totalMoneyTextPort;
	public TextMeshProUGUI totalGoldText;
	public TextMeshProUGUI totalGoldTextPort;

	void Awake()
	{
		if (ES2.Exists("TotalMoney_" + worldName))
			totalMoney = ES2.Load<double>("TotalMoney_" + worldName);
		if (ES2.Exists("TotalLifeTimeEarning" + worldName))
			lifeTimeEarnings = ES2.Load<double>("TotalLifeTimeEarning" + worldName);
		if (ES2.Exists("TotalGold"))
			TotalGold = ES2.Load<double>("TotalGold");
		// Saved at once: the shop and the tutorial load it without checking that it exists.
		ES2.Save(TotalGold, "TotalGold");
	}

	void OnEnable()
	{
		MessageDispatcher.AddListener("OnIncrementMoney", OnIncrementMoney, true);
		MessageDispatcher.AddListener("OnDicrementMoney", OnDicrementMoney, true);
		MessageDispatcher.AddListener("OnIncrementGold", OnIncrementGold, true);
		MessageDispatcher.AddListener("OnDicrementGold", OnDicrementGold, true);
		MessageDispatcher.AddListener("OnResetTotalMoney", OnResetTotalMoney, true);
		OnUpdateText();
	}

	void OnDisable()
	{
		MessageDispatcher.RemoveListener("OnIncrementMoney", OnIncrementMoney, true);
		MessageDispatcher.RemoveListener("OnDicrementMoney", OnDicrementMoney, true);
		MessageDispatcher.RemoveListener("OnIncrementGold", OnIncrementGold, true);
		MessageDispatcher.RemoveListener("OnDicrementGold", OnDicrementGold, true);
		MessageDispatcher.RemoveListener("OnResetTotalMoney", OnResetTotalMoney, true);
	}

	void OnIncrementMoney(IMessage rMessage)
	{
		double amount = (double)rMessage.Data;
		totalMoney += amount;
		lifeTimeEarnings += amount;
		seasonEarnings += amount;
		ES2.Save(lifeTimeEarnings, "TotalLifeTimeEarning" + worldName);
		OnSaveMoney();
		MessageDispatcher.SendMessage(this, "OnCheckInvestors", lifeTimeEarnings, 0);
	}

	// The senders check the balance before they spend.
	void OnDicrementMoney(IMessage rMessage)
	{
		totalMoney -= (double)rMessage.Data;
		OnSaveMoney();
	}

	void OnIncrementGold(IMessage rMessage)
	{
		TotalGold += (double)rMessage.Data;
		OnSaveGold();
	}

	void OnDicrementGold(IMessage rMessage)
	{
		TotalGold -= (double)rMessage.Data;
		OnSaveGold();
	}

	// The investor reset: cash and the season start over, the lifetime earnings stay. The data (an
	// int or a double) is not read.
	void OnResetTotalMoney(IMessage rMessage)
	{
		totalMoney = 0;
		seasonEarnings = 0;
		OnSaveMoney();
	}

	void OnSaveMoney()
	{
		ES2.Save(totalMoney, "TotalMoney_" + worldName);
		OnUpdateText();
	}

	void OnSaveGold()
	{
		ES2.Save(TotalGold, "TotalGold");
		OnUpdateText();
	}

	void OnUpdateText()
	{
		totalMoneyText.text = "$" + GetStringForValue(totalMoney);
		totalMoneyTextPort.text = "$" + GetStringForValue(totalMoney);
		totalGoldText.text = TotalGold.ToString();
		totalGoldTextPort.text = TotalGold.ToString();
	}
}
