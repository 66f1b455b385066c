/*
 * Five shared instances are created once by the static constructor, each bound to one view id.
 * RegisterAllAdCallbacks wires each instance to the given bridge, so that bridge events for that
 * id invoke the matching Action property. Loading, showing and status queries go through
 * AndroidAdBridge.Instance instead. When an ad closes, it is reloaded if the bridge asks for it.
 */
using System;
using UnityEngine;

/// <summary>
/// Rewarded ads for app hint, coin hint and related rewards.
/// ViewId matches the ViewId used by AndroidAdBridge.
/// </summary>
public class AppHintRewardAd
{
    public static AppHintRewardAd Double {
        get;
        private set;
    }

    public static AppHintRewardAd Hint {
        get;
        private set;
    }

    public static AppHintRewardAd FreeCoin {
        get;
        private set;
    }

    public static AppHintRewardAd ScratchCard {
        get;
        private set;
    }

    public static AppHintRewardAd Relive {
        get;
        private set;
    }

    public Action OnVideoLoaded {
        get;
        set;
    }

    public Action OnVideoRewarded {
        get;
        set;
    }

    public Action OnVideoClosed {
        get;
        set;
    }

    public Action OnVideoClicked {
        get;
        set;
    }

    public Action OnVideoFailure {
        get;
        set;
    }


    public int ViewId {
        get;
        private set;
    }




    /// <summary>
    /// The static constructor runs before the first access to any static member, so all five
    /// instances exist before RegisterAllAdCallbacks reads them.
    /// </summary>
    static AppHintRewardAd()
    {
        // View ids need to be the same as registered in java
        Double = new AppHintRewardAd(AdViewIDConstants.Double);
        Hint = new AppHintRewardAd(AdViewIDConstants.Hint);
        FreeCoin = new AppHintRewardAd(AdViewIDConstants.FreeCoin);
        ScratchCard = new AppHintRewardAd(AdViewIDConstants.ScratchCard);
        Relive = new AppHintRewardAd(AdViewIDConstants.Relive);
    }


    public AppHintRewardAd(int viewId)
    {
        ViewId = viewId;
    }

    public static void RegisterAllAdCallbacks(AndroidAdBridge adBridge)
    {
        // Instances made through the public constructor are not in this array, so this method
        // registers no callbacks for them.
        var ads = new AppHintRewardAd[] { Double, Hint, FreeCoin, ScratchCard, Relive };
        foreach (var ad in ads)
        {
            ad.RegisterCallbacks(adBridge);
        }
    }

    private void RegisterCallbacks(AndroidAdBridge adBridge)
    {
        // Reward Ad

        adBridge.RegisterAdLoaded(ViewId, () =>
        {
            // The property is read when the event fires, so a handler assigned after registration
            // still runs; with no handler set, the event is ignored.
            if (OnVideoLoaded != null)
            {
                OnVideoLoaded();
            }
        });

        adBridge.RegisterAdRewarded(ViewId, () =>
            {
                if (OnVideoRewarded != null)
                {
                    OnVideoRewarded();
                }
            });

        adBridge.RegisterAdClicked(ViewId, () =>
            {
                if (OnVideoClicked != null)
                {
                    OnVideoClicked();
                }
            });

        adBridge.RegisterAdFailure(ViewId, () =>
            {
                if (OnVideoFailure != null)
                {
                    OnVideoFailure();
                }
            });

        adBridge.RegisterAdClosed(ViewId, () =>
            {
                if (OnVideoClosed != null)
                {
                    OnVideoClosed();
                }

                // The reload runs after OnVideoClosed. The check uses the shared instance, but the
                // reload uses the bridge passed at registration.
                if (AndroidAdBridge.Instance.IsLoadAdOnVideoClose(ViewId))
                {
                    adBridge.LoadAd(ViewId);
                }
            });
    }

    public void LoadAd()
    {
        // Uses the shared bridge instance, not the one passed to RegisterAllAdCallbacks.
        AndroidAdBridge.Instance.LoadAd(ViewId);
    }

    public bool IsLoaded()
    {
        return AndroidAdBridge.Instance.IsAdLoaded(ViewId);
    }

    public bool IsLoadedWhenShow()
    {
        return AndroidAdBridge.Instance.IsAdLoadedWhenShow(ViewId);
    }

    public void ShowAd()
    {
        AndroidAdBridge.Instance.ShowAd(ViewId);
    }

}
