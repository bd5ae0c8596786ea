/*
 * Result widget that MayShow offers only when ScoreManager flags a new best score; both ShowWidget
 * overloads copy currentScore into the label before the base class shows it.
 */
using UnityEngine;

public class BestScoreWidget : WidgetBehaviour
{
    public UILabel scoreLabel;

    public override void ShowWidget(WidgetPosition wPosition)
    {
        ConfigWindow();
        base.ShowWidget(wPosition);

    }

    public override void ShowWidget()
    {
        ConfigWindow();
        base.ShowWidget();
    }

    public override void CloseWidget()
    {
        base.CloseWidget();
    }

    public override bool MayShow()
    {
        if (ScoreManager.instance.bestScoreDone) return true;
        return false;
    }

    public void ConfigWindow()
    {
        scoreLabel.text = ScoreManager.instance.currentScore.ToString();
    }


}
