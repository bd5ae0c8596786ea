/*
 * Banner whose reset handler restarts play through FinishController.OnRestart.
 */
using UnityEngine;
using UnityEngine.UI;

public class FailedSkinChallengeQuestBanner : BannerBase
{
    public Button repeatButton;


    public FailedSkinChallengeQuestBanner()
    {

    }

    public void ClickResetyQuest ()
    {
        FinishController.instance.OnRestart();
    }


}
