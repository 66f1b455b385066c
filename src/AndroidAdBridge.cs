/*
 * Routes ad requests from game code to a Java SDK class and turns the SDK's text view-id messages
 * back into C# callbacks. AppInterstialAd wraps interstitial calls by view id, and for view id 2
 * alone it skips load and show and reports nothing loaded when the user is ad-free or has the
 * bundle unlocked. AppRewardAd holds one rewarded placement with its event names, and
 * RegisterCallbacks links its action properties to the bridge. AndroidAdBridge.Awake must run
 * before any load or show, because it creates the SDK handle and, through VideoController.Setup,
 * registers the callbacks of every placement in VideoController.ads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AppInterstialAd
{
    /// <summary>
    /// HintAd2 and HintAd3 carry the same ids as the HintTest2 and HintTest1 rewarded placements,
    /// so the bridge's loaded mark, close-time reload and registered callbacks for those ids are
    /// shared by both uses.
    /// </summary>
    public static class ENUM_INTERSTIAL_ID
    {
        public const int FirstCoinAd = AdViewIDConstants.Win;
        public const int HintAd1 = AdViewIDConstants.HINT_TEST3;
        public const int HintAd2 = AdViewIDConstants.HINT_TEST2;
        public const int HintAd3 = AdViewIDConstants.HINT_TEST1;
    }

    public AppInterstialAd()
    {
    }

    public static void LoadAd(int viewId)
    {
        // Only view id 2 passes this ad-free gate; every other id goes straight to the bridge,
        // whatever the user owns.
        if (viewId == 2)
        {
            bool isAdFreeUser = PlatformUtils.IsAdFreeUser();
            bool isPremium3000Unlocked = PlatformUtils.IsSuperiorBundleUnlocked();
            if (isAdFreeUser || isPremium3000Unlocked)
            {
                return;
            }
        }

        AndroidAdBridge.Instance.LoadAd(viewId);
    }

    public static void ShowAd(int viewId)
    {
        if (viewId == 2)
        {
            bool isAdFreeUser = PlatformUtils.IsAdFreeUser();
            bool isPremium3000Unlocked = PlatformUtils.IsSuperiorBundleUnlocked();
            if (isAdFreeUser || isPremium3000Unlocked)
            {
                return;
            }
        }

        AndroidAdBridge.Instance.ShowAd(viewId);
    }

    public static bool isAdLoaded(int viewId)
    {
        // Gated users get false, so callers treat the slot as empty and do not try to show.
        if (viewId == 2)
        {
            bool isAdFreeUser = PlatformUtils.IsAdFreeUser();
            bool isPremium3000Unlocked = PlatformUtils.IsSuperiorBundleUnlocked();
            if (isAdFreeUser || isPremium3000Unlocked)
            {
                return false;
            }
        }

        return AndroidAdBridge.Instance.IsAdLoaded(viewId);
    }

    public static bool IsAdLoadedWhenShow(int viewId)
    {
        // Returning false here also skips the load request that the bridge's IsAdLoadedWhenShow
        // would send.
        if (viewId == 2)
        {
            bool isAdFreeUser = PlatformUtils.IsAdFreeUser();
            bool isPremium3000Unlocked = PlatformUtils.IsSuperiorBundleUnlocked();
            if (isAdFreeUser || isPremium3000Unlocked)
            {
                return false;
            }
        }

        return AndroidAdBridge.Instance.IsAdLoadedWhenShow(viewId);
    }
}

public class AppRewardAd
{
    /// <summary>
    /// HintTest1 and HintTest2 reuse the Hint event names, so a listener for "hintVideoRewarded" is
    /// triggered by any of the three placements.
    /// </summary>
    public static AppRewardAd Double = new AppRewardAd(AdViewIDConstants.Double, "doubleVideoLoaded", "doubleVideoRewarded", "doubleVideoClosed", "doubleVideoClicked");

    public static AppRewardAd Hint = new AppRewardAd(AdViewIDConstants.Hint, "hintVideoLoaded", "hintVideoRewarded", "hintVideoClosed", "hintVideoClicked");

    public static AppRewardAd FreeCoin = new AppRewardAd(AdViewIDConstants.FreeCoin, "freeCoinVideoLoaded", "freeCoinVideoRewarded", "freeCoinVideoClosed", "freeCoinVideoClicked");

    public static AppRewardAd ScratchCard = new AppRewardAd(AdViewIDConstants.ScratchCard, "SCVideoLoaded", "SCVideoRewarded", "SCVideoClosed", "SCVideoClicked");

    public static AppRewardAd Relive = new AppRewardAd(AdViewIDConstants.Relive, "reliveVideoLoaded", "reliveVideoRewarded", "reliveVideoClosed", "reliveVideoClicked");

    public static AppRewardAd MoreTime = new AppRewardAd(AdViewIDConstants.MoreTime, "moreTimeVideoLoaded", "moreTimeVideoRewarded", "moreTimeVideoClosed", "moreTimeVideoClicked");
    
    public static AppRewardAd HintTest1 = new AppRewardAd(AdViewIDConstants.HINT_TEST1, "hintVideoLoaded", "hintVideoRewarded", "hintVideoClosed", "hintVideoClicked");

    public static AppRewardAd HintTest2 = new AppRewardAd(AdViewIDConstants.HINT_TEST2, "hintVideoLoaded", "hintVideoRewarded", "hintVideoClosed", "hintVideoClicked");

    /// <summary>
    /// Only stores the id and names; nothing reaches the bridge until RegisterCallbacks is called.
    /// </summary>
    public AppRewardAd(int viewId, string eventLoaded, string eventRewarded, string eventClosed, string eventClicked)
    {
        ViewId = viewId;
        EventLoaded = eventLoaded;
        EventRewarded = eventRewarded;
        EventClosed = eventClosed;
        EventClicked = eventClicked;
    }

    public System.Action OnVideoLoaded { get; set; }

    public System.Action OnVideoRewarded { get; set; }

    public System.Action OnVideoClosed { get; set; }

    public System.Action OnVideoClicked { get; set; }
    
    public System.Action OnVideoFailure { get; set; }

    public int ViewId { get; private set; }

    public string EventLoaded { get; private set; }

    public string EventRewarded { get; private set; }

    public string EventClosed { get; private set; }

    public string EventClicked { get; private set; }

    /// <summary>
    /// Each registered lambda reads its property when the event fires, so OnVideo* can be assigned
    /// or replaced after registration. Calling this twice appends a second set through Register,
    /// and each event then runs twice.
    /// </summary>
    public void RegisterCallbacks(AndroidAdBridge adBridge)
    {
        adBridge.RegisterAdLoaded(
            ViewId, delegate() {
                if(OnVideoLoaded != null)
                {
                    OnVideoLoaded();
                }
            });

        adBridge.RegisterAdRewarded(ViewId, delegate {
            if(OnVideoRewarded != null)
            {
                OnVideoRewarded();
            }
        });

        adBridge.RegisterAdClicked(ViewId, delegate {
            if(OnVideoClicked != null)
            {
                OnVideoClicked();
            }
        });

        adBridge.RegisterAdFailure(ViewId, delegate {
            if(OnVideoFailure != null)
            {
                OnVideoFailure();
            }
        });
        
        adBridge.RegisterAdClosed(ViewId, delegate {
            if(OnVideoClosed != null)
            {
                OnVideoClosed();
            }

            // Runs after OnVideoClosed, so listeners see the close before the next load is
            // requested for this id.
            if(AndroidAdBridge.Instance.IsLoadAdOnVideoClose(ViewId))
            {
                adBridge.LoadAd(ViewId);
            }
        });
    }

    public void LoadAd()
    {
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

    /// <summary>
    /// The bridge drops the show if no loaded answer has arrived for ViewId since the last show.
    /// </summary>
    public void ShowAd()
    {
        AndroidAdBridge.Instance.ShowAd(ViewId);
    }
}

/// <summary>
/// Receiver of the ad SDK's messages on the scene object "AndroidAdBridge": asks the Java side to
/// load and show ads by view id, keeps which ids hold a loaded ad, and calls the callbacks
/// registered for an id when the SDK answers. The first bridge stays across scenes; a later copy
/// from another scene removes itself.
/// </summary>
public class AndroidAdBridge : MonoBehaviour
{
    public static AndroidAdBridge Instance { get; private set; }

    /// <summary>
    /// Set in Awake; calls made before then hit a null handle and throw NullReferenceException.
    /// </summary>
    private AndroidJavaClass adSdk;

    // An ad is loaded from the SDK's loaded answer until it is shown or a later load fails.
    private HashSet<int> loadedViewIds = new HashSet<int>();

    /// <summary>
    /// One multicast delegate per view id for each event kind; entries are only added, never
    /// removed.
    /// </summary>
    private Dictionary<int, Action> loadedCallbacks = new Dictionary<int, Action>();
    private Dictionary<int, Action> rewardedCallbacks = new Dictionary<int, Action>();
    private Dictionary<int, Action> clickedCallbacks = new Dictionary<int, Action>();
    private Dictionary<int, Action> failureCallbacks = new Dictionary<int, Action>();
    private Dictionary<int, Action> closedCallbacks = new Dictionary<int, Action>();

    void Awake()
    {
        if (Instance != null)
        {
            // Inactive at once, so the SDK's messages (sent to the object found by name) keep
            // reaching the bridge that holds the loaded ads and the registered callbacks.
            gameObject.SetActive(false);
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
        // The Java class name is built from the app's package identifier plus ".ads.AdSdk", so the
        // SDK class must sit under that package.
        adSdk = new AndroidJavaClass(Application.identifier + ".ads.AdSdk");
        // Registering here puts the callbacks in place before any SDK answer can reach this
        // bridge. Only the first bridge gets here.
        VideoController.Instance.Setup(this);
    }

    public void LoadAd(int viewId)
    {
        adSdk.CallStatic("loadAd", viewId);
    }

    public void ShowAd(int viewId)
    {
        // Remove both tests and clears the loaded mark, so a second ShowAd for the same id before
        // a new loaded answer is logged and dropped.
        if (!loadedViewIds.Remove(viewId))
        {
            logMsg("ShowAd: no ad loaded for view " + viewId);
            return;
        }

        adSdk.CallStatic("showAd", viewId);
    }

    public bool IsAdLoaded(int viewId)
    {
        return loadedViewIds.Contains(viewId);
    }

    /// <summary>
    /// Asks for a load when none is there, so a later try can find one.
    /// </summary>
    public bool IsAdLoadedWhenShow(int viewId)
    {
        if (!IsAdLoaded(viewId))
        {
            // Every false answer sends another loadAd call, so polling while a load is pending
            // repeats the request.
            LoadAd(viewId);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Rewarded videos reload after they close; interstitials are reloaded by the code that shows
    /// them.
    /// </summary>
    public bool IsLoadAdOnVideoClose(int viewId)
    {
        // Matches on ViewId alone, so an interstitial id equal to a rewarded placement's id also
        // counts.
        return VideoController.ads.Exists(ad => ad.ViewId == viewId);
    }

    public void RegisterAdLoaded(int viewId, Action cb)
    {
        Register(loadedCallbacks, viewId, cb);
    }

    public void RegisterAdRewarded(int viewId, Action cb)
    {
        Register(rewardedCallbacks, viewId, cb);
    }

    public void RegisterAdClicked(int viewId, Action cb)
    {
        Register(clickedCallbacks, viewId, cb);
    }

    public void RegisterAdFailure(int viewId, Action cb)
    {
        Register(failureCallbacks, viewId, cb);
    }

    public void RegisterAdClosed(int viewId, Action cb)
    {
        Register(closedCallbacks, viewId, cb);
    }

    public void logMsg(string msg)
    {
        Debug.Log("AndroidAdBridge: " + msg);
    }

    /// <summary>
    /// Called by name with the view id as text. int.Parse throws FormatException on non-numeric
    /// text. The id is marked before the callbacks run, so a loaded callback that checks IsAdLoaded
    /// sees true.
    /// </summary>
    private void OnAdLoaded(string viewId)
    {
        loadedViewIds.Add(int.Parse(viewId));
        CallRegistered(loadedCallbacks, viewId);
    }

    private void OnAdFailed(string viewId)
    {
        // A failed load clears the mark, so an ad reported loaded earlier no longer counts as
        // available.
        loadedViewIds.Remove(int.Parse(viewId));
        CallRegistered(failureCallbacks, viewId);
    }

    /// <summary>
    /// Rewarded, clicked and closed leave the loaded set unchanged; ShowAd already cleared the
    /// mark.
    /// </summary>
    private void OnAdRewarded(string viewId)
    {
        CallRegistered(rewardedCallbacks, viewId);
    }

    private void OnAdClicked(string viewId)
    {
        CallRegistered(clickedCallbacks, viewId);
    }

    private void OnAdClosed(string viewId)
    {
        CallRegistered(closedCallbacks, viewId);
    }

    private static void Register(Dictionary<int, Action> callbacks, int viewId, Action cb)
    {
        Action registered;
        callbacks.TryGetValue(viewId, out registered);
        // For a new id TryGetValue leaves registered null, and null + cb yields cb. Example:
        // registering a then b stores a then a+b, and one event runs a, then b.
        callbacks[viewId] = registered + cb;
    }

    private static void CallRegistered(Dictionary<int, Action> callbacks, string viewId)
    {
        Action registered;
        // Ids with no registration are ignored. An exception in one subscriber stops the later
        // ones in the invocation list.
        if (callbacks.TryGetValue(int.Parse(viewId), out registered))
        {
            registered();
        }
    }
}
