/*
 * Bridges the game to Java classes of the Android app: the static constructor looks each class up
 * once, by a name built from the application identifier, and every wrapper forwards its arguments
 * to one static Java method through JNI. Most wrappers check their cached class for null first. On
 * other platforms, or when a lookup failed, the wrapper does nothing and returns a fixed default.
 * Many also check the runtime platform. GetLastQuitTime instead falls back to a value derived from
 * server time.
 */
using System;
using UnityEngine;
using Utils;
using Random = UnityEngine.Random;

public class PlatformUtils {

    public const string ABT_CHALLENGE_GUIDE2 = "129";
    public const string ABT_LEVEL_TEST = "130";

    /// <summary>
    /// Holds the looked-up Java classes. They stay null on any platform other than Android, or if a
    /// lookup before them threw, and each wrapper treats null as "unavailable".
    /// </summary>
    private static AndroidJavaClass activityClass;
    private static AndroidJavaClass androidUtility;
    private static AndroidJavaClass analyticsHelperClass;
    private static AndroidJavaClass firebaseAnalyticsHelperClass;
    private static AndroidJavaClass fbAppEventUtil;
    private static int buildNumber;
    /// <summary>
    /// Runs once, before the first use of any member. Each name is the identifier plus a fixed
    /// suffix, so identifier "P" gives "P.UnityPlayerActivity". If one constructor throws, the
    /// catch ends the block: fields assigned earlier keep their classes, and this one and all later
    /// ones stay null.
    /// </summary>
    static PlatformUtils() {

        if (Application.platform == RuntimePlatform.Android) {
            try {
                activityClass = new AndroidJavaClass(string.Format("{0}.UnityPlayerActivity", Application.identifier));
                androidUtility = new AndroidJavaClass(string.Format("{0}.util.Utility", Application.identifier));
                analyticsHelperClass = new AndroidJavaClass(string.Format("{0}.analytics.AnalyticsHelper", Application.identifier));
                firebaseAnalyticsHelperClass = new AndroidJavaClass(string.Format("{0}.analytics.FirebaseAnalyticsHelper", Application.identifier));
                fbAppEventUtil = new AndroidJavaClass(string.Format("{0}.util.AppEventsUtil", Application.identifier));
            } catch {
            }

        }
    }

    public static AndroidJavaClass ActivityClass {
        get {
            return activityClass;
        }
    }

    /// <summary>
    /// Returns null when not on Android or when the analytics class is missing, so callers must
    /// handle a null group.
    /// </summary>
    public static string GetTestUserGroup(string testId) {
        if (Application.platform == RuntimePlatform.Android && analyticsHelperClass != null) {
            return analyticsHelperClass.CallStatic<string>("getTestUserGroup", testId);
        }
        return null;
    }

    /// <summary>
    /// Writes the comma-joined event to the Unity console on every platform, even when nothing is
    /// forwarded to Java.
    /// </summary>
    public static void ReportEvent(string category, string action, string label) {
         if (Application.platform == RuntimePlatform.Android && analyticsHelperClass != null) {
             analyticsHelperClass.CallStatic("sendEvents", category, action,  label);
         }
        
        Debug.Log("Analytics.SE: " + category + "," + action + "," + label);
    }

    /// <summary>
    /// Takes the same arguments as ReportEvent but calls a different Java method and writes nothing
    /// to the console.
    /// </summary>
    public static void ReportRealTimeEvent(string category, string action, string label) {
        if (Application.platform == RuntimePlatform.Android && analyticsHelperClass != null) {
            analyticsHelperClass.CallStatic("sendRealTimeEvents", category, action,  label);
        }
    }

    /// <summary>
    /// Passes paramsJson through as one string; this side does not parse or check it.
    /// </summary>
    public static void ReportEventByFireBase(string eventName, string paramsJson) {
        if (Application.platform == RuntimePlatform.Android && firebaseAnalyticsHelperClass != null) {
            firebaseAnalyticsHelperClass.CallStatic("sendEvent", eventName, paramsJson);
        }
    }

    /// <summary>
    /// These activity wrappers test only the field, not the platform; the field is set only on
    /// Android, so the effect is the same.
    /// </summary>
    public static void ContactUs() {
        if (activityClass == null) {
            return;
        }
        activityClass.CallStatic("sendFeedback");
    }

    public static void RateUs() {
        if (activityClass == null) {
            return;
        }
        activityClass.CallStatic("gotoGooglePlayPage");

    }

    public static void ShareApp() {
        if (activityClass == null) {
            return;
        }
        activityClass.CallStatic("shareApp");
    }

    /// <summary>
    /// Returns an empty string rather than null when the activity class is unavailable.
    /// </summary>
    public static string GetReferKeyword() {
        if (activityClass == null) {
            return string.Empty;
        }
        return activityClass.CallStatic<string> ("getReferKeyword");
    }

