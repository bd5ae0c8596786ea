/*
 * Switches the market table to this button's skin type when clicked.
 */
using UnityEngine;

public class SectionButtonController : MonoBehaviour
{
    public MarketController.skinTypes skinType;

    public void OnClickSkinTypeButton(GameObject b)
    {
        MarketTableController.instance.ChangeSection(b, skinType);
    }
}
