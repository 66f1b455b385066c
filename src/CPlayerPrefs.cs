/*
 * Persists game flags, counters and timed offers in Unity PlayerPrefs. The typed getters apply
 * their defaults only when a key is absent, and bools and DateTimes are encoded on top of ints and
 * strings. Feature methods build on these wrappers under fixed key strings: one-shot flags,
 * incrementing counters, and end-time windows. The windows are stored as server Unix seconds that
 * are extended, tested and rendered as countdown text. Most feature setters call Save right away,
 * while the generic setters, SetDateTime and the two appevent counters leave flushing to a later
 * Save.
 */
using System;
using UnityEngine;

public static class CPlayerPrefs
{
    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }
    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }
    public static void DeleteAll()
    {
        PlayerPrefs.DeleteAll();
    }
    /// <summary>
    /// The default is returned only when the key is missing; any stored value, even 0, wins over
    /// it.
    /// </summary>
    public static int GetInt(string key, int defaultValue = 0)
    {
        return HasKey(key) ? (PlayerPrefs.GetInt(key)) : defaultValue;
    }
    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }
    public static float GetFloat(string key, float defaultValue = 0)
    {
        return HasKey(key) ? (PlayerPrefs.GetFloat(key)) : defaultValue;
    }
    public static void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }
    public static string GetString(string key, string defaultValue = null)
    {
        return HasKey(key) ? (PlayerPrefs.GetString(key)) : defaultValue;
    }
    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }
    /// <summary>
    /// Bools are stored as ints: only a stored 1 reads as true, so any other stored int, such as 2,
    /// reads as false.
    /// </summary>
    public static bool GetBool(string key, bool defaultValue = false)
    {
        return HasKey(key) ? (1 == PlayerPrefs.GetInt(key)) : defaultValue;
    }

    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
    /// <summary>
    /// Falls back the same way for a missing key and for a stored string that does not parse. With
    /// no default given, the fallback is the current server time read from the SyncTime singleton.
    /// </summary>
    public static DateTime GetDateTime(string key, DateTime? defaultValue = null)
    {
        DateTime dateTime;

        if (HasKey(key))
        {
            if (!DateTime.TryParse(PlayerPrefs.GetString(key), out dateTime))
            {
                dateTime = defaultValue.HasValue ? defaultValue.Value : MonoSingleton<SyncTime>.Instance.ServerTime;
            }

        }
        else
        {
            dateTime = defaultValue.HasValue ? defaultValue.Value : MonoSingleton<SyncTime>.Instance.ServerTime;
        }

        return dateTime;
    }

    /// <summary>
    /// Passing null removes the key, so a later GetDateTime returns its fallback rather than an old
    /// value. Otherwise the value is stored as DateTime's default string form, which GetDateTime
    /// parses back.
    /// </summary>
    public static void SetDateTime(string key, DateTime? dateTime)
    {
        if (dateTime == null)
        {
            PlayerPrefs.DeleteKey(key);
        }
        else
        {
            PlayerPrefs.SetString(key, dateTime.Value.ToString());
        }
    }

    /// <summary>
    /// Flushes pending PlayerPrefs writes; the generic Set methods above rely on this being called
    /// at some point.
    /// </summary>
    public static void Save()
    {
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Compares a stored read version, which defaults to 1 when never written, against
    /// CHALLENGE_VERSION. With the constant at 3, a fresh install reports a new change.
    /// </summary>
    public static bool IsChallengeNewChange()
    {
        int read_version = PlayerPrefs.GetInt("challenge_new_badge", 1);

        return CHALLENGE_VERSION > read_version;
    }

    /// <summary>
    /// Increments the stored read version by one rather than setting it to CHALLENGE_VERSION. From
    /// a fresh state 1 becomes 2, which is still below 3, so IsChallengeNewChange stays true until
    /// this runs a second time.
    /// </summary>
    public static void SetChallengeNewChangeRead()
    {
        int read_version = PlayerPrefs.GetInt("challenge_new_badge", 1);

        PlayerPrefs.SetInt("challenge_new_badge", read_version + 1);
        PlayerPrefs.Save();
    }

    public const int CHALLENGE_VERSION = 3;    

    /// <summary>
    /// Seconds of ad-free time granted per call to AddNoAdsEndTime.
    /// </summary>
    public const int NO_ADS_TIME_PER_VIDOE = 300;
    /// <summary>
    /// Extends the ad-free window from whichever is later, the stored end or now, so time stacks
    /// while active but never counts an expired gap. With end 1000 and now 900 the result is 1300;
    /// with end 1000 and now 1200 it is 1500.
    /// </summary>
    public static  void AddNoAdsEndTime()
    {
        int end_time  = GetNoAdsEndTime();

        int curTime = Utils.TimeUtil.GetCurrentServerUnixTimeStamp();
        if(curTime > end_time)
        {
            end_time = curTime;
        }

        PlayerPrefs.SetInt("no_ads_end_time", end_time + NO_ADS_TIME_PER_VIDOE);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Returns 0 when never set, which is in the past for any real timestamp, so the window reads
    /// as inactive.
    /// </summary>
    public static int GetNoAdsEndTime()
    {
        return PlayerPrefs.GetInt("no_ads_end_time", 0);
    }

    /// <summary>
    /// Renders remaining time as mm:ss: 125 seconds left gives 2 minutes and 5 seconds, "02:05".
    /// Minutes are not capped, so 6000 seconds shows "100:00".
    /// </summary>
    public static string GetNoAdsTimeLeft()
    {
        int end_time = GetNoAdsEndTime();

        int curTime = Utils.TimeUtil.GetCurrentServerUnixTimeStamp();

        if(curTime > end_time)
        {
            return ZERO_TIME_IN_MIN_SEC;
        }

        int total_seconds = end_time - curTime;
        int minuts = Mathf.FloorToInt(total_seconds / 60f);
        int seconds = Mathf.FloorToInt(total_seconds - minuts * 60);

        return string.Format("{0:00}:{1:00}", minuts, seconds);
    }

    /// <summary>
    /// Strict comparison: at exactly the end second the window counts as over, while
    /// GetNoAdsTimeLeft formats "00:00" from zero remaining.
    /// </summary>
    public static bool IsInNoAdsTime()
    {
        int end_time = GetNoAdsEndTime();

        int curTime = Utils.TimeUtil.GetCurrentServerUnixTimeStamp();

        return end_time > curTime;
    }
    /// <summary>
    /// The flag getters default to true for first-time checks and to false for ever-shown or
    /// ever-used checks, so an untouched install is treated as new.
    /// </summary>
    public static bool IsNoAdsFirstTime()
    {
        return GetBool("no_ads_first_time", true);
    }
    public static void SetNoAdsFirstTime(bool isFirstTime)
    {
        SetBool("no_ads_first_time", isFirstTime);
        PlayerPrefs.Save();
    }

    public static bool IsFirstTimePlay()
    {
        return GetBool("is_first_play", true);
    }

    public static void SetFirstTimePlay(bool isFirstTime)
    {
        SetBool("is_first_play", isFirstTime);
        PlayerPrefs.Save();
    }

    public static bool EverUsedHint()
    {
        return GetBool("ever_used_hint", false);
    }

    public static void SetUsedHint(bool usedHint)
    {
        SetBool("ever_used_hint", usedHint);
        PlayerPrefs.Save();
    }

    public static bool EverShowFreeCoinGuide()
    {
        return GetBool("ever_show_free_coin_guide", false);
    }

    public static void SetShowFreeCoinGuide(bool shown)
    {
        SetBool("ever_show_free_coin_guide", shown);
        PlayerPrefs.Save();
    }

    public static bool EverShowEraserGuide()
    {
        return GetBool("ever_show_eraser_guide", false);
    }

    public static void SetShowEraserGuide(bool shown)
    {
        SetBool("ever_show_eraser_guide", shown);
        PlayerPrefs.Save();
    }

    public static bool IsFirstOpenShop()
    {
        return GetBool("is_first_open_shop", true);
    }

    public static void SetFirstTimeOpenShop(bool isFirstTime)
    {
        SetBool("is_first_open_shop", isFirstTime);
        PlayerPrefs.Save();
    }

    public static bool IsFreeSpinRewardUsed()
    {
        return GetBool("is_free_spin_reward_used", false);
    }

    public static void SetFreeSpinRewardUsed(bool used)
    {
        SetBool("is_free_spin_reward_used", used);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// These two appevent counters are written without Save, unlike the other counters in this
    /// class.
    /// </summary>
    public static void AddRewardTimes()
    {
        int rewardTimes = GetInt("appevent_reward_video", 0);
        rewardTimes++;
        SetInt("appevent_reward_video", rewardTimes);
    }

    public static void AddHintTimes()
    {
        int hintTimes = GetInt("appevent_hint", 0);
        hintTimes++;
        SetInt("appevent_hint", hintTimes);
    }

    /// <summary>
    /// Counts rewarded ad views only while the displayed level is 30 or lower; from level 31 on the
    /// call does nothing.
    /// </summary>
    public static void RecordRewardedAdViewCount()
    {
        int lv = LevelManager.Instance.GetDisplayLevel();
        if(lv > 30) return;
        int rcCount = GetInt("rewarded_ad_view_count", 0);
        rcCount ++;
        SetInt("rewarded_ad_view_count", rcCount);
        PlayerPrefs.Save();
    }

    public static int GetRewardedAdViewCount()
    {
        return GetInt("rewarded_ad_view_count", 0);
    }

    public static void RecordInterstialShowTime()
    {
        SetInt("last_show_interstial_ad_time", Utils.TimeUtil.GetCurrentServerUnixTimeStamp());
        PlayerPrefs.Save();
    }

    /// <summary>
    /// True only when strictly more seconds than the configured interval have passed since the last
    /// recorded interstitial. With nothing recorded, lastTime is 0, so the gap is the full current
    /// timestamp.
    /// </summary>
    public static bool IsOverInterstialInterval()
    {
        int lastTime = GetInt("last_show_interstial_ad_time", 0);
        int gap = Utils.TimeUtil.GetCurrentServerUnixTimeStamp() - lastTime;

        return gap > ConfigController.GetInterstialInterval();
    }

    public static void RecordRewardCoinGotTime()
    {
        SetInt("get_superior_bundle_coin_time", Utils.TimeUtil.GetCurrentServerUnixTimeStamp());
        PlayerPrefs.Save();
    }

    public static int GetLastRewardCoinGotTime()
    {
        return GetInt("get_superior_bundle_coin_time", 0);
    }

    /// <summary>
    /// The superior bundle guide flag is kept through PlatformUtils, not under a PlayerPrefs key in
    /// this class.
    /// </summary>
    public static void RecordSuperiorBundleGuideShow()
    {
        PlatformUtils.SetSuperBundleGuideShow();
    }

    public static bool IsSuperiorBundleGuideShow()
    {
        return PlatformUtils.IsSuperBundleGuideShow();
    }

    public static void RecordSuperBundleEntryShowCount()
    {
        int count = GetInt("show_superior_bundle_entry_count", 0);
        count ++;
        SetInt("show_superior_bundle_entry_count", count);
        PlayerPrefs.Save();
    }
    
    /// <summary>
    /// Players start with 3 free skips when the key has never been written.
    /// </summary>
    public static int GetFreeSkipLevelChance()
    {
        return GetInt("free_skip_level_count", 3);
    }

    /// <summary>
    /// Decrements but clamps at 0, so an exhausted or negative stored count is written back as 0.
    /// </summary>
    public static void RemoveFreeSkipLevelChance()
    {
        int count = GetInt("free_skip_level_count", 3);

        if(count <= 0)
        {
            count = 0;
        }
        else
        {
            count --;
        }

        SetInt("free_skip_level_count", count);
        PlayerPrefs.Save();
    }

    public static void RecordFloatPigShowTime()
    {
        SetInt("float_pig_show_time", Utils.TimeUtil.GetCurrentServerUnixTimeStamp());
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Adds onto the current count, which defaults to 1 when unset, so adding 2 on a fresh install
    /// stores 3.
    /// </summary>
    public static void AddFreeBoostTimes(int count)
    {
        int org_count = GetFreeBoostTimes();
        org_count += count;
        SetInt("free_boost_times", org_count);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Same clamp as the skip chances: 1 becomes 0, and 0 or below is written as 0.
    /// </summary>
    public static void RemoveFreeBoostTimes()
    {
        int org_count = GetFreeBoostTimes();

        if(org_count >= 1)
        {
            org_count -= 1;
        }
        else
        {
            org_count = 0;
        }

        SetInt("free_boost_times", org_count);
        PlayerPrefs.Save();
    }

    public static int GetFreeBoostTimes()
    {
        return GetInt("free_boost_times", 1);
    }

    public static bool IsShowDreamGuide()
    {
        return GetBool("is_show_dream_guide", false);
    }

    public static void SetDreamGuideShow(bool isShow)
    {
        SetBool("is_show_dream_guide", isShow);
        PlayerPrefs.Save();
    }

    public static bool IsShowStageUpgradeGuide()
    {
        return GetBool("is_show_stage_upgrade_guide", false);
    }

    public static void SetStageGuideShow(bool isShow)
    {
        SetBool("is_show_stage_upgrade_guide", isShow);
        PlayerPrefs.Save();
    }

    public static bool IsShowStickmanUpgradeGuide()
    {
        return GetBool("is_show_stickman_upgrade_guide", false);
    }

    public static void SetStickmanGuideShow(bool isShow)
    {
        SetBool("is_show_stickman_upgrade_guide", isShow);
        PlayerPrefs.Save();
    }

    public static bool IsShowWPUpgradeGuide()
    {
        return GetBool("is_show_wp_stage_upgrade_guide", false);
    }

    public static void SetWPUpgradeGuideShow(bool isShow)
    {
        SetBool("is_show_wp_stage_upgrade_guide", isShow);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Eight minutes in seconds per free-coins extension; AddFreeCoinsEndTime stacks it the same
    /// way as the ad-free window.
    /// </summary>
    public const int FREE_COINS_TIME_PER_INTERVEL = 60 * 8;
    public static  void AddFreeCoinsEndTime()
    {
        int end_time  = GetFreeCoinsEndTime();

        int curTime = Utils.TimeUtil.GetCurrentServerUnixTimeStamp();
        if(curTime > end_time)
        {
            end_time = curTime;
        }

        PlayerPrefs.SetInt("free_coins_end_time", end_time + FREE_COINS_TIME_PER_INTERVEL);
        PlayerPrefs.Save();
    }

    public static int GetFreeCoinsEndTime()
    {
        return PlayerPrefs.GetInt("free_coins_end_time", 0);
    }

    public static string GetFreeCoinsClockTimeLeft()
    {
        int end_time = GetFreeCoinsEndTime();

        int curTime = Utils.TimeUtil.GetCurrentServerUnixTimeStamp();

        if(curTime > end_time)
        {
            return ZERO_TIME_IN_MIN_SEC;
        }

        int total_seconds = end_time - curTime;
        int minuts = Mathf.FloorToInt(total_seconds / 60f);
        int seconds = Mathf.FloorToInt(total_seconds - minuts * 60);

        return string.Format("{0:00}:{1:00}", minuts, seconds);
    }

    /// <summary>
    /// Same arithmetic as the clock form, rendered as words without padding: 125 seconds gives
    /// "2min 5s". Once expired it still returns "00:00" rather than this format.
    /// </summary>
    public static string GetFreeCoinsTimeLeft()
    {
        int end_time = GetFreeCoinsEndTime();

        int curTime = Utils.TimeUtil.GetCurrentServerUnixTimeStamp();

        if(curTime > end_time)
        {
            return ZERO_TIME_IN_MIN_SEC;
        }

        int total_seconds = end_time - curTime;
        int minuts = Mathf.FloorToInt(total_seconds / 60f);
        int seconds = Mathf.FloorToInt(total_seconds - minuts * 60);

        return string.Format("{0}min {1}s", minuts, seconds);

    }

    public static bool IsInFreeCoinsTime()
    {
        int end_time = GetFreeCoinsEndTime();

        int curTime = Utils.TimeUtil.GetCurrentServerUnixTimeStamp();

        return end_time > curTime;
    }


    /// <summary>
    /// 48 hours in seconds, 172800, added per super bundle extension.
    /// </summary>
    public const int SUPER_BUNDLE_TIME_PER_INTERVEL = 60 * 60 * 48;
    public static  void AddSuperBundleEndTime()
    {
        int end_time  = GetSuperBundleEndTime();

        int curTime = Utils.TimeUtil.GetCurrentServerUnixTimeStamp();
        if(curTime > end_time)
        {
            end_time = curTime;
        }

        PlayerPrefs.SetInt("super_bundle_end_time", end_time + SUPER_BUNDLE_TIME_PER_INTERVEL);
        PlayerPrefs.Save();
    }

    public static int GetSuperBundleEndTime()
    {
        return PlayerPrefs.GetInt("super_bundle_end_time", 0);
    }

    /// <summary>
    /// Splits remaining seconds into hours, minutes and seconds: 3725 gives 1, 2 and 5, "01:02:05",
    /// and a fresh 48-hour window reads "48:00:00". After expiry it returns the two-field "00:00"
    /// instead.
    /// </summary>
    public static string GetSuperBundleClockTimeLeft()
    {
        int end_time = GetSuperBundleEndTime();

        int curTime = Utils.TimeUtil.GetCurrentServerUnixTimeStamp();

        if(curTime > end_time)
        {
            return ZERO_TIME_IN_MIN_SEC;
        }

        int total_seconds = end_time - curTime;
        int hours = Mathf.FloorToInt(total_seconds / 3600f);
        int minuts = Mathf.FloorToInt((total_seconds - hours * 3600) / 60f);
        int seconds = Mathf.FloorToInt(total_seconds - hours * 3600 - minuts * 60);

        return string.Format("{0:00}:{1:00}:{2:00}", hours, minuts, seconds);
    }

    public static bool IsInSuperBundleTime()
    {
        int end_time = GetSuperBundleEndTime();

        int curTime = Utils.TimeUtil.GetCurrentServerUnixTimeStamp();

        return end_time > curTime;
    }

    /// <summary>
    /// Marks a key as done with a saved true flag; IsRecordLog reads it back with false as the
    /// default.
    /// </summary>
    public static void SetRecordLog(string key)
    {
        SetBool(key, true);
        PlayerPrefs.Save();
    }

    public static bool IsRecordLog(string key)
    {
        return GetBool(key, false);
    }

    /// <summary>
    /// Only builds a composite key by joining the two parts with an underscore, so "a" and "b" give
    /// "a_b"; nothing is read or written.
    /// </summary>
    public static string GetRecordLog(string key1, string key2)
    {
        return key1 + "_" + key2;
    }

    public static void RecordHintClickTimes()
    {
        int count = GetHintClickTimes();
        count++;
        SetInt("hint_click_times", count);
        PlayerPrefs.Save();
    }

    public static int GetHintClickTimes()
    {
        return GetInt("hint_click_times", 0);
    }

    /// <summary>
    /// Each of these counters starts from 0 when unset, adds one and saves at once.
    /// </summary>
    public static void RecordTotalWrongCount()
    {
        int count = GetTotalWrongCount();
        count ++;
        SetInt("level_wrong_count", count);
        PlayerPrefs.Save();
    }

    public static int GetTotalWrongCount()
    {
        return GetInt("level_wrong_count", 0);
    }

    public static void RecordTotalFailCount()
    {
        int count = GetTotalFailCount();
        count ++;
        SetInt("level_fail_count", count);
        PlayerPrefs.Save();
    }

    public static int GetTotalFailCount()
    {
        return GetInt("level_fail_count", 0);
    }

    public static void Record1DiffLeftCount()
    {
        int count = Get1DiffLeftCount();
        count ++;
        SetInt("one_diff_left_count", count);
        PlayerPrefs.Save();
    }

    public static int Get1DiffLeftCount()
    {
        return GetInt("one_diff_left_count", 0);
    }

    /// <summary>
    /// Returned by every countdown method once the server time is past the stored end time.
    /// </summary>
    public const string ZERO_TIME_IN_MIN_SEC = "00:00";
}
