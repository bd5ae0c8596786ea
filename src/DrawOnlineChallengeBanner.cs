/*
 * A banner that only runs BannerBase's show logic, passing the vertical layout group straight
 * through.
 */
using UnityEngine;
using UnityEngine.UI;

public class DrawOnlineChallengeBanner : BannerBase
{

    public override void OnShow(VerticalLayoutGroup vlg)
    {
        base.OnShow(vlg);
        
    }

}
