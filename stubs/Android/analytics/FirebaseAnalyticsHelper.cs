// Stand-in for the app's Java Firebase helper (com.example.detective.analytics.FirebaseAnalyticsHelper):
// each event is printed.
using System;

namespace Android.analytics
{
	public static class FirebaseAnalyticsHelper
	{
		public static void sendEvent(string name, string paramsJson)
		{
			Console.WriteLine("[Firebase] " + name + " " + paramsJson);
		}
	}
}
