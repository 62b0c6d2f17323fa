/*
 * Keeps a per-world count of unlocked achievements and shows it against the total that the unlock
 * scripts define. It also drives two popups, an unlock notice and a reward popup, each as a
 * landscape and a portrait copy changed together. Listeners added in OnEnable take messages from
 * other scripts. The notice slides up, waits, and is then faded and hidden by Update. The reward
 * popup closes by timer for speed and profit rewards, or by button for gold. audioFlag lets one
 * pop sound play until a popup is closed or faded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using com.ootii.Messages;
using DG.Tweening;

public class UnlockManager : MonoBehaviour
{
	public MainGeneratorScript mainGen;
	public MoneyManager moneymanager;
	public UnlockSript[] allUnlock;
	public UnlockGoldScript goldunlock;
	public TextMeshProUGUI textTotalUnlocked, textTotalUnlockedPort;
	public TextMeshProUGUI textTotalUnlockedGallery, textTotalUnlockedGalleryPort;
	public TextMeshProUGUI textGallerySub, textGallerySubPort;
	/// <summary>
	/// Set in OnEnable to the total number of nameblocks across allUnlock plus goldunlock.
	/// </summary>
	public int numAllUnlocks;
	int totalUnlocks;
	public GameObject objPopup, objPopupPort;
	public GameObject objGoldPopup, objGoldPopupPort;
	public Image[] mainbtnIcon;
	public TextMeshProUGUI[] mainbtnName;
	public Image[] mainbtnIcon_Portrait;
	public TextMeshProUGUI[] mainbtnName_Portrait;
	public GameObject refLand, refPort;
	public GameObject refLandBot, refPortBot;
	float timeFade;
	bool startFade;
	/// <summary>
	/// OnStartGame is true only between OnEnable and OnDisable and gates all of Update. popupFlag
	/// marks an open gold popup that the delay timer must not close.
	/// </summary>
	bool OnStartGame, audioFlag, popupFlag;
	public bool hasPopupShow;
	Coroutine closeRewardRoutine, disablePopupRoutine;

	void OnEnable()
	{
		OnStartGame = true;
		audioFlag = false;
		// The loop runs to mainbtnIcon.Length, so the other three button arrays, genIcons and
		// genNamesString need at least that many entries.
		for(int i = 0; i < mainbtnIcon.Length; i++)
		{
			mainbtnIcon[i].sprite = mainGen.genIcons[i];
			mainbtnName[i].text = mainGen.genNamesString[i];
			mainbtnIcon_Portrait[i].sprite = mainGen.genIcons[i];
			mainbtnName_Portrait[i].text = mainGen.genNamesString[i];
		}
		
		// Example: two unlock scripts with 3 and 4 nameblocks and a gold unlock with 2 give
		// numAllUnlocks = 9.
		int n = 0;
		for(int i = 0; i < allUnlock.Length; i++)
		{
			n += allUnlock[i].nameblocks.Length;
		}
		
		n += goldunlock.nameblocks.Length;
		numAllUnlocks = n;
		objPopup.SetActive(false);
		objPopupPort.SetActive(false);
		objGoldPopup.SetActive(false);
		objGoldPopupPort.SetActive(false);
		
		startFade = false;
		// The saved count is keyed by world name. A world with no saved key shows "0/total".
		if(ES2.Exists("TotalUnlocks_" + moneymanager.worldName))
		{
			totalUnlocks = ES2.Load<int>("TotalUnlocks_" + moneymanager.worldName);
			textTotalUnlocked.text = totalUnlocks.ToString() + "/" + numAllUnlocks.ToString();
			textTotalUnlockedGallery.text = textTotalUnlocked.text;
			textTotalUnlockedPort.text = totalUnlocks.ToString() + "/" + numAllUnlocks.ToString();
			textTotalUnlockedGalleryPort.text = textTotalUnlocked.text;
		}
		else
		{
			textTotalUnlocked.text = "0/" + numAllUnlocks.ToString();
			textTotalUnlockedGallery.text = textTotalUnlocked.text;
			textTotalUnlockedPort.text = "0/" + numAllUnlocks.ToString();
			textTotalUnlockedGalleryPort.text = textTotalUnlocked.text;
		}
		
		textGallerySub.text = "Unlock these achievements for bonuses & surprises!";
		textGallerySubPort.text = "Unlock these achievements for bonuses & surprises!";
		
		// Each listener here is removed in OnDisable with the same arguments, so a disabled
		// manager gets no messages.
		MessageDispatcher.AddListener ("OnShowGoldPopupReward", OnShowGoldPopupReward, true);
		MessageDispatcher.AddListener ("OnResetTotalMoney", OnResetMoney, true);
		MessageDispatcher.AddListener ("OnShowPopupUnlocked", OnShowPopupUnlocked, true);
		MessageDispatcher.AddListener ("OnShowPopupSetIcon", OnShowPopupSetIcon, true);
		MessageDispatcher.AddListener ("OnUpdateGallerySub", OnUpdateGallerySub, true);
	}
	
	void OnDisable()
	{
		OnStartGame = false;
		MessageDispatcher.RemoveListener ("OnShowGoldPopupReward", OnShowGoldPopupReward, true);
		MessageDispatcher.RemoveListener ("OnResetTotalMoney", OnResetMoney, true);
		MessageDispatcher.RemoveListener ("OnShowPopupUnlocked", OnShowPopupUnlocked, true);
		MessageDispatcher.RemoveListener ("OnShowPopupSetIcon", OnShowPopupSetIcon, true);
		MessageDispatcher.RemoveListener ("OnUpdateGallerySub", OnUpdateGallerySub, true);
	}
	
	/// <summary>
	/// hasPopupShow is cleared after 2 s either way. The popup closes only if no gold reward has
	/// since set popupFlag.
	/// </summary>
	IEnumerator OnCloseRewardScreenDelay()
	{
		yield return new WaitForSeconds (2f);
		hasPopupShow = false;
		if(!popupFlag)
		{
			OnCloseReward_();
		}
	}
	
	/// <summary>
	/// Clearing popupFlag here lets later timed closes work again.
	/// </summary>
	public void OnCloseGoldRewardScreen()
	{
		MessageDispatcher.SendMessage (this, "PopButton", 1, 0);
		popupFlag = false;
		hasPopupShow = false;
		OnCloseReward_();
	}
	
	/// <summary>
	/// Resetting audioFlag lets the next popup play its sound. OnDoneAnimationReward tells
	/// listeners the reward display is over.
	/// </summary>
	void OnCloseReward_()
	{
		audioFlag = false;
		objGoldPopup.SetActive (false);
		objGoldPopupPort.SetActive (false);
		MessageDispatcher.SendMessage (this, "OnDoneAnimationReward", 0, 0);
	}
	
	void OnShowGoldPopupReward(IMessage rMessage)
	{
		// Expects at least three strings: two label parts and a reward type in data[2]. Children 4
		// and 5 of the popup's first child are the text holder and the gold-only element.
		string[] data = (string[]) rMessage.Data;
		hasPopupShow = true;
		if(!audioFlag)
		{
			audioFlag = true;
			MessageDispatcher.SendMessage (this, "PopButton", 4, 0);
		}
		objGoldPopup.SetActive (true);
		objGoldPopupPort.SetActive (true);
		objGoldPopup.transform.GetChild(0).GetChild(5).gameObject.SetActive(false);
		objGoldPopupPort.transform.GetChild(0).GetChild(5).gameObject.SetActive(false);
		objGoldPopup.transform.GetChild(0).GetChild(4).GetChild(0).gameObject.GetComponent<TextMeshProUGUI> ().text = data[0] + " " + data[1];
		objGoldPopupPort.transform.GetChild(0).GetChild(4).GetChild(0).gameObject.GetComponent<TextMeshProUGUI> ().text = data[0] + " " + data[1];
		// A gold reward shows only data[1], stops any pending timed close and stays open until
		// OnCloseGoldRewardScreen. A type other than the three named starts no timer.
		if(data[2] == "Gold")
		{
			objGoldPopup.transform.GetChild(0).GetChild(5).gameObject.SetActive(true);
			objGoldPopupPort.transform.GetChild(0).GetChild(5).gameObject.SetActive(true);
			objGoldPopup.transform.GetChild(0).GetChild(4).GetChild(0).gameObject.GetComponent<TextMeshProUGUI> ().text = data[1];
			objGoldPopupPort.transform.GetChild(0).GetChild(4).GetChild(0).gameObject.GetComponent<TextMeshProUGUI> ().text = data[1];
			popupFlag = true;
			if(closeRewardRoutine != null) StopCoroutine(closeRewardRoutine);
			return;
		}
		else if(data[2] == "DoubleSpeed" || data[2] == "ProfitDouble")
		{
			// Restarting the timer means a second speed or profit reward gets its own full 2 s.
			if(closeRewardRoutine != null) StopCoroutine(closeRewardRoutine);
			closeRewardRoutine = StartCoroutine(OnCloseRewardScreenDelay());
		}
	}
	
	void OnUpdateGallerySub(IMessage rMessage)
	{
		string data = (string) rMessage.Data;
		// Example: data "5" shows "Level 5" in both layouts.
		textGallerySub.text = "Level " + data;
		textGallerySubPort.text = "Level " + data;
	}
	
	void OnShowPopupSetIcon(IMessage rMessage)
	{
		Sprite data = (Sprite) rMessage.Data;
		// The icon is found by the child path CircleIcon/Icon under each popup.
		objPopup.transform.Find("CircleIcon").transform.Find("Icon").GetComponent<Image> ().sprite = data;
		objPopupPort.transform.Find("CircleIcon").transform.Find("Icon").GetComponent<Image> ().sprite = data;
	}
	
	void OnShowPopupUnlocked(IMessage rMessage)
	{
		// data[0] is the title and data[1] the body text.
		string[] data = (string[])rMessage.Data;
		startFade = false;
		timeFade = 0;
		objPopup.SetActive (true);
		objPopupPort.SetActive (true);
		objPopup.transform.Find ("Title").GetComponent<TextMeshProUGUI> ().text = data[0];
		objPopup.transform.Find ("Text").GetComponent<TextMeshProUGUI> ().text = data[1];
		objPopupPort.transform.Find ("Title").GetComponent<TextMeshProUGUI> ().text = data[0];
		objPopupPort.transform.Find ("Text").GetComponent<TextMeshProUGUI> ().text = data[1];
		objPopup.GetComponent<CanvasGroup> ().alpha = 1;
		objPopupPort.GetComponent<CanvasGroup> ().alpha = 1;
		// Killing stops any running slide before the instant snap to the bottom reference, and
		// stopping the pending wait keeps the last notice from fading this one. The popup then
		// slides up over 0.5 s.
		objPopup.transform.DOKill ();
		objPopupPort.transform.DOKill ();
		if(disablePopupRoutine != null) StopCoroutine(disablePopupRoutine);
		objPopup.transform.DOMove (refLandBot.transform.position, 0, false);
		objPopupPort.transform.DOMove (refPortBot.transform.position, 0, false);
		// Both tweens call OnStartFading on completion. Each call restarts the wait, so one wait
		// remains.
		objPopup.transform.DOMove (refLand.transform.position, 0.5f, false).OnComplete(OnStartFading);
		objPopupPort.transform.DOMove (refPort.transform.position, 0.5f, false).OnComplete(OnStartFading);
		if(!audioFlag)
		{
			audioFlag = true;
			MessageDispatcher.SendMessage (this, "PopButton", 3, 0);
		}
	}
	
	void OnStartFading()
	{
		if(disablePopupRoutine != null) StopCoroutine(disablePopupRoutine);
		disablePopupRoutine = StartCoroutine(OnDisablePopup());
	}
	
	/// <summary>
	/// Holds the notice at full alpha for 1 s before Update starts the fade.
	/// </summary>
	IEnumerator OnDisablePopup()
	{
		yield return new WaitForSeconds (1f);
		startFade = true;
	}
	
	void OnResetMoney(IMessage rMessage)
	{
		// Only the current world's count is saved as 0. Update shows the new value on the next
		// frame.
		totalUnlocks = 0;
		ES2.Save <int> (totalUnlocks, "TotalUnlocks_" + moneymanager.worldName);
	}
	
	// Update is called once per frame
	void Update()
	{
		if(OnStartGame)
		{
			// Reloading every frame picks up counts saved by other scripts without a message.
			if(ES2.Exists("TotalUnlocks_" + moneymanager.worldName))
			{
				totalUnlocks = ES2.Load<int>("TotalUnlocks_" + moneymanager.worldName);
				textTotalUnlocked.text = totalUnlocks.ToString() + "/" + numAllUnlocks.ToString();
				textTotalUnlockedGallery.text = textTotalUnlocked.text;
				textTotalUnlockedPort.text = totalUnlocks.ToString() + "/" + numAllUnlocks.ToString();
				textTotalUnlockedGalleryPort.text = textTotalUnlocked.text;
			}
			else
			{
				textTotalUnlocked.text = "0/" + numAllUnlocks.ToString();
				textTotalUnlockedGallery.text = textTotalUnlocked.text;
				textTotalUnlockedPort.text = "0/" + numAllUnlocks.ToString();
				textTotalUnlockedGalleryPort.text = textTotalUnlocked.text;
			}
			
			if(startFade)
			{
				// timeFade grows by 0.5 per second. At 1 s the alpha is 0.5 and at 2 s it is 0,
				// since Lerp clamps t at 1. The popup is hidden once timeFade passes 2, after
				// about 4 s of fading.
				timeFade += 0.5f * Time.deltaTime;
				if(timeFade > 2)
				{
					startFade = false;
					audioFlag = false;
					// Alpha goes back to 1 before the popup is hidden, so it starts visible when
					// shown again.
					objPopup.GetComponent<CanvasGroup> ().alpha = 1;
					objPopupPort.GetComponent<CanvasGroup> ().alpha = 1;
					objPopup.SetActive (false);
					objPopupPort.SetActive (false);
					timeFade = 0;
				}
				else
				{
					objPopup.GetComponent<CanvasGroup> ().alpha = Mathf.Lerp (1f,0,timeFade);
					objPopupPort.GetComponent<CanvasGroup> ().alpha = Mathf.Lerp (1f,0,timeFade);
				}
			}
		}
	}
}
