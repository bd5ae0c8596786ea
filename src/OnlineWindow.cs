using UnityEngine;

/// <summary>
/// The online screen: after the name check it looks for an opponent under the finding banner.
/// </summary>
public class OnlineWindow : WindowBase
{
    public static OnlineWindow instance;
    public GameObject window;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// A guest name opens the name popup instead; an accepted name comes back here.
    /// </summary>
    public void StartOnline()
    {
        if (OnlineManager.instance.challengeState != OnlineManager.OnlineChallengeState.none)
            return;
        if (!EditNameWindow.instance.CheckName())
            return;
        window.SetActive(true);
        OnShowWindow();
        AddBanner(typeof(FindingOpponentBanner));
        OnlineManager.instance.FindOpponent();
    }

    public void OnClickCancel()
    {
        OnlineManager.instance.CancelFinding();
        OnHideWindow();
        MusicManager.instance.FadeToMenu();
    }

    public override void OnHideWindow()
    {
        base.OnHideWindow();
        window.SetActive(false);
    }
}
