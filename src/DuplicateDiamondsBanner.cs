using UnityEngine.UI;

/// <summary>
/// Offers a video that pays the diamonds taken in the run once more.
/// </summary>
public class DuplicateDiamondsBanner : BannerBase
{
    public Text diamondsLabel;

    public override bool ShouldShow()
    {
        return AdsController.instance.IsAdReady() && MenuManager.instance.runDiamonds > 0;
    }

    public override void OnShow(VerticalLayoutGroup vlg)
    {
        diamondsLabel.text = "+" + MenuManager.instance.runDiamonds;
        base.OnShow(vlg);
    }

    public void OnClickWatch()
    {
        ShowVideo(() => VirtualCurrency.instance.OnAddCurrency(MenuManager.instance.runDiamonds));
    }
}
