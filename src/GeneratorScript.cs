using System;
using UnityEngine;
using TMPro;
using com.ootii.Messages;

/// <summary>
/// One business: child i of "Generators/LandScape" runs business genNames_Code[i]. The scene sets what
/// one level earns in a cycle (Amount), the first level's price (AmountUpgrade), the price's growth per
/// level (percentIncrease, a fraction), the cycle's seconds (tempTime) and the level it starts at
/// (levelItem). Its state is kept in the ES2 file "btnName_" + code, under the tags the other scripts read.
/// </summary>
public class GeneratorScript : MonoBehaviour {
	public double Amount;
	public double AmountUpgrade;
	public double percentIncrease;
	public float tempTime;
	public int levelItem;
	public bool hasManagerGen;
	public bool isActiveGen;
	public double earningsPerCycle;
	public TextMeshProUGUI nameText;
	public TextMeshProUGUI levelText;
	public TextMeshProUGUI priceText;
	public TextMeshProUGUI progressText;
	public GameObject buyBtn;
	public GameObject buyBtnPort;

	private MoneyManager MoneyManagerObj;
	private string code;
	private string genKey;
	private int numGen;
	private int startLevel;
	private float startTime;
	private double UnlockedprofitMultiplier;
	private double UpgradeprofitMultiplier;
	private double angelMultiplier = 1;
	private double adMultiplier;
	private double permanentMultiplier;
	private double buyMultiplier = 1;
	private int numToBuy;
	private double profit_x3;
	private double checkedMoney;
	private float timeLeft;
	private bool onRun;

	void Awake () {
		// The scene's level and cycle time are the business's start, kept for the investor reset.
		startLevel = levelItem;
		startTime = tempTime;
	}

	void OnEnable () {
		MoneyManagerObj = GameObject.Find ("Managers/MoneyManager").GetComponent<MoneyManager> ();
		MainGeneratorScript mainGen = GameObject.Find ("Generators").GetComponent<MainGeneratorScript> ();
		numGen = transform.GetSiblingIndex ();
		code = mainGen.genNames_Code [numGen];
		genKey = "btnName_" + code + "?tag=";
		nameText.text = mainGen.genNamesString [numGen];

		if (ES2.Exists (genKey + "Status")) {
			levelItem = ES2.Load<int> (genKey + "Level");
			hasManagerGen = ES2.Load<bool> (genKey + "HasManager");
			UnlockedprofitMultiplier = ES2.Load<double> (genKey + "UnlockedprofitMultiplier");
			UpgradeprofitMultiplier = ES2.Load<double> (genKey + "UpgradeprofitMultiplier");
			angelMultiplier = ES2.Load<double> (genKey + "angelMultiplier");
			permanentMultiplier = ES2.Load<double> (genKey + "permanentMultiplier");
			tempTime = ES2.Load<float> (genKey + "progressTime");
			timeLeft = ES2.Load<float> (genKey + "time_GenLeft");
		}
		isActiveGen = levelItem > 0;
		// UnlockSript and AdvisorScript read the milestones reached from here.
		if (!ES2.Exists (genKey + "Unlocked")) {
			ES2.Save (0, genKey + "Unlocked");
		}
		OnSaveGen ();

		// A managed business runs on; a tapped cycle goes on from where it was left.
		onRun = hasManagerGen || timeLeft > 0;
		if (hasManagerGen) {
			timeLeft = TimerSingleton.instance.getTimeManager (code);
		} else if (onRun) {
			timeLeft = TimerSingleton.instance.getTimeLeft (code);
		}

		MessageDispatcher.AddListener ("On" + code, OnGenMessage, true);
		MessageDispatcher.AddListener ("OnUpdateMultiplier", OnUpdateMultiplier, true);
		MessageDispatcher.AddListener ("OnAdvisorUnlock" + code, OnAdvisorBuy, true);
		MessageDispatcher.AddListener ("OnAdvisorUpgrade" + code, OnAdvisorBuy, true);
		MessageDispatcher.AddListener ("OnLevelUpgrade_" + code + "_Level", OnLevelUpgrade, true);
		MessageDispatcher.AddListener ("OnUpgradeMultiplier" + code, OnUpgradeMultiplier, true);
		MessageDispatcher.AddListener ("OnAngelMultiplier" + code, OnAngelMultiplier, true);
		MessageDispatcher.AddListener ("On_UnlockedMultiplier_" + code, OnUnlockedMultiplier, true);
		MessageDispatcher.AddListener ("On_UpdateSpeed" + code, OnUpdateSpeed, true);
		MessageDispatcher.AddListener ("OnSetAdMultiplier", OnSetAdMultiplier, true);
		MessageDispatcher.AddListener ("OnPermanentMultiplier", OnPermanentMultiplier, true);
		MessageDispatcher.AddListener ("OnRefreshGeneratorMoney", OnRefreshGeneratorMoney, true);

		OnUpdateEarnings ();
		OnUpdatePrice ();
	}

