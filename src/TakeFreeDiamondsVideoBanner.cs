/*
 * Counts the video chests taken in PlayerPrefs and frees them again by time. ShouldShow needs an
 * ad ready and ChestsLeft above zero. ChestsLeft also resets the count once the stored refill time
 * has passed. OnClickWatch hands TakeChest to ShowVideo. TakeChest adds the diamonds and raises
 * the count; on the round's last chest it stores the refill time and schedules the notice.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Video chests: chestsPerRound chests, each paid by a video. When all are taken a new round comes
/// refillSeconds later, and a notice says so.
/// </summary>
public class TakeFreeDiamondsVideoBanner : BannerBase
{
    public int rewardDiamonds = 20;
    public int chestsPerRound = 3;
    public int refillSeconds = 3600;
    public Text chestsLabel;

    public override bool ShouldShow()
    {
        return AdsController.instance.IsAdReady() && ChestsLeft() > 0;
    }

    public override void OnShow(VerticalLayoutGroup vlg)
    {
        chestsLabel.text = ChestsLeft() + "/" + chestsPerRound;
        base.OnShow(vlg);
    }

    int ChestsLeft()
    {
        int taken = PlayerPrefs.GetInt("videoChestsTaken", 0);
        // Example with 3 per round and 3 taken: before the stored time 0 are left and the banner
        // stays hidden; after it the saved count is zeroed and 3 are left, so this read also
        // writes PlayerPrefs.
        if (taken >= chestsPerRound && DateTime.Parse(PlayerPrefs.GetString("videoChestsTime")) <= UnbiasedTime.Instance.Now())
        {
            taken = 0;
            PlayerPrefs.SetInt("videoChestsTaken", 0);
        }
        return chestsPerRound - taken;
    }

    public void OnClickWatch()
    {
        ShowVideo(TakeChest);
    }

    void TakeChest()
    {
        VirtualCurrency.instance.OnAddCurrency(rewardDiamonds);
        int taken = PlayerPrefs.GetInt("videoChestsTaken", 0) + 1;
        PlayerPrefs.SetInt("videoChestsTaken", taken);
        if (taken < chestsPerRound) return;
        PlayerPrefs.SetString("videoChestsTime", (UnbiasedTime.Instance.Now() + TimeSpan.FromSeconds(refillSeconds)).ToString("o"));
        KeplerianNotificationsManager.instance.ProgramNotificationVideoChests(refillSeconds);
    }
}
