/*
 * Asks the player to rate the game until they press the rate button once.
 */
using UnityEngine;

public class RateWidget : WidgetBehaviour
{
    public GameObject rateButton;

    public override void ShowWidget()
    {
        base.ShowWidget();
    }

    public override void ShowWidget(WidgetPosition wPosition)
    {
        base.ShowWidget(wPosition);
    }

    public override void CloseWidget()
    {
        base.CloseWidget();
    }

    public override bool MayShow()
    {
        // Only for players who have not rated: either a best score of 50 or more, or bestScoreDone
        // set, at least 10 total plays and a passed 30% roll.
        if ((PlayerPrefs.GetInt("RateUs", 0) == 0 && ScoreManager.instance.bestScore >= 50) || 
            (PlayerPrefs.GetInt("RateUs", 0) == 0 && ScoreManager.instance.bestScoreDone && 
             PlayerPrefs.GetInt("PlaysTotalCount", 0) >= 10 && Random.value > (0.7f)))
        {
            return true;
        }
        return false;
    }

    public override bool MayClose()
    {
        return base.MayClose();
    }


    public void RateGame()
    {
        OneSignal.SendTag("ClickedRateUs", "true");

        // Marks the game as rated so MayShow never offers it again.
        PlayerPrefs.SetInt("RateUs", 1);
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.sybevel.crossycreeper"); 
        CloseWidget();
    }
}
