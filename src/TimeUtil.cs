using System;

namespace Utils
{
	public static class TimeUtil
	{
		/// <summary>
		/// Server Unix seconds once SyncTime has synced, else the device's.
		/// </summary>
		public static int GetCurrentServerUnixTimeStamp()
		{
			if (SyncTime.Instance == null)
			{
				return GetCurrentUnixTimeStamp();
			}
			return SyncTime.Instance.GetServerTimestamp();
		}

		/// <summary>
		/// The device clock in Unix seconds.
		/// </summary>
		public static int GetCurrentUnixTimeStamp()
		{
			return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		/// <summary>
		/// Whether two Unix timestamps fall on the same local calendar day.
		/// </summary>
		public static bool IsSameDay(long timestamp1, long timestamp2)
		{
			DateTime day1 = DateTimeOffset.FromUnixTimeSeconds(timestamp1).LocalDateTime.Date;
			DateTime day2 = DateTimeOffset.FromUnixTimeSeconds(timestamp2).LocalDateTime.Date;
			return day1 == day2;
		}

		/// <summary>
		/// Seconds as "mm:ss", e.g. 125 gives "02:05"; a countdown past its end shows "00:00".
		/// </summary>
		public static string TimeFormatInMinSec(int seconds)
		{
			seconds = Math.Max(seconds, 0);
			return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
		}
	}
}
