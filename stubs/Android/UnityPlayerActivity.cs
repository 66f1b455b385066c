// Stand-in for the app's Java activity (com.example.detective.UnityPlayerActivity): launch
// answers from the host file, records and toasts printed, billing that never takes payment.
using System;

namespace Android
{
	public static class UnityPlayerActivity
	{
		static bool superBundleGuideShow;
		static bool welcomRewardShown;

		public static void sendFeedback()
		{
			Console.WriteLine("[Feedback] send feedback");
		}

		public static void gotoGooglePlayPage()
		{
			Console.WriteLine("[Rating] open the store page");
		}

		public static void shareApp()
		{
			Console.WriteLine("[Share] share the app");
		}

		public static string getReferKeyword()
		{
			return Host.String("refer_keyword");
		}

		public static string getLaunchURLString()
		{
			return Host.String("launch_url");
		}

		// The ten empty strings and the force flag only matter to a real remote-config fetch.
		public static string getConfigString(string a, string b, string c, string d, string e, string f, string g, string h, string i, string j, string isForce)
		{
			return Host.String("config");
		}

		public static bool isFromHintNotify()
		{
			return Host.Bool("from_hint_notify");
		}

		public static bool isFromUnlimitedEnergyNotify()
		{
			return Host.Bool("from_unlimited_energy_notify");
		}

		public static bool isFromNewChapterNotify()
		{
			return Host.Bool("from_new_chapter_notify");
		}

		public static bool isFromClueNotify()
		{
			return Host.Bool("from_clue_notify");
		}

		public static bool isUserBehaviorLogEnable()
		{
			return Host.Bool("user_behavior_log");
		}

		public static int getRfNewMode()
		{
			return Host.Int("rf_new_mode");
		}

		public static void recordHearts(int hearts)
		{
			Console.WriteLine("[Record] hearts " + hearts);
		}

		public static void recordCurrnetPlayLevel(int level)
		{
			Console.WriteLine("[Record] current level " + level);
		}

		public static void recordNextChapterTitle(string title)
		{
			Console.WriteLine("[Record] next chapter " + title);
		}

		public static void recordLeftClueCount(int count)
		{
			Console.WriteLine("[Record] clues left " + count);
		}

		public static void resetCurLevelRetryTimes()
		{
			Console.WriteLine("[Record] level retries reset");
		}

		public static void setSuperBundleGuideShow()
		{
			superBundleGuideShow = true;
			Console.WriteLine("[Record] superior bundle guide shown");
		}

		public static bool isSuperBundleGuideShow()
		{
			return superBundleGuideShow;
		}

		public static bool isSecondDay()
		{
			return Host.Bool("second_day");
		}

		public static void recordMaxPassedLevel(int level)
		{
			Console.WriteLine("[Record] max passed level " + level);
		}

		public static void recordMaxLevelCount(int count)
		{
			Console.WriteLine("[Record] level count " + count);
		}

		public static bool getRemoveAdsUnlocked()
		{
			return false;
		}

		public static bool isSuperiorBundleUnlocked()
		{
			return false;
		}

		public static bool isShowWelcomReward()
		{
			return Host.Bool("welcome_reward") && !welcomRewardShown;
		}

		public static void recordWelcomRewardShow()
		{
			welcomRewardShown = true;
			Console.WriteLine("[Record] welcome reward shown");
		}

		public static void purchaseCoins(string sku, string verify)
		{
			Unpaid(sku);
		}

		public static void purchaseItem(string sku, string verify)
		{
			Unpaid(sku);
		}

		public static void showToast(string text)
		{
			Console.WriteLine("[Toast] " + text);
		}

		public static void syncTimestamp()
		{
			Host.Send("SyncTime", "OnTimestampSynced", DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString());
		}

		// There is no store here: every purchase fails.
		static void Unpaid(string what)
		{
			Console.WriteLine("[Billing] " + what + ": not paid");
			Host.Send("PaymentController", "PaymentFailure", what);
		}
	}
}
