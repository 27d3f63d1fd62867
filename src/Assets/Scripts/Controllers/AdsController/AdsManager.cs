/*
 * Shows rewarded videos and routes the reward by VideoType. ShowVideo opens a waiting window and
 * hands AdNetwork a callback. When the callback runs, the window is hidden, and only if the video
 * was watched does the buy-time banner or the finish-level screen get its reward. The object
 * persists across scenes.
 */
using Advertising;
using UnityEngine;

public enum VideoType
{
    MORE_TIME,
    DUPLICATE_REWARD
}

public class AdsManager : MonoBehaviour
{
    public static AdsManager instance;

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public bool IsAdReady()
    {
        return AdNetwork.IsReady();
    }

    public void ShowVideo(VideoType type)
    {
        WaitingGeneralWindowController.instance.ShowWindow(WaitingGeneralWindowController.WaitType.VIDEO);
        AdNetwork.ShowVideo(watched => OnVideoFinished(type, watched));
    }

    private void OnVideoFinished(VideoType type, bool watched)
    {
        WaitingGeneralWindowController.instance.HideWindow();

        if (!watched)
        {
            return;
        }

        //Reward the banner or window that asked for the video
        switch (type)
        {
            case VideoType.MORE_TIME:
                ((BuyTime_Banner)BannersManager.instance.GetBanner(typeof(BuyTime_Banner))).OnVideoWatched();
                break;
            case VideoType.DUPLICATE_REWARD:
                FinishLevelManager.instance.OnVideoForDuplicateWatched();
                break;
        }
    }
}
