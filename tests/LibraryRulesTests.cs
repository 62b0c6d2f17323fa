using System;
using System.Collections.Generic;
using com.ootii.Messages;
using DG.Tweening;
using UnityEngine;
using Xunit;

/// <summary>The rules of the library replacements that the game's jobs rest on.</summary>
public class LibraryRulesTests
{
	[Fact]
	public void DelayedMessageArrivesOnFirstFrameAtItsDelay()
	{
		Host.Reset();
		var got = new List<object>();
		MessageDispatcher.AddListener("OnTest", m => got.Add(m.Data), true);
		MessageDispatcher.SendMessage(this, "OnTest", 1, 0.5f);
		MessageDispatcher.SendMessage(this, "OnTest", 2, 0);
		Assert.Equal(new object[] { 2 }, got);
		Host.Frame(0.25f);
		Assert.Equal(new object[] { 2 }, got);
		Host.Frame(0.25f);
		Host.Frame(0.25f);
		Assert.Equal(new object[] { 2, 1 }, got);
	}

	[Fact]
	public void Es2TagsShareAFileAndLastAcrossARestart()
	{
		Host.Reset();
		Host.SaveFolder = TestWorld.NewSaveFolder();
		ES2.Save(3, "btnName_A?tag=level");
		ES2.Save(1.5, "btnName_A?tag=progressTime");
		ES2.Save(new List<bool> { true, false }, "UpgradeList_");
		Host.Reset();
		Assert.True(ES2.Exists("btnName_A"));
		Assert.False(ES2.Exists("btnName_A?tag=managers"));
		Assert.False(ES2.Exists("btnName_B"));
		Assert.Equal(3, ES2.Load<int>("btnName_A?tag=level"));
		Assert.Equal(1.5, ES2.Load<double>("btnName_A?tag=progressTime"));
		Assert.Equal(new List<bool> { true, false }, ES2.LoadList<bool>("UpgradeList_"));
		Assert.ThrowsAny<Exception>(() => ES2.Load<string>("btnName_A?tag=managers"));
		Assert.ThrowsAny<Exception>(() => ES2.Load<int>("btnName_B"));
	}

	[Fact]
	public void ZeroDurationTweenStillCallsOnComplete()
	{
		Host.Reset();
		var arrow = new GameObject("Arrow");
		bool done = false;
		arrow.transform.DOLocalMoveY(40, 0f).OnComplete(() => done = true);
		Host.Frame();
		Assert.True(done);
		Assert.Equal(40, arrow.transform.localPosition.y);
	}
}
