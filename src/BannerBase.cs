using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using DG.Tweening;

/// <summary>
/// A banner of a window. BannersManager keeps one of each type; OnShow puts it last in the
/// window's layout group and pops it in.
/// </summary>
public class BannerBase : MonoBehaviour
{
    public GameObject button;

    public virtual void OnShow(VerticalLayoutGroup vlg)
    {
        transform.SetParent(vlg.transform, false);
        transform.SetAsLastSibling();
        gameObject.SetActive(true);
        transform.DOKill(true);
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, 0.25f);
    }

    public virtual void OnHide()
    {
        transform.DOKill(true);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// By default a banner may show while it is not already on screen.
    /// </summary>
    public virtual bool ShouldShow()
    {
        return !gameObject.activeSelf;
    }

    /// <summary>
    /// Plays a rewarded video; only a video watched to the end calls onWatched, then the banner
    /// goes away.
    /// </summary>
    protected void ShowVideo(Action onWatched)
    {
        Advertisement.Show("rewardedVideoZone", new ShowOptions
        {
            resultCallback = result =>
            {
                if (result != ShowResult.Finished) return;
                ForcedVideoAdsController.instance.OnVideoShown();
                onWatched();
                OnHide();
            }
        });
    }
}
