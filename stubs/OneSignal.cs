// Stands in for the OneSignal push SDK and its MiniJSON helper (OneSignalPush.MiniJSON). No network: tags are
// kept in OneSignal.Tags, posted notifications in OneSignal.PostedNotifications; cleared by Engine.OnReset.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class OneSignal
{
	public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);
	public delegate void IdsAvailable(string playerID, string pushToken);
	public delegate void OnPostNotificationSuccess(Dictionary<string, object> response);
	public delegate void OnPostNotificationFailure(Dictionary<string, object> response);

	public static readonly Dictionary<string, string> Tags = new Dictionary<string, string>();
	public static readonly List<Dictionary<string, object>> PostedNotifications = new List<Dictionary<string, object>>();
	static string userId;

	static OneSignal()
	{
		Engine.OnReset += () => { Tags.Clear(); PostedNotifications.Clear(); userId = null; };
	}

	// Registers this device: from now on it has a player id and a push token.
	public static void Init(string appId, string googleProjectNumber, NotificationReceived inNotificationDelegate)
	{
		userId = userId ?? Guid.NewGuid().ToString("N");
	}

	public static void SendTag(string key, string value) => Tags[key] = value;

	public static void GetIdsAvailable(IdsAvailable inIdsAvailableDelegate) =>
		inIdsAvailableDelegate(userId, userId == null ? null : "push-" + userId);

	// Accepted when it is addressed to this device's player id.
	public static void PostNotification(Dictionary<string, object> data, OnPostNotificationSuccess inOnPostNotificationSuccess, OnPostNotificationFailure inOnPostNotificationFailure)
	{
		if (userId != null && data.TryGetValue("include_player_ids", out object ids) && ids is IEnumerable<string> players && players.Contains(userId))
		{
			PostedNotifications.Add(data);
			inOnPostNotificationSuccess?.Invoke(new Dictionary<string, object> { { "id", PostedNotifications.Count.ToString() }, { "recipients", 1 } });
		}
		else inOnPostNotificationFailure?.Invoke(new Dictionary<string, object> { { "errors", new List<string> { "All included players are not subscribed" } } });
	}
}

namespace OneSignalPush.MiniJSON
{
	public static class Json
	{
		public static string Serialize(object obj) => System.Text.Json.JsonSerializer.Serialize(obj);
	}
}
