/*
 * Singleton assigned in Awake that reports whether Unity Ads has a video ready in the
 * rewardedVideoZone placement.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsController : MonoBehaviour
{
    public static AdsController instance;

    void Awake()
    {
        instance = this;
    }


    // Use this for initialization
    void Start()
    {
    }

    public bool IsAdReady()
    {
        return Advertisement.IsReady("rewardedVideoZone");
    }

}
