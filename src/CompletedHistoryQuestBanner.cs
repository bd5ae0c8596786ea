using UnityEngine.UI;

/// <summary>
/// Shows the prize of the completed quest; FinishWindow adds it before the next quest is unlocked.
/// </summary>
public class CompletedHistoryQuestBanner : BannerBase
{
    public Text prizeLabel;

    public override void OnShow(VerticalLayoutGroup vlg)
    {
        MissionsHolder data = MissionsManager.instance.data;
        prizeLabel.text = "+" + data.GetPrizeByMission(data.missions.IndexOf(MissionsManager.instance.currentMissionData));
        base.OnShow(vlg);
    }
}
