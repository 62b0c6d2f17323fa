// Stands in for the fallback rewarded-video network (AppAdvisory.Ads.AdsManager). It always has a video
// ready; a shown video plays to its end on the next frame, then the callback gets true and
// OnVideoRewardedClosed is raised.
// Host's part: FailToLoad leaves no video ready (a show then answers false at once); CloseEarly makes a shown
// video close before its end (callback gets false). They are settings of the run: Host.Reset leaves them (and
// clears the event's listeners).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AppAdvisory.Ads
{
	public class AdsManager
	{
		public static bool FailToLoad;
		public static bool CloseEarly;

		public static AdsManager instance = new AdsManager();
		public static event Action OnVideoRewardedClosed;

		static readonly List<Action> next = new List<Action>();

		static AdsManager()
		{
			Host.OnFrame += () => { Action[] due = next.ToArray(); next.Clear(); foreach (Action a in due) a(); };
			Host.OnReset += () => { next.Clear(); OnVideoRewardedClosed = null; };
		}

		public bool IsReadyRewardedVideo() { return !FailToLoad; }

		public void ShowRewardedVideo(Action<bool> callback)
		{
			if (FailToLoad)
			{
				callback(false);
				return;
			}
			Debug.Log("[ads] fallback rewarded video playing" + (CloseEarly ? " (closed early)" : ""));
			bool completed = !CloseEarly;
			next.Add(() =>
			{
				callback(completed);
				OnVideoRewardedClosed?.Invoke();
			});
		}
	}
}
