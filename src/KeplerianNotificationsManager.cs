/*
 * Schedules local notifications for the free chest and the video chests. Each scheduled id is
 * stored in PlayerPrefs, so the next call cancels the earlier notification before scheduling
 * again. This keeps at most one pending notification per stored key.
 */
using UnityEngine;
using Assets.SimpleAndroidNotifications;
using System;
using I2.Loc;

public class KeplerianNotificationsManager : MonoBehaviour {

	public static KeplerianNotificationsManager instance;

	/// <summary>
	/// Extra seconds added to the free-chest delay for the reminder; 3600 is one hour.
	/// </summary>
	public int addDelayTime = 3600;
	void Awake () 
	{
		instance = this;
	}

	public void ProgramNotificationFreeChest(double seconds)
	{
		// Fires after the given number of seconds: 7200 gives a two-hour delay, and the reminder
		// then comes at 10800.
		NotificationParams nparams = new NotificationParams
		{
			Id = NotificationIdHandler.GetNotificationId(),
			Delay = TimeSpan.FromSeconds(seconds),
			LargeIcon = "app_icon",
			Title = LocalizationManager.GetTranslation("notification_title_freechest"),
			Message = LocalizationManager.GetTranslation("notification_body_freechest")
		};

		if (PlayerPrefs.HasKey("freechestid"))
		{
			NotificationManager.Cancel(PlayerPrefs.GetInt("freechestid"));
		}

		int id = NotificationManager.SendCustom(nparams);
		PlayerPrefs.SetInt("freechestid",id);

		// Delayed by one hour
		NotificationParams nparamsDelayed = new NotificationParams
		{
			Id = NotificationIdHandler.GetNotificationId(),
			Delay = TimeSpan.FromSeconds(seconds + addDelayTime),
     		Title = LocalizationManager.GetTranslation("notification_title_reminder"),
   			Message = LocalizationManager.GetTranslation("notification_body_freechest")
        };

		if (PlayerPrefs.HasKey("freechestdelayedid"))
		{
			NotificationManager.Cancel(PlayerPrefs.GetInt("freechestdelayedid"));
		}

		id = NotificationManager.SendCustom(nparamsDelayed);
		PlayerPrefs.SetInt("freechestdelayedid",id);
		// Clears notifications already shown in the tray, after both new ones have been scheduled.
		NotificationManager.CancelAllDisplayed();
	}


	public void ProgramNotificationVideoChests(double seconds)
	{
		NotificationParams nparams = new NotificationParams
		{
			Id = NotificationIdHandler.GetNotificationId(),
			Delay = TimeSpan.FromSeconds(seconds),
			LargeIcon = "app_icon",
			Title = LocalizationManager.GetTranslation("notification_title_newchests"),
			Message = LocalizationManager.GetTranslation("notification_body_newchests")
		};

		if (PlayerPrefs.HasKey("videochestid"))
		{
			NotificationManager.Cancel(PlayerPrefs.GetInt("videochestid"));
		}

		int id = NotificationManager.SendCustom(nparams);
		PlayerPrefs.SetInt("videochestid",id);
		// Follows the same cancel-then-send pattern as the free chest, but with a single
		// notification and no reminder.
		NotificationManager.CancelAllDisplayed();
	}

}
