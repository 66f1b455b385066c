/*
 * Keeps an estimate of server time by asking the platform for a sync at start, storing the seconds
 * value it sends back and adding the time a stopwatch has run since then; until a sync arrives,
 * the local clock is used. TestHelper uses that time and level, coin and video counts to decide
 * whether to show an in-app purchase guide, and builds its two offers.
 */
using System;
using System.Diagnostics;
using Utils;
using UnityEngine;

using Debug = UnityEngine.Debug;

public class SyncTime : MonoSingleton<SyncTime>
{
	long syncedTimestamp;
	Stopwatch stopwatch;

	void Start ()
	{
		SyncServerTime ();
		AutoLoginIfNeeded ();
	}

	public void SyncServerTime ()
	{
		PlatformUtils.SyncTime ();
	}


	public void OnTimestampSynced (string time)
	{
		long timestamp = Convert.ToInt64 (time);
		Debug.Log ("On server time synced: " + timestamp + "," + TimeUtil.IsSameDay(timestamp, timestamp));
		SaveTimestampAndWatch (time);
	}

	void SaveTimestampAndWatch (string time)
	{
		syncedTimestamp = Convert.ToInt64 (time);
		StartTimeWatch ();
	}

	void StartTimeWatch ()
	{
		if (stopwatch != null) {
			stopwatch.Stop ();
		}
		stopwatch = new Stopwatch ();
		stopwatch.Start ();
	}

	public int GetServerTimestamp ()
	{
		// A positive timestamp means a sync has arrived, which also means the stopwatch exists.
		// Example: synced 1700000000 with 12.6 s elapsed gives 1700000013 after Convert.ToInt32
		// rounds.
		if (syncedTimestamp <= 0) {
			return TimeUtil.GetCurrentUnixTimeStamp();
		}
		return Convert.ToInt32 (syncedTimestamp + stopwatch.Elapsed.TotalSeconds);
	}

	public System.DateTime ServerTime
	{
		get
		{
			if (syncedTimestamp <= 0) {
				return System.DateTime.Now;
			}
			int seconds = Convert.ToInt32 (syncedTimestamp + stopwatch.Elapsed.TotalSeconds);

			System.DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)); 
			// Appending seven zeros multiplies the seconds by 10,000,000, the number of ticks in
			// one second.
			long ticks = long.Parse(seconds + "0000000"); 
			System.TimeSpan toNow = new System.TimeSpan(ticks); 
			return dtStart.Add(toNow);  
		}
	}

	void AutoLoginIfNeeded ()
	{
	}

	void OnLoginFail (string msg)
	{
		Debug.Log ("Login fail:" + msg);
	}
}


public class TestHelper
{

	public static bool ShouldShowIAPGuide(bool isFromHome = false)
	{
		int levelNum = LevelManager.Instance.GetDisplayLevel ();
		if (IapStrategy.IsInIAPGuideShowTime ()) {
			return false;
		}
		// Level 20 outside the home screen shows the guide before the target-level and cooldown
		// checks apply.
		if (levelNum == 20 && !isFromHome) {
			return true;
		}
		if (levelNum < IapStrategy.TARGET_LEVEL) {
			return false;
		}
		if (levelNum < 100 && isFromHome) {
			return false;
		}

		DateTime endTime = CPlayerPrefs.GetDateTime(IapStrategy.KEY_LAST_IAP_GUIDE_END_TIME, DateTime.MinValue);
		// A guide that ended less than five hours ago blocks another; with no saved end time the
		// minimum date makes the gap huge.
		if ((SyncTime.Instance.ServerTime - endTime).TotalHours < 5) {
			return false;
		}

		int levelVideoCount = UserBehaviour.Instance.GetLevelVideoCnt ();
		if (WalletManager.Instance.Coins >= 300 && levelVideoCount < 2) {
			return false;
		}
		if (levelNum >= IapStrategy.TARGET_LEVEL && levelNum < 100 && IapStrategy.GetIAPGuideShowTimes () >= 2) {
			return false;
		}

		return true;
	}

	public static PayableUnit GetIAPGuidePayableUnit()
	{
		return GetIAPBeginnerGuideSkuInfo ();
	}

	public static PayableUnit GetIAPGuideSkuInfo()
	{
		return PayableUnit.Create (
			"mega_offer2",
			1.99f,
			4.99f,
			2000,
			8,
			2,
			40
		);
	}

	public static PayableUnit GetIAPBeginnerGuideSkuInfo ()
	{
		return PayableUnit.Create (
			"mega_offer",
			2.99f,
			5.99f,
			4000,
			20,
			3,
			50
		);
	}


}
