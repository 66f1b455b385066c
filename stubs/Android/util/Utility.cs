// Stand-in for the app's Java helper class (com.example.detective.util.Utility): logs printed,
// no rating prompt, no other apps installed, no quit time recorded.
using System;

namespace Android.util
{
	public static class Utility
	{
		public static void log(string text)
		{
			Console.WriteLine("[Log] " + text);
		}

		public static void logcat(string text)
		{
			Console.WriteLine("[Logcat] " + text);
		}

		public static bool ratingUsOnTrigger()
		{
			return false;
		}

		public static bool isAppInstalled(string pkg)
		{
			return false;
		}

		public static bool openInMarketWithUrl(string url)
		{
			Console.WriteLine("[Market] " + url);
			return true;
		}

		public static void trackTrVideoAdClickLog(string appId, string pkg, string category, string adId)
		{
			Console.WriteLine("[Analytics] ad click " + appId + "," + pkg + "," + category + "," + adId);
		}

		// Milliseconds; the app was never quit before here.
		public static long GetLastQuitTime()
		{
			return 0;
		}
	}
}
