using System.Collections.Generic;
using static Reg;
using UnityEngine;

/// <summary>
/// Holds every rewarded placement and routes bridge callbacks to EventDispatcher events.
/// </summary>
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

        ads.Add(AppRewardAd.Double);
        ads.Add(AppRewardAd.Hint);
        ads.Add(AppRewardAd.HintTest1);
        ads.Add(AppRewardAd.HintTest2);
        ads.Add(AppRewardAd.FreeCoin);
        ads.Add(AppRewardAd.ScratchCard);
        ads.Add(AppRewardAd.Relive);
        ads.Add(AppRewardAd.MoreTime);
    }

    /// <summary>
    /// Init must come before RegisterCallbacks so the registered wrappers find the actions set;
    /// calling Setup twice registers twice with the bridge.
    /// </summary>
    public void Setup(AndroidAdBridge adBridge)
    {
        foreach (var it in ads)
        {
            Init(it);
            it.RegisterCallbacks(adBridge);
        }
    }

    public bool TryLookVideo(AppRewardAd instance)
    {
        bool isLoad = false;

        if(IsLoaded(instance))
        {
            isLoad = true;

            instance.ShowAd();
        }

        // The watch count is recorded on every attempt, even when no ad was loaded or shown.
        UserBehaviour.Instance.RecordWacthVideoCnt(LevelManager.Instance.GetDisplayLevel());

        return isLoad;
    }

    public bool IsLoaded(AppRewardAd instance)
    {
        bool isLoad = false;
        if(instance != null)
        {
            isLoad = instance.IsLoadedWhenShow();
        }
        return isLoad;
    }

    public void LoadAd(AppRewardAd instance)
    {
        if(instance != null)
        {
            instance.LoadAd();
        }
    }

    private void Init(AppRewardAd obj)
    {
        obj.OnVideoLoaded = delegate {
            EventDispatcher.DispatchEvent(obj.EventLoaded);
        };

        obj.OnVideoRewarded = delegate {
            EventDispatcher.DispatchEventWith(obj.EventRewarded, string.Empty);
        
            // Reward count grows only on the rewarded callback, not on close or click.
            CPlayerPrefs.AddRewardTimes();
        };
        
        obj.OnVideoClosed = delegate {
            EventDispatcher.DispatchEvent(obj.EventClosed);
        };
        
        obj.OnVideoClicked = delegate {
            EventDispatcher.DispatchEvent(obj.EventClicked);
        };
    }

    private void Destroy(AppRewardAd obj)
    {
        obj.OnVideoLoaded = null;
        obj.OnVideoRewarded = null;
        obj.OnVideoClosed = null;
        obj.OnVideoClicked = null;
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
