/*
 * Runs the end-of-game panel. OnFinish hides the recording button and starts ShowFinishPanels.
 * After a short delay, that coroutine picks at most three widgets in a fixed priority order and
 * fills free slots with rewarded-video widgets when an ad is ready. It then slides each widget
 * into its slot before showing the HUD options. CloseFinishPanels stops that coroutine, closes the
 * same chosen widgets and, on restart, fades out and restarts the game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Serializable wrapper so the slot positions can be edited as a list in the inspector;
/// ShowFinishPanels hands the entry for slot i to the i-th chosen widget.
/// </summary>
[System.Serializable]
public class WidgetPosition
{
    public Vector3 widgetPosition;
}

public class FinishController : MonoBehaviour
{
    public static FinishController instance;

    public enum videoType
    {
        unity,
        fyber,
        none
    }

    public videoType curVideoType;
    public List<WidgetBehaviour> widgets;
    /// <summary>
    /// Indexed by slot number, so it needs an entry for every widget ShowFinishPanels can pick,
    /// which is at most three.
    /// </summary>
    public List<WidgetPosition> widgetPositions;
    public UITexture picTex;
    public GameObject photoWidget;
    public List<WidgetBehaviour> videoWidgets;
    public WidgetBehaviour installGameWidget;
    public WidgetBehaviour everyPlayWidget;
    public WidgetBehaviour bestScoreWidget;
    public WidgetBehaviour rateGameWidget;
    public WidgetBehaviour iapWidget;
    public WidgetBehaviour giftWidget;
    public List<WidgetBehaviour> currentWidgets;
    [HideInInspector]
    public float widgetAppearTime = 0.3f;
    [HideInInspector]
    public float widgetDisappearTime = 0.4f;
    private void Awake()
    {
        instance = this;
        currentWidgets = new List<WidgetBehaviour>();
    }

    public void OnFinish()
    {
        NGUITools.SetActive(EveryPlayController.instance.recordButton, false);
        EveryPlayController.instance.OnFinishGame();

        // Started by name so that CloseFinishPanels can stop it with
        // StopCoroutine("ShowFinishPanels") if the player restarts while widgets are still
        // appearing.
        StartCoroutine("ShowFinishPanels");


    }

    public void ShowPhoto()
    {
    }

    public void OnRestart()
    {
        StartCoroutine("CloseFinishPanels", true);
    }

    public IEnumerator ShowFinishPanels()
    {
        curVideoType = videoType.none;
        yield return new WaitForSeconds(0.3f);
        currentWidgets.Clear();

        // Best score, recording and gift widgets are tried first and unconditionally; MayShow can
        // have side effects, since the gift widget creates its timer the first time it is asked.
        if (bestScoreWidget.MayShow())
        {
            currentWidgets.Add(bestScoreWidget);


        }
        if (everyPlayWidget.MayShow())
        {
            currentWidgets.Add(everyPlayWidget);

        }
        if (giftWidget.MayShow())
        {
            currentWidgets.Add(giftWidget);

        }
        // Each later candidate is tried only while at most two slots are filled. Example: best
        // score and gift both show (2), so rate is tried; if it shows, the count is 3 and every
        // later candidate is skipped.
        if (currentWidgets.Count <= 2)
        {
            if (rateGameWidget.MayShow())
                currentWidgets.Add(rateGameWidget);
        }
        if (currentWidgets.Count <= 2)
        {
            if (iapWidget.MayShow())
                currentWidgets.Add(iapWidget);
        }
        if (currentWidgets.Count <= 2)
        {
            foreach (WidgetBehaviour wb in widgets)
            {
                if (wb.MayShow())
                {
                    currentWidgets.Add(wb);
                }
                if (currentWidgets.Count > 2)
                {
                    break;
                }
            }
        }

        bool availableVid = false;
        if (UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideoZone"))
        {
            availableVid = true;
            curVideoType = videoType.unity;

        }


        // With an ad ready, free coins takes the next slot; a second video widget follows only if
        // a slot is still free. That widget is a challenge when the roll exceeds 0.5 or every skin
        // is bought, otherwise a skin prize.
        if (currentWidgets.Count <= 2 && availableVid)
        {
            currentWidgets.Add(videoWidgets.Find(v => v.GetComponent<VideoWidget>().bonusType == VideoWidget.BonusType.FreeCoins));
            if (currentWidgets.Count <= 2)
            {
                if (Random.value > 0.5f || MarketController.instance.HasAllSkinsBought())
                {
                    currentWidgets.Add(videoWidgets.Find(v => v.GetComponent<VideoWidget>().bonusType == VideoWidget.BonusType.Challenge));
                }
                else
                {
                    currentWidgets.Add(videoWidgets.Find(v => v.GetComponent<VideoWidget>().bonusType == VideoWidget.BonusType.WinSkin));
                }
            }
        }

        int i = 0;
        foreach (WidgetBehaviour wb in currentWidgets)
        {
            AudioManager.instance.PlayClip("hud", "slotDecided");
            // Each widget gets the slot matching its list order, 0.4 s apart.
            wb.ShowWidget(widgetPositions[i]);
            yield return new WaitForSeconds(0.40f);
            i++;
        }

        HUDController.instance.ShowOptions();

    }
    public void ShowWidgets(bool set)
    {
        foreach (WidgetBehaviour wb in currentWidgets)
        {
            NGUITools.SetActive(wb.gameObject, set);
        }
    }
    public IEnumerator CloseFinishPanels(bool restart)
    {
        StopCoroutine("ShowFinishPanels");
        foreach (WidgetBehaviour wb in currentWidgets)
        {
            // Widgets that refuse to close are left as they are and cost one frame instead of the
            // 0.1 s stagger.
            if (wb.MayClose())
            {
                wb.CloseWidget();
                yield return new WaitForSeconds(0.1f);
            }
            else
            {
                yield return null;
            }
        }

        HUDController.instance.CloseOptions();
        if (!restart)
            yield break;

        TransitionController.instance.FadeOut(0.5f);
        // The restart is invoked after 0.5 s, the same length as the fade.
        GameController.instance.Invoke("OnRestartGame", 0.5f);
    }

    public void OnClickPlayButton(){
		VariablesGenerales.gameType = GameType.Normal;

        ForcedVideoAdsController.instance.ShowAd();
        instance.OnRestart();
    }
}
