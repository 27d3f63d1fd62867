/*
 * Window that owns a layout group for banners. Showing or hiding it calls OnHide on every active
 * banner under that group. AddBanner shows a banner there unless ShouldShow refuses or the group
 * already holds more than three.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WindowBase : MonoBehaviour
{
    public VerticalLayoutGroup bannersParent;

    public virtual void OnShowWindow()
    {
        HideBanners();
    }
    
    public virtual void OnHideWindow()
    {
        HideBanners();
    }

    public void HideBanners()
    {
        if (bannersParent != null)
        {
            var banners = bannersParent.transform.GetComponentsInChildren<BannerBase>();
            foreach (var b in banners)
            {
                b.OnHide();
            }
        }
    }

    public int CurrentBannerCount()
    {
        return bannersParent.transform.GetComponentsInChildren<BannerBase>().Length;
    }


    public void AddBanner(Type bannerT)
    {
        // Counts only active banners, so at most four can be shown: with three present a fourth is
        // added, with four it is rejected. Banners still shrinking before HideNow remain active
        // and count.
        if (CurrentBannerCount() > 3) return;

        var banner = BannersManager.instance.GetBanner(bannerT);
        if(!banner.ShouldShow()) return;
        
        banner.gameObject.SetActive(true);

        banner.OnShow(bannersParent);
    }

    public void AddBanner(BannerBase banner)
    {
        if (CurrentBannerCount() > 3) return;

        if(!banner.ShouldShow()) return;
        
        banner.gameObject.SetActive(true);

        banner.OnShow(bannersParent);
    }
}