	void OnDisable () {
		OnSaveCycle ();
		MessageDispatcher.RemoveListener ("On" + code, OnGenMessage, true);
		MessageDispatcher.RemoveListener ("OnUpdateMultiplier", OnUpdateMultiplier, true);
		MessageDispatcher.RemoveListener ("OnAdvisorUnlock" + code, OnAdvisorBuy, true);
		MessageDispatcher.RemoveListener ("OnAdvisorUpgrade" + code, OnAdvisorBuy, true);
		MessageDispatcher.RemoveListener ("OnLevelUpgrade_" + code + "_Level", OnLevelUpgrade, true);
		MessageDispatcher.RemoveListener ("OnUpgradeMultiplier" + code, OnUpgradeMultiplier, true);
		MessageDispatcher.RemoveListener ("OnAngelMultiplier" + code, OnAngelMultiplier, true);
		MessageDispatcher.RemoveListener ("On_UnlockedMultiplier_" + code, OnUnlockedMultiplier, true);
		MessageDispatcher.RemoveListener ("On_UpdateSpeed" + code, OnUpdateSpeed, true);
		MessageDispatcher.RemoveListener ("OnSetAdMultiplier", OnSetAdMultiplier, true);
		MessageDispatcher.RemoveListener ("OnPermanentMultiplier", OnPermanentMultiplier, true);
		MessageDispatcher.RemoveListener ("OnRefreshGeneratorMoney", OnRefreshGeneratorMoney, true);
	}

	void OnApplicationPause (bool pauseStatus) {
		if (pauseStatus) {
			OnSaveCycle ();
		}
	}

	void OnApplicationQuit () {
		OnSaveCycle ();
	}

	void Update () {
		// MAX buys what the cash covers, so its price follows the cash.
		if (buyMultiplier == 0 && MoneyManagerObj.totalMoney != checkedMoney) {
			OnUpdatePrice ();
		}
		if (!onRun) {
			return;
		}
		timeLeft -= Time.deltaTime;
		while (onRun && timeLeft <= 0) {
			MessageDispatcher.SendMessage (this, "OnIncrementMoney", earningsPerCycle, 0);
			// With a manager each cycle starts the next; without, the next waits for a tap.
			onRun = hasManagerGen;
			timeLeft = onRun ? timeLeft + tempTime : 0;
		}
		progressText.text = TimeSpan.FromSeconds (Math.Ceiling (timeLeft)).ToString ();
	}

	/// <summary>
	/// The player taps the business: an open business without a running cycle starts one.
	/// </summary>
	public void OnTapGen () {
		if (isActiveGen && !onRun) {
			onRun = true;
			timeLeft = tempTime;
		}
	}

	/// <summary>
	/// The buy button of a business not yet open (GameManager.OnUpgradeProfit buys only open ones): buys
	/// the quantity shown when the cash covers its price, and so opens it.
	/// </summary>
	public void OnUnlockGen () {
		if (!isActiveGen && MoneyManagerObj.totalMoney >= profit_x3) {
			MessageDispatcher.SendMessage (this, "OnDicrementMoney", profit_x3, 0);
			OnAddLevels (numToBuy);
		}
	}

	// "OnBuy" comes after GameManager charged profit_x3; "HireManager" is sent without a money check.
	void OnGenMessage (IMessage rMessage) {
		if ((string)rMessage.Data == "OnBuy") {
			OnAddLevels (numToBuy);
		} else if ((string)rMessage.Data == "HireManager") {
			double price = GameObject.Find ("Managers/HireManager").GetComponent<ManagerBtnScript> ().AmountManager [numGen];
			if (MoneyManagerObj.totalMoney >= price) {
				MessageDispatcher.SendMessage (this, "OnDicrementMoney", price, 0);
				hasManagerGen = true;
				OnTapGen ();
				OnSaveGen ();
			}
		}
	}

	// The advisor checked the cash; the data is the number of levels.
	void OnAdvisorBuy (IMessage rMessage) {
		int levels = (int)(double)rMessage.Data;
		double price = 0;
		for (int i = 0; i < levels; i++) {
			price += LevelPrice (i);
		}
		MessageDispatcher.SendMessage (this, "OnDicrementMoney", price, 0);
		OnAddLevels (levels);
	}

	void OnLevelUpgrade (IMessage rMessage) {
		OnAddLevels ((int)(double)rMessage.Data);
	}

	void OnUpgradeMultiplier (IMessage rMessage) {
		UpgradeprofitMultiplier += (int)rMessage.Data;
		OnChangeEarnings ();
	}

	void OnAngelMultiplier (IMessage rMessage) {
		angelMultiplier *= (double)rMessage.Data;
		OnChangeEarnings ();
	}

