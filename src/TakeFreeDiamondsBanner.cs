using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The free chest: its diamonds can be taken once every waitSeconds, and a notice says when the
/// next one is ready.
/// </summary>
public class TakeFreeDiamondsBanner : BannerBase
{
    public int rewardDiamonds = 50;
    public int waitSeconds = 14400;
    public Text rewardLabel;

    public override bool ShouldShow()
    {
        return !PlayerPrefs.HasKey("freeChestTime") || DateTime.Parse(PlayerPrefs.GetString("freeChestTime")) <= UnbiasedTime.Instance.Now();
    }

    public override void OnShow(VerticalLayoutGroup vlg)
    {
        rewardLabel.text = "+" + rewardDiamonds;
        base.OnShow(vlg);
    }

    public void OnClickTake()
    {
        VirtualCurrency.instance.OnAddCurrency(rewardDiamonds);
        PlayerPrefs.SetString("freeChestTime", (UnbiasedTime.Instance.Now() + TimeSpan.FromSeconds(waitSeconds)).ToString("o"));
        KeplerianNotificationsManager.instance.ProgramNotificationFreeChest(waitSeconds);
        OnHide();
    }
}
