/*
 * Builds the end-of-game screen for each mode. OnFinishGeneral is the shared step: it hides old
 * banners, shows the window, stops music, disables the camera, hides pause and the tutorial hand,
 * sets the Finished state and resets the special power. Each mode's handler then adds its own
 * banners. Online games compare progress, record mode checks score, mission and diamond banners,
 * and skin challenges add a failed or completed banner. Most paths finish with AddGiftsBanners.
 * BackToMenuGeneral undoes the match setup, returns to the Normal game type and reinitialises the
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FinishWindow : WindowBase
{
    public static FinishWindow instance;
    public GameObject window;
    public GameObject finishOpacity; //fondo oscuro
    public GameObject skinChallengeButton;


    void Awake()
    {
        instance = this;
    }


    public override void OnShowWindow()
    {
        base.OnShowWindow();
    }


    /// <summary>
    /// Online cleanup runs first: user data is refreshed, the challenge state is cleared to none,
    /// and both emoji bubbles and the bar are hidden. Only after that does the shared finish step
    /// run.
    /// </summary>
    public void OnFinishOnline()
    {
        OnlineManager.instance.GetUserData();
        GameController.instance.gState = GameController.GameState.Finished;
        OnlineManager.instance.challengeState = OnlineManager.OnlineChallengeState.none;
        SpecialHabilitiesManager.instance.OnLost();
        HUDController.instance.OnOnlineChallengeFinished();
        SpecialHabilitiesManager.instance.GetPower(PlayersManager.instance.player).ResetPower();
        GAController.instance.OnFinishPlay(GameType.OnlineChallenge);
        EmojisManager.instance.DisableSentEmoji();
        EmojisManager.instance.DisableReceivedEmoji();
        EmojisManager.instance.HideBar();
        OnFinishGeneral();

        // The result comes from comparing progress alone. For example, 12 against 9 gives a win, 9
        // against 12 a loss and 9 against 9 a draw.
        if (OnlineManager.instance.yourPlayer.progress == OnlineManager.instance.opponentPlayer.progress)
        {
            AddBanner(typeof(DrawOnlineChallengeBanner));
        }
        else
        if (OnlineManager.instance.yourPlayer.progress > OnlineManager.instance.opponentPlayer.progress)
        {
            AddBanner(typeof(WinOnlineChallengeBanner));
        }
        else
        {
            AddBanner(typeof(LostOnlineChallengeBanner));
        }

        AddGiftsBanners();

    }

    public override void OnHideWindow()
    {
        base.OnHideWindow();
        window.SetActive(false);
    }

    public void OnClickBackToMenu()
    {
        BackToMenuGeneral();
        MenuManager.instance.ShowMenu(0);
        MusicManager.instance.FadeToMenu();
    }

    public void BackToMenuGeneral()
    {

        // The game type resets before the scene is rebuilt, and InitScene runs last, after the
        // window and the finish panels are closed.
        VariablesGenerales.gameType = GameType.Normal;

        PlayersManager.instance.opponent.gameObject.SetActive(false);
        StartOnlineWindow.instance.HidePlayingUI();
        GAController.instance.OnTutorialStep(3, "6");
        OnHideWindow();
        // The coroutine is started by name on FinishController, so it runs there rather than on
        // this window.
        FinishController.instance.StartCoroutine("CloseFinishPanels", false);
        GameController.instance.InitScene();
    }

    public void ShowSkinChallengeButton()
    {

        // The button is interactable only when an ad is ready and at least one skin is still
        // unbought. If no ad is ready, it stays disabled whatever the skins.
        if (AdsController.instance.IsAdReady())
        {
            if (MarketController.instance.HasAllSkinsBought())
            {
                skinChallengeButton.GetComponent<Button>().interactable = false;
            }
            else
            {
                skinChallengeButton.GetComponent<Button>().interactable = true;
            }
        }
        else
        {
            skinChallengeButton.GetComponent<Button>().interactable = false;
        }
    }


    public void OnFinishRecordMode()
    {
        OnFinishGeneral();

        if (ScoreManager.instance.NewScore())
        {
            AddBanner(typeof(NewRecordBanner));
        }



        if (MissionsManager.instance.CheckMissionCompleted())
        {
            AddBanner(typeof(CompletedHistoryQuestBanner));
            // The prize is looked up by the position of currentMissionData in the missions list,
            // and that happens before UnlockNextMission runs.
            VirtualCurrency.instance.OnAddCurrency(MissionsManager.instance.data.GetPrizeByMission(MissionsManager.instance.data.missions.IndexOf(MissionsManager.instance.currentMissionData)));
            MissionsManager.instance.UnlockNextMission();
            // && binds tighter than ||, so the test reads (currentMission > 0 and a multiple of
            // 10) or exactly 2. It is checked after UnlockNextMission. For example, 20 and 2 pass,
            // and 0 and 12 fail.
            if (MissionsManager.instance.currentMission > 0 && MissionsManager.instance.currentMission % 10 == 0 || MissionsManager.instance.currentMission == 2)
            {
                if (FinishController.instance.rateGameWidget.MayShow())
                    FinishController.instance.rateGameWidget.ShowWidget(FinishController.instance.widgetPositions[0]);
            }

        }

        // When the duplicate-diamonds banner shows, only the free-diamonds banner may follow it.
        // AddGiftsBanners, and with it the video gift check, is skipped on that path.
        if (BannersManager.instance.GetBanner(typeof(DuplicateDiamondsBanner)).ShouldShow())
        {
            AddBanner(typeof(DuplicateDiamondsBanner));
            if (BannersManager.instance.GetBanner(typeof(TakeFreeDiamondsBanner)).ShouldShow())
            {
                AddBanner(typeof(TakeFreeDiamondsBanner));
            }
        }
        else
        {
            AddGiftsBanners();
        }

        GAController.instance.OnFinishPlay(GameType.Normal);


    }


    /// <summary>
    /// Every finish path runs this first. It hides earlier banners before the window opens, so each
    /// mode's banners start from empty.
    /// </summary>
    public void OnFinishGeneral()
    {
        HideBanners();
        window.SetActive(true);

        MusicManager.instance.PlayMusic(false);

        CameraController.instance.cameraEnabled = false;

        PauseController.instance.ShowPause(false);
        GameController.instance.gState = GameController.GameState.Finished;
        TutorialHand.instance.SetHand(TutorialHand.handState.HIDDEN, HandPosition.CENTER, null);
        MenuManager.instance.currencyPanel.SetActive(true);
        MenuManager.instance.ResetCurrencyToFinishWindow();

        ShowSkinChallengeButton();
        SpecialHabilitiesManager.instance.OnLost();
        SpecialHabilitiesManager.instance.GetPower(PlayersManager.instance.player).ResetPower();

        GameController.instance.OnShownFinishBanners();
    }



    public void OnSkinChallengeFinished(bool completed)
    {

        OnFinishGeneral();
        // The skin-challenge path is the only one here that also calls the base OnShowWindow.
        base.OnShowWindow();

        if (!completed)
        {
            AddBanner(typeof(FailedSkinChallengeQuestBanner));

            // The skin offer is added only after a failed challenge, and only if its own
            // ShouldShow allows it.
            if (BannersManager.instance.GetBanner(typeof(SkinOfferChallengeBanner)).ShouldShow())
            {
                AddBanner(typeof(SkinOfferChallengeBanner));
            }

            AddGiftsBanners();
        }
        else
        {
            AddBanner(typeof(CompletedSkinChallengeQuestBanner));

            AddGiftsBanners();
        }

        GAController.instance.OnFinishPlay(GameType.SkinChallenge);
    }

    public void AddGiftsBanners()
    {

        // The two checks are independent, so both gift banners, one or neither may be added.
        if (BannersManager.instance.GetBanner(typeof(TakeFreeDiamondsBanner)).ShouldShow())
        {
            AddBanner(typeof(TakeFreeDiamondsBanner));
        }

        if (BannersManager.instance.GetBanner(typeof(TakeFreeDiamondsVideoBanner)).ShouldShow())
        {
            AddBanner(typeof(TakeFreeDiamondsVideoBanner));
        } 
    }

    public void OnOnlineChallengeFinished()
    {
        AudioManager.instance.PlayClip("hud", "bell");
        OnFinishOnline();
    }

    /// <summary>
    /// This path skips the bell but otherwise finishes the same way.
    /// </summary>
    public void OnOnlineChallengeFinishedByError()
    {
        OnFinishOnline();
    }
}
