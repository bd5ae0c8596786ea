using UnityEngine.UI;

/// <summary>
/// Shows the new best score at the finish of a record run.
/// </summary>
public class NewRecordBanner : BannerBase
{
    public Text scoreLabel;

    public override void OnShow(VerticalLayoutGroup vlg)
    {
        scoreLabel.text = ScoreManager.instance.bestScore.ToString();
        AudioManager.instance.PlayClip("hud", "confeti");
        base.OnShow(vlg);
    }
}
