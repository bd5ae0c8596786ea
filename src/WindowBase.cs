using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the later screens: a window stacks the banners it adds in its layout group, in the
/// order they were added, until HideBanners takes them all down.
/// </summary>
public class WindowBase : MonoBehaviour
{
    public VerticalLayoutGroup bannersLayout;
    public List<BannerBase> currentBanners = new List<BannerBase>();

    public virtual void OnShowWindow()
    {
        AudioManager.instance.PlayClip("hud", "openPopUp");
        GoogleAnalyticsV4.instance.LogScreen(GetType().Name);
    }

    public virtual void OnHideWindow()
    {
        HideBanners();
    }

    public void AddBanner(Type type)
    {
        BannerBase banner = BannersManager.instance.GetBanner(type);
        banner.OnShow(bannersLayout);
        currentBanners.Add(banner);
    }

    public void HideBanners()
    {
        foreach (BannerBase banner in currentBanners)
        {
            banner.OnHide();
        }
        currentBanners.Clear();
    }
}
