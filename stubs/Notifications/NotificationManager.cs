// Stands in for the local notifications plugin (Assets.SimpleAndroidNotifications): NotificationManager,
// NotificationParams and NotificationIcon. The device's scheduler keeps (and prints) what is scheduled, one
// per Id, until CancelAll.
// Host's part: Scheduled is what the scheduler holds; Host.Reset empties it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
	public enum NotificationIcon { Bell }

	public class NotificationParams
	{
		public int Id;
		public TimeSpan Delay;
		public string Title;
		public string Message;
		public string Ticker;
		public bool Sound;
		public bool Vibrate;
		public bool Light;
		public NotificationIcon SmallIcon;
		public Color SmallIconColor;
		public string LargeIcon;
	}

	public static class NotificationManager
	{
		public static readonly List<NotificationParams> Scheduled = new List<NotificationParams>();

		static NotificationManager()
		{
			Host.OnReset += () => Scheduled.Clear();
		}

		public static void SendCustom(NotificationParams notificationParams)
		{
			Scheduled.RemoveAll(n => n.Id == notificationParams.Id);
			Scheduled.Add(notificationParams);
			Debug.Log("[notification " + notificationParams.Id + " in " + notificationParams.Delay + "] " + notificationParams.Title + ": " + notificationParams.Message);
		}

		public static void CancelAll()
		{
			Scheduled.Clear();
			Debug.Log("[notifications] all cancelled");
		}
	}
}
