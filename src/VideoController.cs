/*
 * Holds the rewarded placements and turns their bridge callbacks into EventDispatcher events. The
 * static constructor fills ads with eight placements. AndroidAdBridge.Awake calls Setup, which
 * sets each placement's actions and then registers them with the bridge. TryLookVideo shows a
 * placement only when it is loaded; otherwise IsLoadedWhenShow has already asked for a load.
 */
using System.Collections.Generic;
using static Reg;
using UnityEngine;

public class VideoController
{
    public VideoController()
    {
    }

    public static VideoController Instance { get; private set; }

    public static List<AppRewardAd> ads = new List<AppRewardAd>();

    static VideoController()
    {
        Instance = new VideoController();

        // This list also decides which ids AndroidAdBridge reloads when an ad closes.
        ads.Add(AppRewardAd.Double);
        ads.Add(AppRewardAd.Hint);
        ads.Add(AppRewardAd.HintTest1);
        ads.Add(AppRewardAd.HintTest2);
        ads.Add(AppRewardAd.FreeCoin);
        ads.Add(AppRewardAd.ScratchCard);
        ads.Add(AppRewardAd.Relive);
        ads.Add(AppRewardAd.MoreTime);
    }

    public void Setup(AndroidAdBridge adBridge)
    {
        foreach (var it in ads)
        {
            Init(it);
            it.RegisterCallbacks(adBridge);
        }
    }

    public bool TryLookVideo(AppRewardAd ad)
    {
        bool isLoad = false;

        if(IsLoaded(ad))
        {
            isLoad = true;

            ad.ShowAd();
        }

        // The watch count is recorded on every attempt, whether or not an ad was shown.
        UserBehaviour.Instance.RecordWacthVideoCnt(LevelManager.Instance.GetDisplayLevel());

        return isLoad;
    }

    public bool IsLoaded(AppRewardAd ad)
    {
        bool isLoad = false;
        if(ad != null)
        {
            isLoad = ad.IsLoadedWhenShow();
        }
        return isLoad;
    }

    public void LoadAd(AppRewardAd ad)
    {
        if(ad != null)
        {
            ad.LoadAd();
        }
    }

    /// <summary>
    /// OnVideoFailure is left unset here, so failures reach no listener through this class.
    /// </summary>
    private void Init(AppRewardAd ad)
    {
        ad.OnVideoLoaded = delegate {
            EventDispatcher.DispatchEvent(ad.EventLoaded);
        };

        ad.OnVideoRewarded = delegate {
            EventDispatcher.DispatchEventWith(ad.EventRewarded, string.Empty);
        
            // Counted once for each reward callback, after the event is dispatched.
            CPlayerPrefs.AddRewardTimes();
        };
        
        ad.OnVideoClosed = delegate {
            EventDispatcher.DispatchEvent(ad.EventClosed);
        };
        
        ad.OnVideoClicked = delegate {
            EventDispatcher.DispatchEvent(ad.EventClicked);
        };
    }

    /// <summary>
    /// Clears four of the actions; OnVideoFailure is not touched.
    /// </summary>
    private void Destroy(AppRewardAd ad)
    {
        ad.OnVideoLoaded = null;
        ad.OnVideoRewarded = null;
        ad.OnVideoClosed = null;
        ad.OnVideoClicked = null;
    }

    private void OnDestroy()
    {
        foreach (var it in ads)
        {
            Destroy(it);
        }

        ads.Clear();
    }
}
