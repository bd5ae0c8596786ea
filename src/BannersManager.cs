using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the scene's banners, one of each type, for the windows to show.
/// </summary>
public class BannersManager : MonoBehaviour
{
    public static BannersManager instance;
    public List<BannerBase> banners;

    void Awake()
    {
        instance = this;
    }

    public BannerBase GetBanner(Type type)
    {
        return banners.Find(b => b.GetType() == type);
    }
}
