using System;
using UnityEngine;
using TMPro;
using com.ootii.Messages;

/// <summary>
/// Sensei's Journey: a trip of journeyTime seconds that the player starts from the exploration button, and that
/// pays rewardGold when it ends. The "BoostExploration" ad takes boostTime off it. Its end is saved as a date, so
/// it also runs while the game is closed. ExplorationTutorial's hints 0 to 3 lead the player through it.
/// </summary>
public class ExplorationScriptNew : MonoBehaviour
{
	public GameObject[] explorationBtns;
	public TextMeshProUGUI[] timeText;
	public float journeyTime = 14400;
	public float boostTime = 3600;
	public double rewardGold = 10;

	/// <summary>
	/// True while a journey runs; timeShowup is the seconds it has left.
	/// </summary>
	public bool OnStartTime;
	public float timeShowup;

	void OnEnable()
	{
		OnStartTime = ES2.Exists("ExplorationEnd");
		OnApplicationPause(false);

		MessageDispatcher.AddListener("OnShowExplorationBtn", OnShowExplorationBtn, true);
		MessageDispatcher.AddListener("OnDoneWatchingBoost", OnDoneWatchingBoost, true);
	}

	void OnDisable()
	{
		MessageDispatcher.RemoveListener("OnShowExplorationBtn", OnShowExplorationBtn, true);
		MessageDispatcher.RemoveListener("OnDoneWatchingBoost", OnDoneWatchingBoost, true);
	}

	void OnShowExplorationBtn(IMessage rMessage)
	{
		for (int i = 0; i < explorationBtns.Length; i++)
		{
			explorationBtns[i].SetActive(true);
		}
		MessageDispatcher.SendMessage(this, "ExplorationTutorial", 0, 0);
	}

	public void OnStartExploration()
	{
		if (!OnStartTime)
		{
			OnStartTime = true;
			SetEnd(journeyTime);
			ES2.Save(1, "ActiveExploration");
			MessageDispatcher.SendMessage(this, "ExplorationTutorialClose", 0, 0);
			MessageDispatcher.SendMessage(this, "ExplorationTutorial", 1, 0);
		}
	}

	void OnDoneWatchingBoost(IMessage rMessage)
	{
		if (OnStartTime)
		{
			SetEnd(timeShowup - boostTime);
			MessageDispatcher.SendMessage(this, "ExplorationTutorialClose", 1, 0);
			MessageDispatcher.SendMessage(this, "ExplorationTutorial", 2, 0);
		}
	}

	void SetEnd(float seconds)
	{
		timeShowup = seconds;
		ES2.Save(DateTime.Now.AddSeconds(seconds).ToBinary().ToString(), "ExplorationEnd");
	}

	// On start and on resume, the time left is counted from the saved end, so time away counts too.
	void OnApplicationPause(bool pauseStatus)
	{
		if (!pauseStatus && OnStartTime)
		{
			timeShowup = (float)(DateTime.FromBinary(Convert.ToInt64(ES2.Load<string>("ExplorationEnd"))) - DateTime.Now).TotalSeconds;
		}
	}

	void Update()
	{
		if (OnStartTime)
		{
			timeShowup -= Time.deltaTime;
			TimeSpan t = TimeSpan.FromSeconds(Math.Max(timeShowup, 0));
			for (int i = 0; i < timeText.Length; i++)
			{
				timeText[i].text = ((int)t.TotalHours).ToString("d2") + ":" + t.Minutes.ToString("d2") + ":" + t.Seconds.ToString("d2");
			}

			// Back home: the gold is paid, the last hint shows and the spin button comes in.
			if (timeShowup <= 0)
			{
				OnStartTime = false;
				ES2.Delete("ExplorationEnd");
				MessageDispatcher.SendMessage(this, "OnIncrementGold", rewardGold, 0);
				MessageDispatcher.SendMessage(this, "ExplorationTutorialClose", 1, 0);
				MessageDispatcher.SendMessage(this, "ExplorationTutorialClose", 2, 0);
				MessageDispatcher.SendMessage(this, "ExplorationTutorial", 3, 0);
				MessageDispatcher.SendMessage(this, "OnStartSpinBtn", 0, 0);
			}
		}
	}
}
