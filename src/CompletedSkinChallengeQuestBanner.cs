using UnityEngine.UI;

/// <summary>
/// Names the skin won by a completed skin challenge.
/// </summary>
public class CompletedSkinChallengeQuestBanner : BannerBase
{
    public Text skinLabel;

    public override void OnShow(VerticalLayoutGroup vlg)
    {
        skinLabel.text = TaskController.instance.currentItemChallengue.name;
        base.OnShow(vlg);
    }
}
