using UnityEngine;
using com.ootii.Messages;

/// <summary>
/// Achievements that every business reaches together, titled from masterScript.GoldName. Three
/// tracks, each unlocked in order when the lowest business level passes its next threshold: Gold
/// (pays numGold), DoubleSpeed (every business twice as fast) and ProfitDouble (every business x2
/// profit). Each track's progress is saved per world under its key in keyUnlocks.
/// </summary>
public class UnlockGoldScript : MonoBehaviour
{
	public UnlockMasterScripts masterScript;
	public MoneyManager moneymanager;
	public MainGeneratorScript mainGen;
	public GameObject[] nameblocks;
	public int[] numLevelsGold;
	public double[] numGold;
	public int[] numLevelsDoubleSpeed;
	public int[] numLevelsMultiplier;
	string[] nameGen;
	int[][] numLevels;
	int[] numUnlocked = new int[3];
	string[] keyUnlocks = new string[] { "GoldUnlock_", "GoldUnlock_DoubleSpeed_", "GoldUnlock_Multiplier_" };
	string[] nameRewards = new string[] { "Gold", "DoubleSpeed", "ProfitDouble" };

	void OnEnable()
	{
		nameGen = mainGen.genNames_Code;
		numLevels = new int[][] { numLevelsGold, numLevelsDoubleSpeed, numLevelsMultiplier };
		for (int i = 0; i < nameGen.Length; i++)
		{
			MessageDispatcher.AddListener("On" + nameGen[i] + "CheckLevel", OnCheckLevelUnlocked, true);
		}
		MessageDispatcher.AddListener("OnGoldUnlockReset", OnGoldUnlockReset, true);
		// The keys are created at 0 on first run: the investor reset loads them without checking.
		for (int t = 0; t < keyUnlocks.Length; t++)
		{
			if (!ES2.Exists(keyUnlocks[t] + moneymanager.worldName))
			{
				ES2.Save(0, keyUnlocks[t] + moneymanager.worldName);
			}
			numUnlocked[t] = ES2.Load<int>(keyUnlocks[t] + moneymanager.worldName);
		}
	}

	void OnDisable()
	{
		for (int i = 0; i < nameGen.Length; i++)
		{
			MessageDispatcher.RemoveListener("On" + nameGen[i] + "CheckLevel", OnCheckLevelUnlocked, true);
		}
		MessageDispatcher.RemoveListener("OnGoldUnlockReset", OnGoldUnlockReset, true);
	}

	/// <summary>
	/// The investor reset has already saved every track at 0.
	/// </summary>
	void OnGoldUnlockReset(IMessage rMessage)
	{
		numUnlocked = new int[3];
	}

	void OnCheckLevelUnlocked(IMessage rMessage)
	{
		// A business never bought has no saved level and counts as level 0.
		int lowestLevel = int.MaxValue;
		for (int i = 0; i < nameGen.Length; i++)
		{
			int level = 0;
			if (ES2.Exists("btnName_" + nameGen[i] + "?tag=Level"))
			{
				level = ES2.Load<int>("btnName_" + nameGen[i] + "?tag=Level");
			}
			if (level < lowestLevel)
			{
				lowestLevel = level;
			}
		}

		for (int t = 0; t < numLevels.Length; t++)
		{
			while (numUnlocked[t] < numLevels[t].Length && lowestLevel >= numLevels[t][numUnlocked[t]])
			{
				OnUnlock(t);
			}
		}
	}

	void OnUnlock(int t)
	{
		string text = "All businesses Level " + numLevels[t][numUnlocked[t]] + ": ";
		if (t == 0)
		{
			text += "+" + numGold[numUnlocked[t]] + " Gold";
			MessageDispatcher.SendMessage(this, "OnIncrementGold", numGold[numUnlocked[t]], 0);
		}
		else
		{
			text += t == 1 ? "all speeds x2" : "all profits x2";
			for (int i = 0; i < nameGen.Length; i++)
			{
				if (t == 1)
				{
					MessageDispatcher.SendMessage(this, "On_UpdateSpeed" + nameGen[i], 0, 0f);
				}
				else
				{
					MessageDispatcher.SendMessage(this, "On_UnlockedMultiplier_" + nameGen[i], 2d, 0f);
				}
			}
		}
		// The title follows the count of gold achievements unlocked so far, over all three tracks.
		string title = masterScript.GoldName[numUnlocked[0] + numUnlocked[1] + numUnlocked[2]];
		numUnlocked[t]++;
		ES2.Save(numUnlocked[t], keyUnlocks[t] + moneymanager.worldName);
		ES2.Save(ES2.Load<int>("TotalUnlocks_" + moneymanager.worldName) + 1, "TotalUnlocks_" + moneymanager.worldName);
		MessageDispatcher.SendMessage(this, "OnShowGoldPopupReward", new string[] { title, text, nameRewards[t] }, 0f);
	}
}
