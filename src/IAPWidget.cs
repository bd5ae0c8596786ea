/*
 * Offers a random diamond pack on the finish screen and forwards a purchase of it to IAPManager.
 */
using UnityEngine;

public class IAPWidget : WidgetBehaviour
{
    public GameObject purchaseButton;
    public UILabel priceLbl;
    public UILabel infoLabel;
    public UILabel boughtLabel;
    public UILabel diamondsQuantityLabel;
    public int curIAP;

    public override void ShowWidget()
    {
        base.ShowWidget();
    }

    public override void ShowWidget(WidgetPosition wPosition)
    {
        base.ShowWidget(wPosition);
        ConfigWidget();
    }

    public override void CloseWidget()
    {
        base.CloseWidget();
    }

    public override bool MayShow()
    {
        // Needs currency below 300 and at least 10 plays, and must pass a 40% roll (Random.value
        // above 0.6).
        if (VirtualCurrency.instance.currency < 300 && Random.value > 0.6f && GameController.instance.totalPlayTimes >= 10)
        {
            return true;
        }
        return false;
    }

    public override bool MayClose()
    {
        return base.MayClose();
    }

    public void PurchaseDiamonds()
    {
        OneSignal.SendTag("ClickedPurchaseDiamonds", "true");
        // curIAP is the pack chosen in ConfigWidget; any other value does nothing.
        if (curIAP == 1)
        {
            IAPManager.instance.BuyFirst();
        }
        else if (curIAP == 2)
        {
            IAPManager.instance.BuySecond();
        }
        else if (curIAP == 3)
        {
            IAPManager.instance.BuyThird();
        }

    }

    /// <summary>
    /// Swaps the offer for the bought label and hides the button so the pack cannot be bought again
    /// from this panel.
    /// </summary>
    public void OnPurchased()
    {
        NGUITools.SetActive(infoLabel.gameObject, false);
        NGUITools.SetActive(boughtLabel.gameObject, true);
        NGUITools.SetActive(purchaseButton, false);

    }

    public void ConfigWidget()
    {

        NGUITools.SetActive(infoLabel.gameObject, true);
        NGUITools.SetActive(boughtLabel.gameObject, false);
        NGUITools.SetActive(purchaseButton, true);

        // Integer Random.Range excludes its upper bound, so this yields 1, 2 or 3.
        curIAP = Mathf.RoundToInt(Random.Range(1, 4));

        // Reads the localized price of the matching store product, so Purchaser must have finished
        // initializing before this widget is shown.
        priceLbl.text = Purchaser.m_StoreController.products.WithID("com.sybevel.ccdiamonds" + curIAP.ToString()).metadata.localizedPriceString;
        if (curIAP == 1)
        {
            diamondsQuantityLabel.text = "400";
        }
        else if (curIAP == 2)
        {
            // Amounts use a dot as the thousands separator.
            diamondsQuantityLabel.text = "1.500";
        }
        else if (curIAP == 3)
        {
            diamondsQuantityLabel.text = "5.000";
        }
    }
}
