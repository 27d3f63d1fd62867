/*
 * Base for pooled UI banners. A window calls ShouldShow, then OnShow, which moves the banner into
 * the window's layout group and plays the chosen entry animation. OnHide shrinks it, and 0.3
 * seconds later HideNow deactivates it and parks it under the BannersManager parent.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BannerBase : MonoBehaviour
{
    public BannerState state;
    public ShowEffect showEffect;
    public GameObject button;
    public Image buttonImage;
    public Image backgroundImage;
    public Text title;
    public Text description;

    public virtual bool ShouldShow()
    {
        return true;
        
    }
    
    public virtual void Config()
    {
        return;
    }

    public virtual void OnShow(VerticalLayoutGroup vlg)
    {
        // Cancels any HideNow still pending from a recent OnHide. Without this, a banner shown
        // again within 0.3 seconds would be deactivated and moved back to the pool right after it
        // appears.
        CancelInvoke("HideNow");
        transform.SetParent(vlg.transform);
        switch (showEffect)
        {
            case ShowEffect.BASIC:
                var s = transform.localScale;
                s.y = 0f;
                transform.localScale = s;
                transform.DOScale(Vector3.one, .3f).SetDelay(.1f);
                break;
            case ShowEffect.FULLSCREEN:
                s = transform.localScale;
                s.y = 10f;
                transform.localScale = s;
                GetComponent<CanvasRenderer>().SetAlpha(0f);
                // The third argument makes this fade ignore Time.timeScale.
                backgroundImage.CrossFadeAlpha(1f, .5f, true);
                transform.DOScale(Vector3.one, .5f);
                break;
            case ShowEffect.NONE:
                transform.localScale = Vector3.one;
                break;
        }

        state = BannerState.OPENED;
    }
    
    public virtual void UpdateBanner()
    {
        return;
    }

    public virtual void OnHide()
    {
        state = BannerState.CLOSED;
        var s = transform.localScale;
        s.y = 0f;
        transform.DOScale(s, .3f);
        // The delay matches the 0.3 second shrink tween, so the banner deactivates as the tween
        // ends.
        Invoke("HideNow",.3f);
    }
    
    public virtual void HideNow()
    {
        transform.DOKill();
        gameObject.SetActive(false);
        transform.SetParent(BannersManager.instance.bannersParent.transform);
    }
}
