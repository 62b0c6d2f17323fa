/*
 * Checks the settings panel, the music manager, the tutorials, the help panels and the analytics
 * through the shared test world. The sound and music switches are flipped and then read back after
 * a restart. The intro and the first tutorial steps are advanced and their done state is checked
 * against the save, including a saved list that holds fewer steps. Analytics events are caught by
 * a message listener or by the captured host log.
 */
using System.Collections.Generic;
using System.IO;
using com.ootii.Messages;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>The settings panel (sound, music, links), the tutorials and help panels, and the analytics.</summary>
public class SettingsTests
{
	static SettingScript Settings { get { return TestWorld.Find<SettingScript>("Options"); } }
	static AudioSource Sound { get { return TestWorld.Find<AudioSource>("Options"); } }
	static AudioSource Music { get { return TestWorld.Find<AudioSource>("Music"); } }
	static TutorialManager Tutorial { get { return TestWorld.Find<TutorialManager>("Managers/TutorialManager"); } }
	static string Bubble { get { return Tutorial.IntoTutorialLand.transform.Find("SpeechBubble/Text_1").GetComponent<TextMeshProUGUI>().text; } }
	/// <summary>
	/// Every button sound goes through this message, so the sound source's isPlaying shows whether
	/// a button was heard.
	/// </summary>
	static void PopButton() { MessageDispatcher.SendMessage("test", "PopButton", 1, 0); }

	[Fact]
	public void TheSoundSwitchSilencesTheButtonsAndIsKeptAcrossARestart()
	{
		TestWorld.Load();
		// The first pop after the start is silent; the buttons sound half a second later.
		PopButton();
		Assert.False(Sound.isPlaying);
		Host.Advance(0.5f);
		PopButton();
		Assert.True(Sound.isPlaying);
		Settings.OnMusicController();
		// Turning the sound off saves 2 under SoundCheck_1MainScene, and the restart reads it
		// back: both pops stay silent and the first button's IconOn is hidden.
		Assert.Equal(2, ES2.Load<int>("SoundCheck_1MainScene"));
		TestWorld.Restart();
		PopButton();
		Host.Advance(0.5f);
		PopButton();
		Assert.False(Sound.isPlaying);
		Assert.False(Settings.buttonColor[0].transform.Find("IconOn").gameObject.activeSelf);
		Settings.OnMusicController();
		PopButton();
		Assert.True(Sound.isPlaying);

		Settings.BtnTapped("rateme");
		// The rate button opens the store link, and that link is the only URL opened in this test.
		Assert.Equal(new[] { "market://details?id=com.example.idle" }, Host.OpenedUrls);
	}

	[Fact]
	public void TheMusicSwitchIsKeptAcrossARestart()
	{
		TestWorld.Load();
		Assert.True(Music.isPlaying);
		TestWorld.Find<MusicManager>("Music").OnMusicController();
		Assert.False(Music.isPlaying);
		TestWorld.Restart();
		// Music switched off stays off after the restart.
		Assert.False(Music.isPlaying);
		// Coming back from an ad does not turn it on again.
		MessageDispatcher.SendMessage("test", "OnMusicSuspend", 2, 0);
		Assert.False(Music.isPlaying);
		TestWorld.Find<MusicManager>("Music").OnMusicController();
		Assert.True(Music.isPlaying);
	}

	[Fact]
	public void TheIntroAndTheFirstStepsAdvanceAsThePlayerGoesAndStayDone()
	{
		TestWorld.Load();
		var reports = new List<object>();
		MessageDispatcher.AddListener("OnGA_Report", m => reports.Add(m.Data), true);
		Assert.True(Tutorial.IntoTutorialLand.activeSelf);
		Assert.StartsWith("Welcome, future sushi tycoon!", Bubble);
		Tutorial.OnNextIntro();
		Tutorial.OnNextIntro();
		Assert.StartsWith("Let's make some money!", Bubble);
		Tutorial.OnNextIntro();
		Assert.False(Tutorial.IntoTutorialLand.activeSelf);
		Assert.True(Tutorial.tutorialObj[0].activeSelf);

		Tutorial.OnCloseTutorialUsingChar(0);
		Assert.False(Tutorial.tutorialObj[0].activeSelf);
		// Closing step 0 sends a single report, the one for the first tap.
		Assert.Equal(new object[] { "0.Tutorial-TapFirst" }, reports);
		// Opening the Grand Masters' screen brings their step.
		TestWorld.Find<GameManager>("Managers/GameManager").OnShowScreen(5);
		Assert.True(Tutorial.tutorialObj[4].activeSelf);

		TestWorld.Restart();
		Assert.False(Tutorial.IntoTutorialLand.activeSelf);
		Assert.True(Tutorial.tutorialStats[0]);
		// After the restart step 0 is done, but step 4 is not, since it was only shown and never
		// closed.
		Assert.False(Tutorial.tutorialStats[4]);
	}

	[Fact]
	public void ASaveWithFewerTutorialStepsKeepsThoseDoneAndStarts()
	{
		TestWorld.Load();
		// A saved list of four steps is shorter than the tutorial's list of steps; the restart
		// must start without errors and keep those four as done.
		ES2.Save(new[] { true, true, true, true }, "TotalTutorial");
		TestWorld.Restart();
		Assert.Empty(Host.Errors);
		Assert.True(Tutorial.tutorialStats[3] && Tutorial.HideButtonsLand[0].activeSelf);
		Assert.False(Tutorial.tutorialStats[4]);
	}

	[Fact]
	public void AHelpPanelShowsItsTopicAndCloses()
	{
		TestWorld.Load();
		HelpManagerScript help = TestWorld.Find<HelpManagerScript>("Managers/HelpManager");
		Assert.False(help.HelPopUp[0].activeSelf);
		help.OnShow(4);
		Assert.True(help.HelPopUp[0].activeSelf && help.HelPopUp[1].activeSelf);
		Assert.Equal("Time-Warp", help.UI_Title[1].text);
		Assert.StartsWith("A time-warp pays", help.UI_Message[1].text);
		help.OnCloseAllHelp();
		Assert.False(help.HelPopUp[0].activeSelf || help.HelPopUp[1].activeSelf);
	}

	[Fact]
	public void AClosedTutorialStepReachesTheAnalytics()
	{
		TestWorld.Load();
		var log = new StringWriter();
		// Captures the host log, where the analytics events are written as text.
		Host.Log = log;
		Tutorial.OnTutorialShowEvent(3);
		Tutorial.OnCloseTutorialUsingChar(3);
		Assert.Contains("[analytics] OnDone - OpenMenu", log.ToString());
	}
}
