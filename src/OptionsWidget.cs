/*
 * Shows or hides a group of option buttons one after another, 0.05 s apart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OptionsWidget : WidgetBehaviour
{
    public List<WidgetBehaviour> widgets;

    public override void ShowWidget()
    {
        foreach (WidgetBehaviour wb in widgets)
        {
            // Colliders are enabled before the buttons appear so they can be pressed.
            wb.GetComponent<BoxCollider>().enabled = true;
        }
        StartCoroutine("ShowRoutine", true);
    }

    public IEnumerator ShowRoutine(bool show)
    {
        foreach (WidgetBehaviour wb in widgets)
        {
            if (show)
            {
                wb.ShowWidget();
            }
            else
            {
                wb.CloseWidget();
            }
            yield return new WaitForSeconds(0.05f);
        }
    }

    public override void CloseWidget()
    {

        foreach (WidgetBehaviour wb in widgets)
        {
            // Colliders are turned off first so the buttons cannot be pressed while sliding out.
            wb.GetComponent<BoxCollider>().enabled = false;
        }
        StartCoroutine("ShowRoutine", false);
    }

    public override bool MayShow()
    {
        return true;
    }
}
