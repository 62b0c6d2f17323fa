using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game's scenes for a test as the start program does, each test in a fresh world
/// with its own save folder.</summary>
public static class TestWorld
{
	public static string NewSaveFolder()
	{
		string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		return folder;
	}

	/// <summary>A fresh world: the scene loaded with a new (or the given) save folder, and one frame run.</summary>
	public static void Load(string scene = "MainScene", string saveFolder = null)
	{
		Host.Reset();
		Host.Log = TextWriter.Null;
		Host.SaveFolder = saveFolder ?? NewSaveFolder();
		Scenes.Register();
		Host.LoadScene(scene);
		Host.Frame();
	}

	/// <summary>Quits the game (it saves) and starts it again on the same save folder.</summary>
	public static void Restart(string scene = "MainScene")
	{
		Host.Quit();
		Load(scene, Host.SaveFolder);
	}

	public static MoneyManager Money { get { return Find<MoneyManager>("Managers/MoneyManager"); } }

	/// <summary>Cash earned, as the game's scripts pay it.</summary>
	public static void Give(double cash) { com.ootii.Messages.MessageDispatcher.SendMessage("test", "OnIncrementMoney", cash, 0); }

	public static T Find<T>(string path) where T : Component
	{
		return GameObject.Find(path).GetComponent<T>();
	}
}
