// Stands in for Simple Android Notifications (Assets.SimpleAndroidNotifications). No device tray: sent notices
// wait in NotificationManager.Scheduled until cancelled; a notice whose delay has passed on the device clock
// (UnbiasedTime) counts as displayed. Cleared by Engine.OnReset.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
	public class NotificationParams
	{
		public int Id;
		public TimeSpan Delay;
		public string Title, Message, LargeIcon;
	}

	public static class NotificationIdHandler
	{
		static int last;

		static NotificationIdHandler()
		{
			Engine.OnReset += () => last = 0;
		}

		public static int GetNotificationId() => ++last;
	}

	public static class NotificationManager
	{
		public static readonly List<NotificationParams> Scheduled = new List<NotificationParams>();
		static readonly Dictionary<NotificationParams, DateTime> due = new Dictionary<NotificationParams, DateTime>();

		static NotificationManager()
		{
			Engine.OnReset += () => { Scheduled.Clear(); due.Clear(); };
		}

		public static int SendCustom(NotificationParams notificationParams)
		{
			Scheduled.Add(notificationParams);
			due[notificationParams] = UnbiasedTime.Instance.Now() + notificationParams.Delay;
			return notificationParams.Id;
		}

		public static void Cancel(int id) => Remove(n => n.Id == id);

		public static void CancelAllDisplayed()
		{
			DateTime now = UnbiasedTime.Instance.Now();
			Remove(n => due[n] <= now);
		}

		static void Remove(Predicate<NotificationParams> match)
		{
			foreach (NotificationParams n in Scheduled.FindAll(match))
			{
				Scheduled.Remove(n);
				due.Remove(n);
			}
		}
	}
}