	void OnUnlockedMultiplier (IMessage rMessage) {
		UnlockedprofitMultiplier += (double)rMessage.Data;
		OnChangeEarnings ();
	}

	void OnUpdateSpeed (IMessage rMessage) {
		tempTime /= 2;
		OnSaveGen ();
	}

	void OnSetAdMultiplier (IMessage rMessage) {
		adMultiplier = (double)rMessage.Data;
		OnUpdateEarnings ();
	}

	void OnPermanentMultiplier (IMessage rMessage) {
		permanentMultiplier += (double)rMessage.Data;
		OnChangeEarnings ();
	}

	void OnRefreshGeneratorMoney (IMessage rMessage) {
		OnUpdateEarnings ();
	}

	void OnUpdateMultiplier (IMessage rMessage) {
		buyMultiplier = (double)rMessage.Data;
		OnUpdatePrice ();
	}

	/// <summary>
	/// The investor reset: the business is back at its start, and its investor multiplier is 1 plus the
	/// new investor bonus.
	/// </summary>
	public void OnResetGen (double angelBonus) {
		levelItem = startLevel;
		isActiveGen = levelItem > 0;
		hasManagerGen = false;
		onRun = false;
		timeLeft = 0;
		tempTime = startTime;
		UnlockedprofitMultiplier = 0;
		UpgradeprofitMultiplier = 0;
		angelMultiplier = 1 + angelBonus;
		ES2.Save (0, genKey + "Unlocked");
		OnChangeEarnings ();
		OnUpdatePrice ();
	}

	void OnAddLevels (int levels) {
		levelItem += levels;
		isActiveGen = levelItem > 0;
		OnChangeEarnings ();
		OnUpdatePrice ();
		MessageDispatcher.SendMessage (this, "On" + code + "CheckLevel", levelItem, 0);
	}

	void OnChangeEarnings () {
		OnSaveGen ();
		OnUpdateEarnings ();
	}

	void OnUpdateEarnings () {
		double spinMultiplier = 0;
		if (ES2.Exists ("SpinMultiplier" + Application.loadedLevelName)) {
			spinMultiplier = ES2.Load<double> ("SpinMultiplier" + Application.loadedLevelName);
		}
		// As TimeManager counts it offline: the multipliers add up, and none at all counts as 1.
		double multiplier = UnlockedprofitMultiplier + UpgradeprofitMultiplier + adMultiplier + permanentMultiplier + spinMultiplier;
		if (multiplier == 0) {
			multiplier = 1;
		}
		earningsPerCycle = Amount * levelItem * multiplier * angelMultiplier;
	}

	// The price of the quantity to buy: 1, 10 or 100 levels, or for MAX (0) as many as the cash covers
	// and at least one.
	void OnUpdatePrice () {
		checkedMoney = MoneyManagerObj.totalMoney;
		profit_x3 = 0;
		numToBuy = 0;
		while (numToBuy < buyMultiplier || (buyMultiplier == 0 && (numToBuy == 0 || profit_x3 + LevelPrice (numToBuy) <= checkedMoney))) {
			profit_x3 += LevelPrice (numToBuy);
			numToBuy++;
		}
		ES2.Save (profit_x3, genKey + "profit_x3");
		levelText.text = levelItem.ToString ();
		priceText.text = "x" + numToBuy + " $" + MoneyManagerObj.GetStringForValue (profit_x3);
	}

	// The price of the level n levels above the current one, as AdvisorScript computes it.
	double LevelPrice (int n) {
		return AmountUpgrade * Math.Pow (1 + percentIncrease, levelItem + n);
	}

	// Everything else is saved as it changes, so leaving saves only the running cycle, and not over
	// what other scripts saved for this business (UnlockSript.OnSimulateGen).
	void OnSaveCycle () {
		ES2.Save (timeLeft, genKey + "time_GenLeft");
	}

	void OnSaveGen () {
		ES2.Save (isActiveGen, genKey + "Status");
		ES2.Save (levelItem, genKey + "Level");
		ES2.Save (Amount, genKey + "Amount");
		ES2.Save (AmountUpgrade, genKey + "AmountUpgrade");
		ES2.Save (percentIncrease, genKey + "percentIncrease");
		ES2.Save (hasManagerGen, genKey + "HasManager");
		ES2.Save (UnlockedprofitMultiplier, genKey + "UnlockedprofitMultiplier");
		ES2.Save (UpgradeprofitMultiplier, genKey + "UpgradeprofitMultiplier");
		ES2.Save (angelMultiplier, genKey + "angelMultiplier");
		ES2.Save (permanentMultiplier, genKey + "permanentMultiplier");
		ES2.Save (tempTime, genKey + "progressTime");
		ES2.Save (timeLeft, genKey + "time_GenLeft");
	}
}
