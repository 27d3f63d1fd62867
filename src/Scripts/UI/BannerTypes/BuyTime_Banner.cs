/*
 * Banner offering more time. Watching a video through AdsManager grants 30 units of TIME and
 * continues the game. Cancelling restores normal time scale, ends the run and zooms the finish
 * circle onto the player.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyTime_Banner : BannerBase
{
    public GameObject descriptionTxt;
    /// <summary>
    /// Set when this banner requests a video. OnVideoWatched pays out only while it is set, and it
    /// blocks a second request while one is pending.
    /// </summary>
    public bool waitingForVideo;

    public override void OnShow(VerticalLayoutGroup vlg)
    {
        waitingForVideo = false;
        base.OnShow(vlg);
    }
    
    public void OnWatchVideoToGetSteps()
    {
        if (AdsManager.instance.IsAdReady() && !waitingForVideo)
        {
            waitingForVideo = true;
            AdsManager.instance.ShowVideo(VideoType.MORE_TIME);
        }
    }

    public void OnVideoWatched()
    {
        if (!waitingForVideo)
            return;
        
        waitingForVideo = false;
        
        PlayerProperties.instance.OnFoundResource(ResourceType.TIME, 30);
        GameManager.instance.OnContinueGame();
        InGameBannersController.instance.OnHideWindow();
        
    }

    public void OnCancel()
    {
        Time.timeScale = 1f;
        CrossyController.instance.OnCancelGame();
        ZombiesManager.instance.OnFinishGame();
        InGameBannersController.instance.OnHideWindow();
        FinishCircleController.instance.FinishZoomInToTarget(CrossyController.instance.mTrans);
        
    }
}
