using UnityEngine.UI;

/// <summary>
/// After a lost skin challenge, offers the same skin again for a video: the run restarts as a
/// skin challenge.
/// </summary>
public class SkinOfferChallengeBanner : BannerBase
{
    public Text skinLabel;

    public override bool ShouldShow()
    {
        MarketItemInfo item = TaskController.instance.currentItemChallengue;
        return AdsController.instance.IsAdReady() && item != null && !item.unlocked;
    }

    public override void OnShow(VerticalLayoutGroup vlg)
    {
        skinLabel.text = TaskController.instance.currentItemChallengue.name;
        base.OnShow(vlg);
    }

    public void OnClickWatch()
    {
        ShowVideo(RepeatChallenge);
    }

    void RepeatChallenge()
    {
        FinishWindow.instance.OnHideWindow();
        FinishController.instance.OnRestart();
        VariablesGenerales.gameType = GameType.SkinChallenge;
    }
}
