/*
 * Keeps purchase-guide state in CPlayerPrefs: whether the player has purchased, when the guide
 * window ends and how often it was shown. The window is an end timestamp in server time;
 * RecordIAPGuideEndTime opens it, ResetIAPGuideEndTime sets it to 0, and IsInIAPGuideShowTime and
 * GetIAPGuideTimeLeft compare it with the current server timestamp.
 */
using UnityEngine;

//付费引导策略
public class IapStrategy
{
    public const string KEY_IS_PURCHASED = "is_purchased";
    public const string KEY_IS_PROP_COSUMED = "is_prop_cosm";
    public const string KEY_IAP_GUIDE_ENABLE_SHOW = "iap_guide_enable_show";
    public const string KEY_IS_IAP_GUIDE_TRIGGER = "is_iap_guide_trigger";
    public const string KEY_VIDEO_AD_WATCH_COUNT = "video_ad_watch_cnt";
    public const string KEY_IAP_GUIDE_END_TIME = "iap_guide_end_time";
    public const string KEY_LAST_IAP_GUIDE_END_TIME = "last_iap_guide_end_time";
    public const string KEY_IAP_GUIDE_SOURCE = "iap_guide_source";
    private const string KEY_IAP_GUIDE_SHOW_TIMES = "iapgscnt";
    /// <summary>
    /// Default window length in seconds, 48 hours, used when no positive limit is given.
    /// </summary>
    public const int IAP_GUIDE_VALID_TIME = 172800;
    public const string ZERO_TIME = "00:00:00";
    public const int TARGET_LEVEL = 50;
    public const int TARGET_AD_COUNT = 10;
    public const int TARGET_ERROR_TIMES = 20;
    public const int TARGET_COIN = 200;
    public static bool IsPurchased { get; private set; }

    public static bool GetIsPurchased()
    {
        // Reads storage on every call and refreshes the cached IsPurchased property.
        IsPurchased = CPlayerPrefs.GetBool(KEY_IS_PURCHASED, false);
        return IsPurchased;
    }

    public static void SetPurchased()
    {
        // Already stored as purchased, so the write and save are skipped.
        if (GetIsPurchased())
        {
            return;
        }
        CPlayerPrefs.SetBool(KEY_IS_PURCHASED, true);
        CPlayerPrefs.Save();
        IsPurchased = true;
    }

    public static void RecordIAPGuideEndTime(int limitTime = 0)
    {
        // limitTime is in hours: 6 sets the end to now plus 21600 s, while 0 or less uses 172800
        // s; the last-end date adds the same span in hours.
        CPlayerPrefs.SetInt(KEY_IAP_GUIDE_END_TIME, MonoSingleton<SyncTime>.Instance.GetServerTimestamp() + (limitTime > 0 ? limitTime * 60 * 60 : IAP_GUIDE_VALID_TIME));
        CPlayerPrefs.SetDateTime(KEY_LAST_IAP_GUIDE_END_TIME, MonoSingleton<SyncTime>.Instance.ServerTime.AddHours(limitTime > 0 ? limitTime : 48));
        CPlayerPrefs.Save();
    }

    public static void ResetIAPGuideEndTime()
    {
        CPlayerPrefs.SetInt(KEY_IAP_GUIDE_END_TIME, 0);
        CPlayerPrefs.SetDateTime(KEY_LAST_IAP_GUIDE_END_TIME, MonoSingleton<SyncTime>.Instance.ServerTime);
        CPlayerPrefs.Save();
    }

    public static int GetIAPGuideEndTime()
    {
        return CPlayerPrefs.GetInt(KEY_IAP_GUIDE_END_TIME, 0);
    }

    public static string GetIAPGuideTimeLeft()
    {
        int endTime = GetIAPGuideEndTime();
        int now = MonoSingleton<SyncTime>.Instance.GetServerTimestamp();
        // Equal times fall through and also format as 00:00:00.
        if (now > endTime)
        {
            return ZERO_TIME;
        }
        int timeSecond = endTime - now;
        // Example: 3725 s left gives 1 h, 2 min, 5 s, "01:02:05"; hours are not wrapped at 24, so
        // a full default window starts at 48:00:00.
        int hour = Mathf.FloorToInt(timeSecond / 3600);
        int minute = Mathf.FloorToInt((timeSecond - hour * 3600) / 60);
        int second = Mathf.FloorToInt(timeSecond - hour * 3600 - minute * 60);
        return string.Format("{0:00}:{1:00}:{2:00}", hour, minute, second);
    }

    public static bool IsInIAPGuideShowTime()
    {
        int endTime = GetIAPGuideEndTime();
        int now = MonoSingleton<SyncTime>.Instance.GetServerTimestamp();
        return endTime > now;
    }

    public static void RecordIAPGuideShowTimes()
    {
        int level = LevelManager.Instance.GetDisplayLevel();
        // Only displays at levels 50 through 99 are counted.
        if (level < 100 && level >= TARGET_LEVEL)
        {
            int times = CPlayerPrefs.GetInt(KEY_IAP_GUIDE_SHOW_TIMES, 0);
            times += 1;
            CPlayerPrefs.SetInt(KEY_IAP_GUIDE_SHOW_TIMES, times);
            CPlayerPrefs.Save();
        }
    }

    public static int GetIAPGuideShowTimes()
    {
        return CPlayerPrefs.GetInt(KEY_IAP_GUIDE_SHOW_TIMES, 0);
    }
}
