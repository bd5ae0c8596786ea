/*
 * Decides at each ShowAd call whether to force a video ad, using a percent chance kept in
 * PlayerPrefs under "adPercent". The object survives scene loads. After every ShowAd the chance is
 * saved, and it always stays between 0 and 100.
 */
using UnityEngine;

public class ForcedVideoAdsController : MonoBehaviour
{
    public static ForcedVideoAdsController instance;

    public int videosShown;
    public int forcedVideoCount;


    public int curPercent = 10;
    void Awake()
    {
        instance =this;
        DontDestroyOnLoad(this.gameObject);
    }

    void Start()
    {
        // On a first run the default of 10 is stored, so later reads find the key.
        if (PlayerPrefs.HasKey("adPercent"))
        {
            curPercent = PlayerPrefs.GetInt("adPercent");
        }
        else
        {
            PlayerPrefs.SetInt("adPercent", 10);
            curPercent = 10;
        }
    }



    public void OnVideoShown()
    {
        videosShown++;

        // A forced video lowers the chance by 80. For example, 90 becomes 10, and 50 falls to -30,
        // which clamps to 0.
        curPercent -= 80;
        curPercent = Mathf.Clamp(curPercent, 0, 100);
    }


    public void ShowAd()
    {
        // A forced video plays when the roll falls under curPercent; each play without one raises it by 10.
        if (Random.Range(0, 100) < curPercent && UnityEngine.Advertisements.Advertisement.IsReady("video"))
        {
            forcedVideoCount++;
            UnityEngine.Advertisements.Advertisement.Show("video", new UnityEngine.Advertisements.ShowOptions());
            OnVideoShown();
        }
        else curPercent = Mathf.Clamp(curPercent + 10, 0, 100);
        PlayerPrefs.SetInt("adPercent", curPercent);
    }

}
