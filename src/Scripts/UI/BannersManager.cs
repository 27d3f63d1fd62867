/*
 * Singleton registry of banner instances. GetBanner returns the first listed banner whose runtime
 * type is exactly the given type, or null if none matches. bannersParent is where hidden banners
 * are parked.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BannersManager : MonoBehaviour
{
    public static BannersManager instance;
    public VerticalLayoutGroup bannersParent;
    public System.Collections.Generic.List<BannerBase> banners;

    private void Awake()
    {
        instance = this;
    }

    public BannerBase GetBanner(Type comp)
    {
        return banners.Find(b => (b.GetType().Equals(comp)));
    }
}
