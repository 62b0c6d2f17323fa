/*
 * Tracks investors for each world, saving each total under an ES2 key that ends with the world
 * name, and works out how many new investors lifetime earnings have earned. Start loads or seeds
 * the saved totals, registers message listeners and starts a coroutine that keeps the owned total
 * on screen. OnCheckInvestors recomputes the claimable count in numAngelInvestor. The claim
 * buttons open popups, and OnClaimInvestorsConfirmation performs the claim, either resetting
 * progress through dispatched messages or spending gold when OnClaimWithNoReset has set
 * noresetClaim. TotalAngel holds investors owned, totalclaimAngle those ever claimed, and
 * TotalAngelSacrifice those given up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.ootii.Messages;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class InvestorManager : MonoBehaviour
{
	private void Start()
	{
		// The world name is copied first because the save keys below are built from it.
		this.nameWorld = this.MoneyManagerObj.worldName;
		this.popNoInvestor.SetActive(false);
		this.popNoInvestorPort.SetActive(false);
		for (int i = 0; i < this.ClaimWithChipsPopup.Length; i++)
		{
			this.ClaimWithChipsPopup[i].SetActive(false);
		}
		for (int j = 0; j < this.ClaimWithChipsPopup.Length; j++)
		{
			this.ClaimWithChipsPopup[j].SetActive(false);
		}
		for (int k = 0; k < this.OnShowNotEnoughGold.Length; k++)
		{
			this.OnShowNotEnoughGold[k].SetActive(false);
		}
		MessageDispatcher.AddListener("OnCheckInvestors", new MessageHandler(this.OnCheckInvestors), true);
		MessageDispatcher.AddListener("OnDicrementAngel", new MessageHandler(this.OnDicrementAngel), true);
		MessageDispatcher.AddListener("OnIncrementAngel", new MessageHandler(this.OnIncrementAngel), true);
		MessageDispatcher.AddListener("OnUpgradePerBonus", new MessageHandler(this.OnUpgradePerBonus), true);
		MessageDispatcher.AddListener("OnClaimWithNoReset", new MessageHandler(this.OnClaimWithNoReset), true);
		this.seasonEarnings = this.MoneyManagerObj.seasonEarnings;
		if (ES2.Exists("TotalAngelClaim_" + this.nameWorld))
		{
			this.totalclaimAngle = ES2.Load<double>("TotalAngelClaim_" + this.nameWorld);
		}
		else
		{
			this.totalclaimAngle = 0.0;
		}
		if (ES2.Exists("TotalAngel_" + this.MoneyManagerObj.worldName))
		{
			this.TotalAngel = ES2.Load<double>("TotalAngel_" + this.MoneyManagerObj.worldName);
		}
		else
		{
			this.TotalAngel = 0.0;
			ES2.Save<double>(this.TotalAngel, "TotalAngel_" + this.MoneyManagerObj.worldName);
		}
		if (ES2.Exists("TotalAngelSacrifice_" + this.MoneyManagerObj.worldName))
		{
			this.TotalAngelSacrifice = ES2.Load<double>("TotalAngelSacrifice_" + this.MoneyManagerObj.worldName);
		}
		else
		{
			this.TotalAngelSacrifice = 0.0;
			ES2.Save<double>(this.TotalAngelSacrifice, "TotalAngelSacrifice_" + this.MoneyManagerObj.worldName);
		}
		if (ES2.Exists("TotalReset" + this.nameWorld))
		{
			this.TotalReset = ES2.Load<int>("TotalReset" + this.nameWorld);
		}
		else
		{
			this.TotalReset = 0;
			ES2.Save<int>(this.TotalReset, "TotalReset" + this.nameWorld);
		}
		if (ES2.Exists("BonusPerAngel" + this.nameWorld))
		{
			this.numAngelInvestorEffectiveness = ES2.Load<double>("BonusPerAngel" + this.nameWorld);
		}
		else
		{
			// A world without a saved bonus starts at 2 percent per investor.
			this.numAngelInvestorEffectiveness = 2.0;
			ES2.Save<double>(this.numAngelInvestorEffectiveness, "BonusPerAngel" + this.nameWorld);
		}
		this.lifeTimeEarnings = this.MoneyManagerObj.lifeTimeEarnings;
		// Claimable investors are 150 times the square root of lifetime earnings in units of
		// 10^15, minus those already claimed. For example, 4e15 earned gives 150 * 2 = 300, and
		// with 100 claimed the floor leaves 200; a result at or below zero shows 0.
		double unclaimed = 150.0 * Math.Sqrt(this.lifeTimeEarnings / Math.Pow(10.0, 15.0)) - this.totalclaimAngle;
		if (unclaimed <= 0.0)
		{
			this.numAngelInvestor = 0.0;
		}
		else
		{
			this.numAngelInvestor = Math.Floor(unclaimed);
		}
		this.TotalAngelToClaimText.text = this.MoneyManagerObj.GetStringForValueTemp(this.numAngelInvestor);
		this.TotalAngelToClaimTextPort.text = this.MoneyManagerObj.GetStringForValueTemp(this.numAngelInvestor);
		// Started once here; it loops without end and redraws only when TotalAngel changes.
		base.StartCoroutine(this.OnTotalAngelUpdater());
		this.TotalAngelbonusPercent.text = this.numAngelInvestorEffectiveness.ToString() + "%";
		this.TotalAngelbonusPercentPort.text = this.numAngelInvestorEffectiveness.ToString() + "%";
	}

	/// <summary>
	/// Removes the five listeners added in Start, so a disabled manager stops reacting to these
	/// messages.
	/// </summary>
	private void OnDisable()
	{
		MessageDispatcher.RemoveListener("OnCheckInvestors", new MessageHandler(this.OnCheckInvestors), true);
		MessageDispatcher.RemoveListener("OnDicrementAngel", new MessageHandler(this.OnDicrementAngel), true);
		MessageDispatcher.RemoveListener("OnIncrementAngel", new MessageHandler(this.OnIncrementAngel), true);
		MessageDispatcher.RemoveListener("OnUpgradePerBonus", new MessageHandler(this.OnUpgradePerBonus), true);
		MessageDispatcher.RemoveListener("OnClaimWithNoReset", new MessageHandler(this.OnClaimWithNoReset), true);
	}

	public void OnCloseClaimPopup()
	{
		MessageDispatcher.SendMessage(this, "PopButton", 1, 0f);
		for (int i = 0; i < this.ClaimChipsPopup.Length; i++)
		{
			this.ClaimChipsPopup[i].SetActive(false);
		}
	}

	/// <summary>
	/// Clearing noresetClaim here means that closing this popup turns the next claim back into a
	/// reset claim.
	/// </summary>
	public void OnCloseClaimWithChipsPopup()
	{
		MessageDispatcher.SendMessage(this, "PopButton", 1, 0f);
		this.noresetClaim = false;
		for (int i = 0; i < this.ClaimWithChipsPopup.Length; i++)
		{
			this.ClaimWithChipsPopup[i].SetActive(false);
		}
	}

	public void OnOpenClaimWithChipsPopup()
	{
		MessageDispatcher.SendMessage(this, "PopButton", 1, 0f);
		for (int i = 0; i < this.ClaimWithChipsPopup.Length; i++)
		{
			this.ClaimWithChipsPopup[i].SetActive(true);
		}
	}

	public void OnOpenClaimPopup()
	{
		MessageDispatcher.SendMessage(this, "PopButton", 1, 0f);
		string text = "You have " + this.MoneyManagerObj.GetStringForValueTemp(this.numAngelInvestor) + " Grand Masters waiting to join and boost your profits!To hire them you will need to reset your progress or use your Gold. Choose wisely!";
		for (int i = 0; i < this.ClaimChipsPopup.Length; i++)
		{
			this.ClaimChipsPopup[i].SetActive(true);
			this.ClaimChipsPopup[i].transform.Find("Info/InfoWhite/Gray/EnjoyText").GetComponent<TextMeshProUGUI>().text = text;
		}
	}

	/// <summary>
	/// Adds the message's boxed double to the percentage per investor, so 2 plus 0.5 shows "2.5%",
	/// and saves it for this world.
	/// </summary>
	private void OnUpgradePerBonus(IMessage rMessage)
	{
		this.numAngelInvestorEffectiveness += (double)rMessage.Data;
		ES2.Save<double>(this.numAngelInvestorEffectiveness, "BonusPerAngel" + this.nameWorld);
		this.TotalAngelbonusPercent.text = this.numAngelInvestorEffectiveness.ToString() + "%";
		this.TotalAngelbonusPercentPort.text = this.numAngelInvestorEffectiveness.ToString() + "%";
	}

	/// <summary>
	/// Adds the amount to both the claimed total and the owned total. The claimed total is rebuilt
	/// from its saved key rather than the field, and with no key it starts at the amount.
	/// </summary>
	private void OnIncrementAngel(IMessage rMessage)
	{
		double amount = (double)rMessage.Data;
		if (ES2.Exists("TotalAngelClaim_" + this.nameWorld))
		{
			this.totalclaimAngle = ES2.Load<double>("TotalAngelClaim_" + this.nameWorld) + amount;
		}
		else
		{
			this.totalclaimAngle = amount;
		}
		ES2.Save<double>(this.totalclaimAngle, "TotalAngelClaim_" + this.nameWorld);
		this.TotalAngel += amount;
		ES2.Save<double>(this.TotalAngel, "TotalAngel_" + this.MoneyManagerObj.worldName);
	}

	/// <summary>
	/// Owned investors are clamped at zero, but the sacrificed total grows by the full amount: 5
	/// owned minus 8 leaves 0 owned and adds 8 to the sacrifice.
	/// </summary>
	private void OnDicrementAngel(IMessage rMessage)
	{
		double amount = (double)rMessage.Data;
		this.TotalAngel -= amount;
		if (this.TotalAngel <= 0.0)
		{
			this.TotalAngel = 0.0;
		}
		ES2.Save<double>(this.TotalAngel, "TotalAngel_" + this.MoneyManagerObj.worldName);
		this.TotalAngelSacrifice = amount + this.TotalAngelSacrifice;
		ES2.Save<double>(this.TotalAngelSacrifice, "TotalAngelSacrifice_" + this.MoneyManagerObj.worldName);
	}

	/// <summary>
	/// Every half second, redraws the owned total only when it differs from the cached
	/// tempInvestorNum; yielding true then waits one more frame before the next delay.
	/// </summary>
	private IEnumerator OnTotalAngelUpdater()
	{
		for (;;)
		{
			yield return new WaitForSeconds(0.5f);
			if (this.tempInvestorNum != this.TotalAngel)
			{
				this.TotalAngelText.text = this.MoneyManagerObj.GetStringForValueNumbers(this.TotalAngel);
				this.TotalAngelTextPort.text = this.MoneyManagerObj.GetStringForValueNumbers(this.TotalAngel);
				this.tempInvestorNum = this.TotalAngel;
			}
			yield return true;
		}
	}

	private void OnCheckInvestors(IMessage rMessage)
	{
		this.seasonEarnings = this.MoneyManagerObj.seasonEarnings;
		this.lifeTimeEarnings = this.MoneyManagerObj.lifeTimeEarnings;
		// Reloads the sacrifice total from its key, which Start creates if it is missing.
		this.TotalAngelSacrifice = ES2.Load<double>("TotalAngelSacrifice_" + this.MoneyManagerObj.worldName);
		double unclaimed = 150.0 * Math.Sqrt(this.lifeTimeEarnings / Math.Pow(10.0, 15.0)) - this.totalclaimAngle;
		// The count only increases here: unclaimed is already net of the claimed total. A smaller
		// recalculated value leaves the old count on display.
		if (Math.Floor(unclaimed) <= 0.0)
		{
			this.numAngelInvestor = 0.0;
		}
		else if (Math.Floor(unclaimed) > this.numAngelInvestor)
		{
			this.numAngelInvestor = Math.Floor(unclaimed);
			// The notify message goes out only when the claimable count grows.
			MessageDispatcher.SendMessage(this, "OnTriggerMenuNotifyOn", 2, 0f);
		}
		this.TotalAngelToClaimText.text = this.MoneyManagerObj.GetStringForValueTemp(this.numAngelInvestor);
		this.TotalAngelToClaimTextPort.text = this.MoneyManagerObj.GetStringForValueTemp(this.numAngelInvestor);
	}

	/// <summary>
	/// Grants 100 investors through OnIncrementAngel, which raises both the claimed and owned
	/// totals.
	/// </summary>
	public void tempAngel()
	{
		MessageDispatcher.SendMessage(this, "PopButton", 1, 0f);
		MessageDispatcher.SendMessage(this, "OnIncrementAngel", 100.0, 0f);
	}

	/// <summary>
	/// Grants ten times the owned count. With none owned, the field is first set to 1, so 0 ends at
	/// 11 and 5 ends at 55.
	/// </summary>
	public void tempAngel2()
	{
		MessageDispatcher.SendMessage(this, "PopButton", 1, 0f);
		if (this.TotalAngel == 0.0)
		{
			this.TotalAngel = 1.0;
		}
		MessageDispatcher.SendMessage(this, "OnIncrementAngel", this.TotalAngel * 10.0, 0f);
	}

	/// <summary>
	/// Starts a claim that resets progress, because noresetClaim is cleared before the popup check.
	/// </summary>
	public void OnClaimInvestors()
	{
		this.noresetClaim = false;
		this.OnCheckIfcanbuy();
	}

	/// <summary>
	/// Handles the popup answer: "yes" claims the pending investors, "no" closes every claim and
	/// no-investor popup, and any other string does nothing.
	/// </summary>
	public void OnClaimInvestorsConfirmation(string name)
	{
		if (name == "yes")
		{
			MessageDispatcher.SendMessage(this, "PopButton", 1, 0f);
			// The reset count is read back from its key and incremented, so it counts claims on
			// both the reset and the gold path.
			this.TotalReset = ES2.Load<int>("TotalReset" + this.nameWorld) + 1;
			ES2.Save<int>(this.TotalReset, "TotalReset" + this.nameWorld);
			this.OnCloseClaimPopup();
			// The flag is copied before OnCloseClaimWithChipsPopup runs, because that call clears
			// it.
			bool noReset = this.noresetClaim;
			this.OnCloseClaimWithChipsPopup();
			double investorTotal;
			// Subtracts sacrificed investors only while some remain; angelBonus is the floored total
			// times the per-investor percentage, for example 300 investors at 2% gives 6.0.
			if (this.TotalAngel <= 0.0)
			{
				investorTotal = this.numAngelInvestor + this.TotalAngel;
			}
			else
			{
				investorTotal = this.numAngelInvestor + this.TotalAngel - this.TotalAngelSacrifice;
			}
			double angelBonus = Math.Floor(investorTotal) * (this.numAngelInvestorEffectiveness / 100.0);
			ES2.Save<int>(0, "TotalUpgrades" + this.nameWorld);
			ES2.Save<int>(0, "TotalAngelUnlock" + this.nameWorld);
			// Claimed investors are recorded before the claimable count is zeroed, so the formula
			// in OnCheckInvestors subtracts them next time.
			MessageDispatcher.SendMessage(this, "OnIncrementAngel", this.numAngelInvestor, 0f);
			this.numAngelInvestor = 0.0;
			// Zeroing the cache makes the coroutine redraw the owned total on its next tick,
			// unless TotalAngel is also zero.
			this.tempInvestorNum = 0.0;
			this.TotalAngelToClaimText.text = this.MoneyManagerObj.GetStringForValueTemp(this.numAngelInvestor);
			this.TotalAngelToClaimTextPort.text = this.MoneyManagerObj.GetStringForValueTemp(this.numAngelInvestor);
			if (!noReset)
			{
				// angelBonus, worked out before the owned total changes, goes to
				// OnResetAllGenerator; the reset path also restores the 2 percent bonus and zeroes
				// the saved gold unlocks.
				MessageDispatcher.SendMessage(this, "OnResetAllGenerator", angelBonus, 0f);
				MessageDispatcher.SendMessage(this, "OnResetAllDataAngle", 0, 0f);
				MessageDispatcher.SendMessage(this, "OnResetAllData", 0, 0f);
				MessageDispatcher.SendMessage(this, "OnRestMenuTriggers", 0, 0f);
				MessageDispatcher.SendMessage(this, "OnResetTotalMoney", 0, 0f);
				ES2.Load<int>("GoldUnlock_" + this.nameWorld);
				ES2.Load<int>("GoldUnlock_DoubleSpeed_" + this.nameWorld);
				ES2.Load<int>("GoldUnlock_Multiplier_" + this.nameWorld);
				ES2.Save<int>(0, "GoldUnlock_" + this.nameWorld);
				ES2.Save<int>(0, "GoldUnlock_DoubleSpeed_" + this.nameWorld);
				ES2.Save<int>(0, "GoldUnlock_Multiplier_" + this.nameWorld);
				this.numAngelInvestorEffectiveness = 2.0;
				ES2.Save<double>(this.numAngelInvestorEffectiveness, "BonusPerAngel" + this.nameWorld);
				MessageDispatcher.SendMessage(this, "OnGoldUnlockReset", 0, 0f);
				return;
			}
			// Without a reset, the claim costs the gold amount stored by OnClaimWithNoReset.
			MessageDispatcher.SendMessage(this, "OnDicrementGold", this.noresetGoldAmount, 0f);
			return;
		}
		else if (name == "no")
		{
			MessageDispatcher.SendMessage(this, "PopButton", 1, 0f);
			this.OnCloseClaimPopup();
			this.OnCloseClaimWithChipsPopup();
			this.popNoInvestor.SetActive(false);
			this.popNoInvestorPort.SetActive(false);
		}
	}

	/// <summary>
	/// Routes a 20 gold claim through the dispatcher, so OnClaimWithNoReset receives it as message
	/// data.
	/// </summary>
	public void OnClaimPopupNoReset_Chips()
	{
		this.noresetClaim = false;
		MessageDispatcher.SendMessage(this, "OnClaimWithNoReset", 20.0, 0f);
	}

	/// <summary>
	/// The gold check uses a fixed 20, not the message amount. With enough gold, the amount and
	/// flag are stored and the confirmation popup opens. Otherwise the not-enough-gold popups show,
	/// and closing the chip popup clears the flag again.
	/// </summary>
	private void OnClaimWithNoReset(IMessage rMessage)
	{
		if (this.MoneyManagerObj.TotalGold >= 20.0)
		{
			this.noresetGoldAmount = (double)rMessage.Data;
			this.noresetClaim = true;
			this.OnOpenClaimWithChipsPopup();
			MessageDispatcher.SendMessage(this, "PopButton", 1, 0f);
			return;
		}
		this.noresetClaim = false;
		MessageDispatcher.SendMessage(this, "PopButton", 2, 0f);
		for (int i = 0; i < this.OnShowNotEnoughGold.Length; i++)
		{
			this.OnShowNotEnoughGold[i].SetActive(true);
		}
		this.OnCloseClaimWithChipsPopup();
	}

	/// <summary>
	/// Opens the claim popup only when at least one whole investor is claimable; otherwise it plays
	/// sound 2 and shows both no-investor popups.
	/// </summary>
	private void OnCheckIfcanbuy()
	{
		if (Math.Floor(this.numAngelInvestor) > 0.0)
		{
			this.OnOpenClaimPopup();
			MessageDispatcher.SendMessage(this, "PopButton", 1, 0f);
			return;
		}
		MessageDispatcher.SendMessage(this, "PopButton", 2, 0f);
		this.popNoInvestor.SetActive(true);
		this.popNoInvestorPort.SetActive(true);
	}

	/// <summary>
	/// Zeroes this world's saved investor and upgrade progress and sends the reset messages. The
	/// closing OnIncrementAngel with 0 re-saves the claimed and owned totals unchanged.
	/// </summary>
	public void TempResetAll()
	{
		MessageDispatcher.SendMessage(this, "OnResetAllGenerator", 0.0, 0f);
		MessageDispatcher.SendMessage(this, "OnResetTotalMoney", 0.0, 0f);
		ES2.Save<int>(0, "TotalReset" + this.nameWorld);
		this.TotalAngel = 0.0;
		ES2.Save<double>(this.TotalAngel, "TotalAngel_" + this.MoneyManagerObj.worldName);
		ES2.Save<double>(0.0, "TotalLifeTimeEarning" + this.nameWorld);
		ES2.Save<double>(0.0, "TotalAngelSacrifice_" + this.nameWorld);
		ES2.Save<int>(0, "TotalUpgrades" + this.nameWorld);
		ES2.Save<int>(0, "TotalAngelUnlock" + this.nameWorld);
		ES2.Save<int>(0, "GoldUnlock_" + this.nameWorld);
		ES2.Save<int>(0, "GoldUnlock_DoubleSpeed_" + this.nameWorld);
		ES2.Save<int>(0, "GoldUnlock_Multiplier_" + this.nameWorld);
		MessageDispatcher.SendMessage(this, "OnGoldUnlockReset", 0, 0f);
		MessageDispatcher.SendMessage(this, "OnRestUpgradesAngel", 0, 0f);
		MessageDispatcher.SendMessage(this, "OnRestUpgradesCash", 0, 0f);
		MessageDispatcher.SendMessage(this, "OnIncrementAngel", 0.0, 0f);
	}

	public MoneyManager MoneyManagerObj;

	public TextMeshProUGUI TotalAngelText;

	public TextMeshProUGUI TotalAngelTextPort;

	public TextMeshProUGUI TotalAngelToClaimText;

	public TextMeshProUGUI TotalAngelToClaimTextPort;

	public TextMeshProUGUI TotalAngelbonusPercent;

	public TextMeshProUGUI TotalAngelbonusPercentPort;

	/// <summary>
	/// Percentage bonus per owned investor; Start replaces it with the saved value.
	/// </summary>
	public double numAngelInvestorEffectiveness = 2.0;

	public double numAngelInvestor;

	public double TotalAngel;

	public double TotalAngelSacrifice;

	public int TotalReset;

	private string nameWorld = "";

	private double seasonEarnings;

	public double lifeTimeEarnings;

	/// <summary>
	/// Running total of investors ever claimed, subtracted in the claimable formula.
	/// </summary>
	public double totalclaimAngle;

	public GameObject popNoInvestor;

	public GameObject popNoInvestorPort;

	public GameObject[] ClaimChipsPopup;

	public GameObject[] ClaimWithChipsPopup;

	public GameObject[] OnShowNotEnoughGold;

	public double tempInvestorNum;

	/// <summary>
	/// Set by OnClaimWithNoReset so that the next confirmation spends gold instead of resetting.
	/// </summary>
	public bool noresetClaim;

	private double noresetGoldAmount;
}
