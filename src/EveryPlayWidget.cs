/*
 * Widget offered only once EveryPlayController.hasRecorded is set; its watch button opens
 * Everyplay's sharing modal.
 */
using UnityEngine;

public class EveryPlayWidget : WidgetBehaviour
{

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
        if (EveryPlayController.instance.hasRecorded)
            return true;
        else return false;
    }


    public void OnWatchButtonClick()
    {
        Everyplay.ShowSharingModal();
    }
}