    public static void RecordLog(string str) {
        if (Application.platform == RuntimePlatform.Android && androidUtility != null) {
            androidUtility.CallStatic("log", str);
        }
    }

    public static bool ShowRatingIfNecessary() {
        if (Application.platform == RuntimePlatform.Android && androidUtility != null) {
            return androidUtility.CallStatic<bool>("ratingUsOnTrigger");
        }
        return false;
    }

    public static bool IsFromHintNotify() {
        if (Application.platform == RuntimePlatform.Android && activityClass != null) {
            return activityClass.CallStatic<bool>("isFromHintNotify");
        }
        return false;
    }

    public static bool IsFromUnlimitedEnergyNotify() {
        if (Application.platform == RuntimePlatform.Android && activityClass != null) {
            return activityClass.CallStatic<bool>("isFromUnlimitedEnergyNotify");
        }
        return false;
    }

    public static bool IsFromNewChapterNotify() {
        if (Application.platform == RuntimePlatform.Android && activityClass != null) {
            return activityClass.CallStatic<bool>("isFromNewChapterNotify");
        }
        return false;
    }

    public static bool IsFromClueNotify() {
        if (Application.platform == RuntimePlatform.Android && activityClass != null) {
            return activityClass.CallStatic<bool>("isFromClueNotify");
        }
        return false;
    }

    public static bool IsUserBehaviorLogEnable() {
        if (Application.platform == RuntimePlatform.Android && activityClass != null) {
            return activityClass.CallStatic<bool>("isUserBehaviorLogEnable");
        }
        return false;
    }

    /// <summary>
    /// Falls back to 0 when the call cannot be made.
    /// </summary>
    public static int GetReferNewMode() {
        if (Application.platform == RuntimePlatform.Android && activityClass != null) {
            return activityClass.CallStatic<int>("getRfNewMode");
        }
        return 0;
    }

    /// <summary>
    /// Both ints are sent as decimal strings, so sum 5 and paramValue 12 reach Java as "5" and
    /// "12".
    /// </summary>
    public static void logAppEvent(string name, int sum, int paramValue) {
        if (fbAppEventUtil == null) {
            return;
        }
        fbAppEventUtil.CallStatic("logEvent", name, string.Format("{0}", sum), string.Format("{0}", paramValue));
    }

    public static void LogFBEvent(string name) {
        if (fbAppEventUtil == null) {
            return;
        }
        // Calls the same Java method name with only the event name.
        fbAppEventUtil.CallStatic("logEvent", name);
    }

    public static void RecordHearts(int heart) {
        if (activityClass == null) {
            return;
        }
        activityClass.CallStatic("recordHearts", heart);

    }

    public static void RecordCurPlayLevel(int level) {
        if (activityClass == null) {
            return;
        }
        activityClass.CallStatic("recordCurrnetPlayLevel", level);

    }

    public static void RecordNextChapterTitle(string title) {
        if (activityClass == null) {
            return;
        }
        activityClass.CallStatic("recordNextChapterTitle", title);

    }

    public static void RecordLeftClueCount(int count) {
        if (activityClass == null) {
            return;
        }
        activityClass.CallStatic("recordLeftClueCount", count);

    }

    /// <summary>
    /// Reports 0 failures when the activity class is unavailable.
    /// </summary>
    public static int GetCurLevelFailureTimes() {
        if (activityClass == null) {
            return 0;
        }
        return activityClass.CallStatic<int>("getCurLevelFailureTimes");
    }

    public static void ResetCurLevelRetryTimes() {
        if (activityClass == null) {
            return;
        }
        activityClass.CallStatic("resetCurLevelRetryTimes");
    }

    public static void SetSuperBundleGuideShow() {
        if (activityClass == null) {
            return;
        }
        activityClass.CallStatic("setSuperBundleGuideShow");
    }

    public static bool IsSuperBundleGuideShow() {
        if (activityClass == null) {
            return false;
        }
        return activityClass.CallStatic<bool>("isSuperBundleGuideShow");
    }

    public static bool IsNextDay() {
        if (activityClass == null) {
            return false;
        }
        return activityClass.CallStatic<bool>("isNextDay");
    }

    public static void RecordMaxPassedLevel(int level) {
        if (activityClass == null) {
            return;
        }
        activityClass.CallStatic("recordMaxPassedLevel", level);
    }

    public static void RecordMaxLevelCount(int count) {
        if (activityClass == null) {
            return;
        }
        activityClass.CallStatic("recordMaxLevelCount", count);
    }

    /// <summary>
    /// Unlike the other flags, this defaults to true when the activity class is unavailable.
    /// </summary>
    public static bool IsNotificationOn() {
        if (activityClass == null) {
            return true;
        }
        return activityClass.CallStatic<bool>("isNotificationOn");
    }

