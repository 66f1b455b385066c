// Stand-in for the app's Java Facebook app-events helper (com.example.detective.util.AppEventsUtil):
// each event is printed.
using System;

namespace Android.util
{
	public static class AppEventsUtil
	{
		public static void logEvent(string name)
		{
			Console.WriteLine("[AppEvents] " + name);
		}
	}
}
