// Stand-in for the app's Java analytics helper (com.example.detective.analytics.AnalyticsHelper):
// events printed, test-user groups from the host file's "test_user_groups".
using System;
using System.Text.Json;

namespace Android.analytics
{
	public static class AnalyticsHelper
	{
		public static string getTestUserGroup(string testId)
		{
			JsonElement groups = Host.Get("test_user_groups");
			JsonElement group;
			if (groups.ValueKind == JsonValueKind.Object && groups.TryGetProperty(testId, out group))
			{
				return group.GetString();
			}
			return string.Empty;
		}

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
