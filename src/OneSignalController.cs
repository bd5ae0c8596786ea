/*
 * Sets up OneSignal push notifications once for the whole game and schedules the gift-ready
 * notification. Awake initializes the service and resets two tags. PostNotification asks for the
 * device ids and, if a push token exists, posts a notification to this device, delivered the given
 * number of seconds later.
 */
using System.Collections.Generic;
using UnityEngine;
using OneSignalPush.MiniJSON;



public class OneSignalController : MonoBehaviour
{
    public static OneSignalController instance;
    private string extraMessage = string.Empty;
    private static string oneSignalDebugMessage;

    /// <summary>
    /// Notification callback passed to OneSignal.Init; tags the player with the text of the
    /// message.
    /// </summary>
    static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
    {
        OneSignal.SendTag("pushOpened", message);
    }

    void Awake()
    {
        instance = this;
        // Kept across scene loads so the single init and the static instance stay valid.
        DontDestroyOnLoad(gameObject);
        OneSignal.Init(
            "YOUR_ONESIGNAL_APP_ID", // Fill in with your OneSignal AppId.
            "YOUR_GOOGLE_PROJECT_NUMBER", // Fill in with your Google Project number if you are targeting Android.
            HandleNotification);
        OneSignal.SendTag("VideoForEdit", "0");
        OneSignal.SendTag("VideoCountLastSession", "0");
    }

    public void PostNotification(int seconds)
    {
        OneSignal.GetIdsAvailable((userId, pushToken) =>
        {
            // A null push token means the device is not registered, so nothing is posted.
            if (pushToken != null)
            {
                var notification = new Dictionary<string, object>();
                notification["contents"] = new Dictionary<string, string>()
                {
                    {"en", "Hey! Come and take your gift!"}
                };

                notification["include_player_ids"] = new List<string>() { userId };
                // The delivery time is now plus the delay, converted to UTC. Example: a 900-second
                // delay sends it 15 minutes from now.
                notification["send_after"] = UnbiasedTime.Instance.Now().ToUniversalTime().AddSeconds(seconds).ToString("U");
                extraMessage = "Posting test notification now.";
                OneSignal.PostNotification(notification,
                (Dictionary<string, object> responseSuccess) =>
                {
                    extraMessage = "Notification posted successful! Delayed by about " + seconds + " seconds to give you time to press the home button to see a notification vs an in-app alert.\n" + Json.Serialize(responseSuccess);
                }, (Dictionary<string, object> responseFailure) =>
                {
                    extraMessage = "Notification failed to post:\n" + Json.Serialize(responseFailure);
                });
            }
            else
            {
                extraMessage = "ERROR: Device is not registered.";
            }
            
        });
    }
}
