/*
 * Shows a gift panel on the finish screen that counts down to the next free gift. The finish time
 * is stored as text in PlayerPrefs; MayShow creates it on first use and offers the widget when
 * under 900 seconds remain. ConfigWindow either shows the take button at once or starts
 * TimerRoutine, which refreshes currentSeconds each frame, and OpenedBehaviour, which renders it
 * as mm:ss and reveals the button at zero. Opening the gift advances the gift index and stores a
 * new finish time using the next duration.
 */
using UnityEngine;
using System.Collections;

public class GiftWidget : WidgetBehaviour
{
    public const int giftTimeInSecondsToShowPanel = 900;
    public UILabel giftTimerLabel;
    public UILabel takeLabel;
    public UILabel infoLabel;
    private float currentSeconds;
    public GameObject giftButton;
    public int[] giftTimesInSeconds;
    public static GiftWidget instance;
    public GameObject giftPanel;
    public int currentGiftID;
	public System.DateTime lastTime;
    private void Awake()
    {
        instance = this;
        LoadCurrentGiftID();
    }

    public override void CloseWidget()
    {
        NGUITools.SetActive(giftPanel, false);
        StopCoroutine("TimerRoutine");
        StopCoroutine("OpenedBehaviour");
		
    }

    public void SetCurrentGiftID(int newID)
    {
        // Indices past the end are ignored, so the index stays on the last entry and later gifts
        // reuse its duration. Example: with three durations and index 2, asking for 3 leaves it at
        // 2.
        if (newID < giftTimesInSeconds.Length)
        {
            currentGiftID = newID;
            PlayerPrefs.SetInt("giftID", currentGiftID);
        }
    }

    public void LoadCurrentGiftID()
    {
        // A missing key reads as 0, the first duration.
        currentGiftID = PlayerPrefs.GetInt("giftID");
    }

    public override void ShowWidget(WidgetPosition wPosition)
    {
        NGUITools.SetActive(giftPanel, true);
        base.ShowWidget(wPosition);
        ConfigWindow();
    }

    public override bool MayShow()
    {
        if (PlayerPrefs.GetInt("GiftEnabled", 1) == 1)
        {
            if (!PlayerPrefs.HasKey("GiftFinishTime"))
            {
                InitializeGift();
            }
            lastTime = System.DateTime.Parse(PlayerPrefs.GetString("GiftFinishTime"));
            // Negative values mean the gift is already due, so they also pass. Example: 600
            // seconds left shows the widget, 1200 does not.
            if (GetLeftSeconds() < giftTimeInSecondsToShowPanel)
            {
                return true;
            }
        }
        return false;
    }

	public int GetLeftSeconds()
	{
		return (int)(lastTime - UnbiasedTime.Instance.Now()).TotalSeconds;
	}

    public void ConfigWindow()
    {
        lastTime = System.DateTime.Parse(PlayerPrefs.GetString("GiftFinishTime"));
        Debug.Log("config window");
        int leftSeconds = GetLeftSeconds();
        NGUITools.SetActive(giftTimerLabel.gameObject, leftSeconds > 0);
        NGUITools.SetActive(infoLabel.gameObject, leftSeconds > 0);
        NGUITools.SetActive(giftButton, leftSeconds <= 0);
        NGUITools.SetActive(takeLabel.gameObject, leftSeconds <= 0);
        if (leftSeconds > 0)
        {
            StartCoroutine("TimerRoutine");
            StartCoroutine("OpenedBehaviour");
        }
    }

    public IEnumerator OpenedBehaviour()
    {
        int minutes = 0;
        int seconds = 0;
        yield return null;
        while (currentSeconds > 0)
        {
            // Example: 125 seconds gives minutes 2 and seconds 5, shown as 02:05.
            seconds = Mathf.RoundToInt(currentSeconds % 60);

            System.TimeSpan ts = new System.TimeSpan(0, Mathf.FloorToInt(currentSeconds / 60), seconds);
            giftTimerLabel.text = ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00");
            yield return null;
        }

        NGUITools.SetActive(giftButton, true);
        NGUITools.SetActive(takeLabel.gameObject, true);
        NGUITools.SetActive(infoLabel.gameObject, false);
        NGUITools.SetActive(giftTimerLabel.gameObject, false);

    }

    public IEnumerator TimerRoutine()
    {
		lastTime = System.DateTime.Parse(PlayerPrefs.GetString("GiftFinishTime"));
		currentSeconds = GetLeftSeconds();
        while (currentSeconds > 0)
        {
			currentSeconds = GetLeftSeconds();
            yield return null;
        }
    }

    public void OnOpenGift()
    {
        

        // The index is advanced before the duration is read, so currentSeconds and the stored
        // finish time both use the next gift's duration.
        SetCurrentGiftID(currentGiftID + 1);
        FinishController.instance.ShowWidgets(false);
        HUDController.instance.options.CloseWidget();


        TaskController.instance.ClickOpenPresent();
        currentSeconds = giftTimesInSeconds[currentGiftID];


        InitializeGift();

    }

    public void InitializeGift()
    {
        // Stores the finish time as DateTime text, read back with DateTime.Parse elsewhere, and
        // schedules a push notification for the same moment.
        PlayerPrefs.SetString("GiftFinishTime", (UnbiasedTime.Instance.Now() + new System.TimeSpan(0, 0, giftTimesInSeconds[currentGiftID])).ToString());
        OneSignalController.instance.PostNotification(giftTimesInSeconds[currentGiftID]);
    }
}
