/*
 * On show, writes both players' progress into the label, own first, plays the "confeti" clip, then
 * runs the base show.
 */
using UnityEngine.UI;

public class WinOnlineChallengeBanner : BannerBase
{
    public Text scoreLabel;

    public override void OnShow(VerticalLayoutGroup vlg)
    {
        scoreLabel.text = OnlineManager.instance.yourPlayer.progress + " - " + OnlineManager.instance.opponentPlayer.progress;
        AudioManager.instance.PlayClip("hud", "confeti");
        base.OnShow(vlg);
    }
}
