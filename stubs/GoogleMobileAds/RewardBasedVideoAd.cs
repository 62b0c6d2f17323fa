// Stands in for the mobile ads SDK's rewarded video (GoogleMobileAds.Api): RewardBasedVideoAd, AdRequest,
// AdFailedToLoadEventArgs and Reward. An ad asked for is loaded on the next frame; when shown, it plays to
// its end on the next frame, rewards the player and closes, raising the events in that order.
// Host's part: FailToLoad makes every load fail (no ad to give); CloseEarly makes a shown ad close before
// its end, with no reward. They are settings of the run: Host.Reset leaves them as they are.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class Reward : EventArgs
	{
	}

	public class RewardBasedVideoAd
	{
		public static bool FailToLoad;
		public static bool CloseEarly;

		static RewardBasedVideoAd instance;
		static readonly List<Action> next = new List<Action>();

		static RewardBasedVideoAd()
		{
			Host.OnFrame += () => { Action[] due = next.ToArray(); next.Clear(); foreach (Action a in due) a(); };
			Host.OnReset += () => { instance = null; next.Clear(); };
		}

		public static RewardBasedVideoAd Instance { get { return instance ?? (instance = new RewardBasedVideoAd()); } }

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;

		bool loaded;

		public void LoadAd(AdRequest request, string adUnitId)
		{
			next.Add(() =>
			{
				if (FailToLoad)
				{
					OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
					return;
				}
				loaded = true;
				OnAdLoaded?.Invoke(this, EventArgs.Empty);
			});
		}

		public bool IsLoaded() { return loaded; }

		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			Debug.Log("[ads] rewarded video playing" + (CloseEarly ? " (closed early)" : ""));
			next.Add(() =>
			{
				if (!CloseEarly) OnAdRewarded?.Invoke(this, new Reward());
				OnAdClosed?.Invoke(this, EventArgs.Empty);
			});
		}
	}
}
