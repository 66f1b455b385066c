/*
 * Static store of per-user play and ad rules: launch counting, interstitial gating, clue and
 * free-hint counters, the infinite-life window and flags from remote config. The static
 * constructor calls Launch, so the first use of the class in a process counts one launch. Counters
 * live in PlayerPrefs and some flags in CPlayerPrefs. Times are server Unix seconds from
 * Utils.TimeUtil, except the first-launch time, which is stored as local DateTime ticks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class UserStrategy
{
    static UserStrategy()
    {
        Launch();
    }

    private const int NO_INTERSTITIAL_SECONDS_AFTER_VIDEO = 60;


    /// <summary>
    /// This process's launch number, 1 on the first run.
    /// </summary>
    static int launchCount;

    const string PREF_KEY_LAUNCH_COUNT = "us_launch_count";
    const string PREF_KEY_FIRST_LAUNCH_TIME = "us_first_launch_time";
    const string PREF_KEY_FIRST_LOAD_SCREENSHOT_IMAGE = "first_load_screenshot_image";
    const string PREF_KEY_VISIT_COMMUNITY_COUNT = "us_visit_community_count";
    const string PREF_KEY_VISIT_COMMUNITY_TIME = "us_visit_community_time";
    const string PREF_KEY_SHOW_HINT_GUIDE_TIME = "us_show_hint_guide_time";
    public const string PREF_KEY_RATE_BTN_CLICKED = "rate_btn_clicked";
    public const string LAST_WATCH_VIDEO_AD_TIME = "last_watch_video_ad_time";

    /// <summary>
    /// 当前关卡重试次数
    /// </summary>
    public static int retryCountForAd = 0;

    public const string PREF_KEY_FREE_HINT_COUNT = "free_hint_count";

    /// <summary>
    /// 剩余线索的个数
    /// </summary>
    public const string PREF_KEY_LEFT_CLUE_COUNT = "left_clue_count";

    /// <summary>
    /// 600 seconds.
    /// </summary>
    public const int INFINITE_LIFE_TIME = 10 * 60;

    public const string PREF_KEY_INFINITE_LIFE_END_TIME = "infinite_life_end_time";

    public static bool HasEnteredLevel { get; set; }

    public static bool IsFirstLaunch()
    {
        return launchCount <= 1;
    }

    public static void Launch()
    {
        launchCount = PlayerPrefs.GetInt(PREF_KEY_LAUNCH_COUNT) + 1;
        if (launchCount == 1)
        {
            // Ticks are stored as text because PlayerPrefs has no long setter.
            PlayerPrefs.SetString(PREF_KEY_FIRST_LAUNCH_TIME, DateTime.Now.Ticks.ToString());
        }
        PlayerPrefs.SetInt(PREF_KEY_LAUNCH_COUNT, launchCount);
        PlayerPrefs.Save();
    }

    public static DateTime GetFirstLaunchTime()
    {
        string dateStr = PlayerPrefs.GetString(PREF_KEY_FIRST_LAUNCH_TIME);
        // With no stored value this returns the current time. Convert.ToInt64 throws on
        // non-numeric text.
        if (string.IsNullOrEmpty(dateStr))
        {
            return DateTime.Now;
        }

        long ticks = Convert.ToInt64(dateStr);
        return new DateTime(ticks);
    }

    public static bool ShowHintVideoAfterWin()
    {
        return ConfigController.GetDelayHintAdConfig() == 1;
    }

    /// <summary>
    /// Same last-digit rule as GiftManager.IsShowRewardButton.
    /// </summary>
    public static bool IsShowRewardButton(int level)
    {
        int lastDigit = level % 10;
        return lastDigit == 2 || lastDigit == 4 || lastDigit == 7 || lastDigit == 9;
    }

    /// <summary>
    /// 是否展示插屏
    /// </summary>
    public static bool ShouldShowInterstialAd(int level)
    {
        // The checks run in order, and the first one that fails returns false.
        if(CPlayerPrefs.IsInNoAdsTime())
        {
            return false;
        }
        
        int curTimestamp = Utils.TimeUtil.GetCurrentServerUnixTimeStamp();
        int lastWatchVideoTime = CPlayerPrefs.GetInt(LAST_WATCH_VIDEO_AD_TIME, 0);
        // Skips interstitials within 60 seconds of the last rewarded video.
        if (curTimestamp - lastWatchVideoTime < NO_INTERSTITIAL_SECONDS_AFTER_VIDEO)
        {
            return false;
        }

        int model = ConfigController.GetInterstialTestMode();
        // Only in test mode 2 does the interval check apply.
        if (model == 2 && !CPlayerPrefs.IsOverInterstialInterval())
        {
            return false;
        }

        return ShouldShowInterstialAdByLevel(level, GetInterstialTimesMultiple());
    }

    private static List<AdMultipleInfo> GetInterstialTimesMultiple()
    {
        // Tiers come from the "interstial" trigger's "multiple" array when the config has one,
        // otherwise from the defaults below.
        JSONNode optionNode = ConfigController.GetTrigger("interstial");
        if(optionNode != null)
        {
            List<AdMultipleInfo> list = new List<AdMultipleInfo>();
            var options = optionNode["multiple"].AsArray;
            for (int i = 0; i < options.Count; i++)
            {
                var node = options[i];
                if(node != null)
                {
                    var item = new AdMultipleInfo()
                    {
                        level = node["level"].AsInt,
                        times = node["times"].AsInt
                    };

                    list.Add(item);
                }
            }

            return list;
        }

        return new List<AdMultipleInfo>
        {
            new AdMultipleInfo(){level = 10 , times = 50},
            new AdMultipleInfo(){level = 20 , times = 2},
            new AdMultipleInfo(){level = 30 , times = 1},
            new AdMultipleInfo(){level = 1000 , times = 1},
        };
    }

    /// <summary>
    /// 获取当前关卡的插屏倍数
    /// </summary>
    static bool ShouldShowInterstialAdByLevel(int level, List<AdMultipleInfo> tiers)
    {
        if (tiers == null || tiers.Count == 0)
        {
            return false;
        }

        // Sorts in place in ascending order, so the first tier whose level bound is at or above
        // the level applies. With the defaults and a level-times value k, level 15 falls in the 20
        // tier and needs retryCountForAd ≥ 2k. Level 10 needs 50k, and any level above 1000 gives
        // false.
        tiers.Sort((x, y) => x.level.CompareTo(y.level));

        foreach (var it in tiers)
        {
            if (level <= it.level)
            {
                return retryCountForAd >= it.times * ConfigController.GetInterstialLevelTimes();
            }
        }

        return false;
    }

    public static void RecordVideoAdLastTime()
    {
        // 记录当前时间戳
        CPlayerPrefs.SetInt(LAST_WATCH_VIDEO_AD_TIME, Utils.TimeUtil.GetCurrentServerUnixTimeStamp());
        CPlayerPrefs.Save();
    }

    public static void ResetCurLevelRetryTimes()
    {
        PlatformUtils.ResetCurLevelRetryTimes();
    }

    public static void OnClueFound()
    {
        // The count never goes below 0, and the new value is written both locally and to the
        // platform.
        int clueCount = GetLeftClueCount();
        if(clueCount > 0)
        {
            clueCount--;
            RecordLeftClueCount(clueCount);
            PlatformUtils.RecordLeftClueCount(clueCount);
        }
    }

    public static void RecordLeftClueCount(int count)
    {
        PlayerPrefs.SetInt(PREF_KEY_LEFT_CLUE_COUNT, count);
        PlayerPrefs.Save();
    }

    public static int GetLeftClueCount()
    {
        // When nothing has been saved yet, the default is the current chapter's full clue total.
        return PlayerPrefs.GetInt(PREF_KEY_LEFT_CLUE_COUNT, GetCurChapterClueCount());
    }

    public static int GetCurChapterClueCount()
    {
        ChapterInfo cur = LevelManager.Instance.GetCurrentChapter();
        if(cur != null)
        {
            int clueCount = 0;

            // Adds up the Clues length of every level in the chapter; a missing chapter gives 0.
            for (int i = 0; i < cur.LevelList.Length; i++)
            {
                LevelInfo level = cur.LevelList[i];
                for (int j = 0; j < level.Clues.Length; j++)
                {
                    clueCount ++;
                }
            }

            return clueCount;
        }
        return 0;
    }

    public static void RecordCurPlayLevel()
    {
        int level = LevelManager.Instance.GetDisplayLevel();
        PlatformUtils.RecordCurPlayLevel(level);
    }

    public static void AddFreeHint(int count)
    {
        int freeCount = GetFreeHint();
        freeCount += count;

        PlayerPrefs.SetInt(PREF_KEY_FREE_HINT_COUNT, freeCount);
        PlayerPrefs.Save();
    }

    public static void CosumeFreeHint()
    {
        // Stops at 0; consuming with none left does nothing.
        int freeCount = GetFreeHint();
        if (freeCount > 0)
        {
            freeCount--;
            PlayerPrefs.SetInt(PREF_KEY_FREE_HINT_COUNT, freeCount);
            PlayerPrefs.Save();
        }
    }

    public static int GetFreeHint()
    {
        return PlayerPrefs.GetInt(PREF_KEY_FREE_HINT_COUNT, 0);
    }

    public static void ShowNotificationGuide()
    {
        int curLevel = LevelManager.Instance.GetDisplayLevel();
    }

    public static void AddInfiniteLifeEndTime()
    {
        // Extends from whichever is later, now or the stored end. With 200 s left the end moves
        // 600 s further, leaving 800 s. Once it has expired, the end becomes now + 600.
        int endTime = GetInfiniteLifeEndTime();
        int curTimestamp = Utils.TimeUtil.GetCurrentServerUnixTimeStamp();
        if(curTimestamp > endTime)
        {
            endTime = curTimestamp;
        }

        PlayerPrefs.SetInt(PREF_KEY_INFINITE_LIFE_END_TIME, endTime + INFINITE_LIFE_TIME);
        PlayerPrefs.Save();

        // Listeners are told the current hearts so they can redraw for the new window.
        GameEvents.EnergyChangeEvent.Invoke(WalletManager.Instance.Hearts);
    }

    public static int GetInfiniteLifeEndTime()
    {
        return PlayerPrefs.GetInt(PREF_KEY_INFINITE_LIFE_END_TIME, 0);
    }

    /// <summary>
    /// 是否无限生命时间
    /// </summary>
    public static bool IsInfiniteLifeTime()
    {
        int endTime = GetInfiniteLifeEndTime();
        int curTimestamp = Utils.TimeUtil.GetCurrentServerUnixTimeStamp();
        // Strictly greater, so the window ends exactly at the stored second.
        return endTime > curTimestamp;
    }

    /// <summary>
    /// 是否展示浮窗
    /// </summary>
    public static bool IsShowFloatAd()
    {
        int chapter = LevelManager.Instance.CurrentChapter;
        int level = LevelManager.Instance.CurrentLevel;
        // Shows only from chapter 3 on, at levels 3 and 8.
        return chapter >= 3 && (level == 3 || level == 8);
    }

    public static bool IsShowInHouseAdInFinal()
    {
        int chapter = LevelManager.Instance.CurrentChapter;
        int level = LevelManager.Instance.CurrentLevel;

        // True only on the last level of the last chapter.
        if(chapter == LevelManager.Instance.ChapterCount && level == LevelManager.Instance.GetChapter(chapter).LevelList.Length)
        {
            return true;
        }

        return false;
    }

    public static bool IsReferNewMode()
    {
        return PlatformUtils.GetReferNewMode() == 2;
    }

    public static bool ShouldHintCostCoin()
    {
        return CPlayerPrefs.GetBool("hcnab", false);
    }

    public static void SetHintCostCoinEnable(bool isEnable)
    {
        CPlayerPrefs.SetBool("hcnab", isEnable);
        CPlayerPrefs.Save();
    }

    public static bool ShouldShowGetCoinsDialog()
    {
        // Any stored value other than 1, including the unset default 0, means show.
        return PlayerPrefs.GetInt("game_show_coin_dlg") != 1;
    }

    public static void SetGetCoinsDontShowAgain()
    {
        PlayerPrefs.SetInt("game_show_coin_dlg", 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 当前被分配了看一次视频的模式
    /// </summary>
    public static bool IsHintOneVideoAdMode()
    {
        // Modes 1, 2 and 3 are separate config values, so at most one of these three checks is
        // true.
        return ConfigController.GetFreeHintMode() == 1;
    }

    /// <summary>
    /// 当前被分配了看多次后后获取免费
    /// </summary>
    public static bool IsHintMultipleVideoAdMode()
    {
        return ConfigController.GetFreeHintMode() == 2;
    }

    /// <summary>
    /// 分配插屏模式
    /// </summary>
    public static bool IsHintInterstialAdMode()
    {
        return ConfigController.GetFreeHintMode() == 3;
    }
}
