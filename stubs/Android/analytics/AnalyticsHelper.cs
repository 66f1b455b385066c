// Stand-in for the app's Java analytics helper (com.example.detective.analytics.AnalyticsHelper):
// events printed.
using System;

namespace Android.analytics
{
	public static class AnalyticsHelper
	{
		public static void sendEvents(string category, string action, string label)
		{
			Console.WriteLine("[Analytics] " + category + "," + action + "," + label);
		}

		public static void sendRealTimeEvents(string category, string action, string label)
		{
			Console.WriteLine("[Analytics.RealTime] " + category + "," + action + "," + label);
		}
	}
}
