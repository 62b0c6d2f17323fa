using System.Collections.Generic;
using UnityEngine;
using Firebase.Auth;
using Firebase.Database;
using com.ootii.Messages;

/// <summary>
/// The signed-in player's cloud save under "users/" + user id: the gold, the cash, when it was saved, and each
/// business's ES2 tags by its code. StartFirebaseDataBase reads it; the restore popup then offers it.
/// </summary>
public class FirebaseDataBaseScript : MonoBehaviour
{
	public bool hasExistingData;
	public string DataSave;
	// The tags of the businesses' "btnName_" + code files, by the type they are saved with.
	public string[] boolTags = { "Status", "HasManager" };
	public string[] intTags = { "Level", "Unlocked" };
	public string[] floatTags = { "progressTime", "time_GenLeft" };
	public string[] doubleTags = { "Amount", "AmountUpgrade", "percentIncrease", "profit_x3", "UnlockedprofitMultiplier", "UpgradeprofitMultiplier", "angelMultiplier", "permanentMultiplier" };
	DataSnapshot cloudData;

	void OnEnable()
	{
		MessageDispatcher.AddListener("OnLoadFirebaseDatabase", OnLoadFirebaseDatabase, true);
		MessageDispatcher.AddListener("OnFirebaseDatabaseGenerator", OnFirebaseDatabaseGenerator, true);
	}

	void OnDisable()
	{
		MessageDispatcher.RemoveListener("OnLoadFirebaseDatabase", OnLoadFirebaseDatabase, true);
		MessageDispatcher.RemoveListener("OnFirebaseDatabaseGenerator", OnFirebaseDatabaseGenerator, true);
	}

	DatabaseReference PlayerData()
	{
		return FirebaseDatabase.DefaultInstance.RootReference.Child("users").Child(FirebaseAuth.DefaultInstance.CurrentUser.UserId);
	}

	public void StartFirebaseDataBase()
	{
		PlayerData().GetValueAsync().ContinueWith(task => {
			if (task.IsFaulted)
			{
				Debug.LogError("FirebaseDataBaseScript: " + task.Exception);
				return;
			}
			cloudData = task.Result;
			hasExistingData = cloudData.Exists;
			if (hasExistingData)
			{
				DataSave = (string)cloudData.Child("DataSave").Value;
			}
		});
	}

	public double FirebaseDataChips()
	{
		return System.Convert.ToDouble(cloudData.Child("TotalGold").Value);
	}

	public double FirebaseDataCash()
	{
		return System.Convert.ToDouble(cloudData.Child("TotalMoney").Value);
	}

	public void OnSaveDataBase()
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data["TotalGold"] = ES2.Load<double>("TotalGold");
		data["TotalMoney"] = GameObject.Find("Managers/MoneyManager").GetComponent<MoneyManager>().totalMoney;
		data["DataSave"] = System.DateTime.Now.ToString();
		data["Generators"] = LocalGenerators();
		PlayerData().SetValueAsync(data);
	}

	void OnFirebaseDatabaseGenerator(IMessage rMessage)
	{
		PlayerData().Child("Generators").SetValueAsync(LocalGenerators());
	}

	Dictionary<string, object> LocalGenerators()
	{
		Dictionary<string, object> gens = new Dictionary<string, object>();
		foreach (string code in GameObject.Find("Generators").GetComponent<MainGeneratorScript>().genNames_Code)
		{
			Dictionary<string, object> gen = new Dictionary<string, object>();
			string file = "btnName_" + code + "?tag=";
			// Only tags the business has saved; loading a missing one throws.
			foreach (string tag in boolTags) if (ES2.Exists(file + tag)) gen[tag] = ES2.Load<bool>(file + tag);
			foreach (string tag in intTags) if (ES2.Exists(file + tag)) gen[tag] = ES2.Load<int>(file + tag);
			foreach (string tag in floatTags) if (ES2.Exists(file + tag)) gen[tag] = ES2.Load<float>(file + tag);
			foreach (string tag in doubleTags) if (ES2.Exists(file + tag)) gen[tag] = ES2.Load<double>(file + tag);
			gens[code] = gen;
		}
		return gens;
	}

	// The player chose the cloud save: it replaces the local one, and the game starts again from the splash.
	void OnLoadFirebaseDatabase(IMessage rMessage)
	{
		// The businesses save themselves when disabled, so they go before the cloud save is written.
		GameObject.Find("Generators").SetActive(false);
		ES2.Save(FirebaseDataChips(), "TotalGold");
		ES2.Save(FirebaseDataCash(), "TotalMoney_" + GameObject.Find("Managers/MoneyManager").GetComponent<MoneyManager>().worldName);
		foreach (DataSnapshot gen in cloudData.Child("Generators").Children)
		{
			foreach (DataSnapshot tag in gen.Children)
			{
				string key = "btnName_" + gen.Key + "?tag=" + tag.Key;
				if (System.Array.IndexOf(boolTags, tag.Key) >= 0) ES2.Save((bool)tag.Value, key);
				else if (System.Array.IndexOf(intTags, tag.Key) >= 0) ES2.Save(System.Convert.ToInt32(tag.Value), key);
				else if (System.Array.IndexOf(floatTags, tag.Key) >= 0) ES2.Save(System.Convert.ToSingle(tag.Value), key);
				else ES2.Save(System.Convert.ToDouble(tag.Value), key);
			}
		}
		ES2.Save(1, "OnShowRestorDataPopup");
		Application.LoadLevel("SplashScreen");
	}
}
