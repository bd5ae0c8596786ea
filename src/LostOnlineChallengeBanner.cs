/*
 * Finish banner for an online match: it fills in both players' progress, yours first, and the
 * opponent's name before BannerBase shows it.
 */
using UnityEngine.UI;

public class LostOnlineChallengeBanner : BannerBase
{
    public Text scoreLabel;
    public Text opponentLabel;

    public override void OnShow(VerticalLayoutGroup vlg)
    {
        scoreLabel.text = OnlineManager.instance.yourPlayer.progress + " - " + OnlineManager.instance.opponentPlayer.progress;
        opponentLabel.text = OnlineManager.instance.opponentPlayer.name;
        base.OnShow(vlg);
    }
}