    public static void SetIsNotificationOn(bool on) {
        if (activityClass == null) {
            return;
        }
        // The bool crosses to Java as an int: 1 for true, 0 for false.
        activityClass.CallStatic("setIsNotificationOn", on ? 1 : 0);
    }

    public static bool IsAdFreeUser() {
        if (activityClass == null) {
            return false;
        }
        return activityClass.CallStatic<bool>("getRemoveAdsUnlocked");
    }

    public static bool IsSuperiorBundleUnlocked() {
        if (activityClass == null) {
            return false;
        }
        return activityClass.CallStatic<bool>("isSuperiorBundleUnlocked");
    }

    public static bool IsShowWelcomReward() {
        if (activityClass == null) {
            return false;
        }
        return activityClass.CallStatic<bool>("isShowWelcomReward");
    }

    public static void RecordWelcomRewardShow() {
        if (activityClass == null) {
            return;
        }
        activityClass.CallStatic("recordWelcomRewardShow");
    }

    public static int getLoginRewardStar() {
        if (Application.platform == RuntimePlatform.Android && activityClass != null) {
            return activityClass.CallStatic<int>("getLoginRewardStars");
        }
        return 0;
    }
    public static int GetBuildNumber() { return buildNumber; }

    public static void PurchaseCoins(string sku) {
        if (activityClass == null) {
            return;
        }
        // The IAP verification setting is sent as its ToString text next to the sku.
        activityClass.CallStatic("purchaseCoins", sku, ConfigController.GetVerifyIAPEnabled().ToString());

    }

    public static void PurchaseItem(string sku) {
        if (activityClass == null) {
            return;
        }
        activityClass.CallStatic("purchaseItem", sku, ConfigController.GetVerifyIAPEnabled().ToString());
    }

    public static void PayRemoveAds() {
        if (activityClass == null) {
            return;
        }
        // Sends a fixed "0" as the only argument.
        activityClass.CallStatic("payRemoveAds", "0");
    }

    public static void PaySuperiorBundle() {
        if (activityClass == null) {
            return;
        }
        activityClass.CallStatic("paySuperiorBundle", "0");
    }

    public static void RestorePurchases() {
        // not implemented in android
    }

    public static bool IsSecondDay() {
        if (activityClass == null) {
            return false;
        }
        return activityClass.CallStatic<bool>("isSecondDay");
    }

    public static string getConfigString() {
        return getConfigString(0);
    }

    /// <summary>
    /// Sends ten empty strings, then isForce as decimal text in the eleventh position, so
    /// getConfigString() sends "0". Returns null when unavailable.
    /// </summary>
    public static string getConfigString(int isForce) {
        if (activityClass == null) {
            return null;
        }
        return activityClass.CallStatic<string>("getConfigString", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, isForce.ToString());
    }
    public static void ShowToast(string msg) {
        if (activityClass == null) { return; }
        activityClass.CallStatic("showToast", msg);
    }
    
    public static void Logcat(string msg) {
        if (androidUtility == null) {
            return;
        }
        androidUtility.CallStatic("logcat", msg);
    }

    public static void showToastNoAds() {
        // Goes through ShowToast, so it also does nothing without the activity class.
        PlatformUtils.ShowToast("Ads is not available, try again later.");
    }

    public static void RequestNotification() {

    }

    public static void RequestNotificationOnLevelStart(int displayLevel) {

    }

    /// <summary>
    /// Has no platform check and relies on androidUtility being null away from Android.
    /// </summary>
    public static bool IsAppInstalled(string pkg_appStoreId) {
        if (androidUtility != null) {
            return androidUtility.CallStatic<bool>("isAppInstalled", pkg_appStoreId);
        }
        return false;
    }

    public static bool OpenInMarket(string url) {
        if (androidUtility != null) {
            return androidUtility.CallStatic<bool>("openInMarketWithUrl", url);
        }
        return false;
    }

    public static void TrackTrVideoAdClickLog(string appId, string pkg, string analyticsCate, string adId) {
        if (androidUtility != null) {
            androidUtility.CallStatic("trackTrVideoAdClickLog", appId, pkg, analyticsCate, adId);
        }
    }

    /// <summary>
    /// The Java value is divided by 1000 with integer division, so 1700000123456 becomes 1700000123
    /// and the remainder is dropped.
    /// </summary>
    public static long GetLastQuitTime() {
        if (Application.platform == RuntimePlatform.Android && androidUtility != null) {
            return androidUtility.CallStatic<long>("GetLastQuitTime") / 1000;
        }

        // Off Android, the result is the current server Unix timestamp minus 600, so 1000000 gives
        // 999400, ten minutes earlier.
        var time = TimeUtil.GetCurrentServerUnixTimeStamp();
        time -= 10 * 60;
        return time;
    }

    public static void SyncTime() {
        if (Application.platform == RuntimePlatform.Android && activityClass != null) {
            activityClass.CallStatic("syncTimestamp");
        }
    }
}
