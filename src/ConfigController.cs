using SimpleJSON;

/// <summary>
/// The remote config, a JSON object that the host hands over, read once on first use. Each getter
/// gives its default when the key is absent.
/// </summary>
public static class ConfigController
{
	private static bool loaded;
	private static JSONNode config;

	/// <summary>
	/// Seconds to find the differences of a level.
	/// </summary>
	public static int GetLevelTime()
	{
		return GetInt("level_time", 60);
	}

	/// <summary>
	/// Seconds taken off the clock for a wrong tap.
	/// </summary>
	public static int GetPunishTime()
	{
		return GetInt("punish_time", 5);
	}

	/// <summary>
	/// 1 plays the hint video after a win (UserStrategy.ShowHintVideoAfterWin).
	/// </summary>
	public static int GetDelayHintAdConfig()
	{
		return GetInt("delay_hint_ad", 0);
	}

	/// <summary>
	/// 2 also requires the interstitial interval between interstitials.
	/// </summary>
	public static int GetInterstialTestMode()
	{
		return GetInt("interstial_test_mode", 0);
	}

	/// <summary>
	/// Factor on the retries needed before an interstitial; 1 keeps the built-in table as it is.
	/// </summary>
	public static int GetInterstialLevelTimes()
	{
		return GetInt("interstial_level_times", 1);
	}

	/// <summary>
	/// Seconds between two interstitials in test mode 2.
	/// </summary>
	public static int GetInterstialInterval()
	{
		return GetInt("interstial_interval", 0);
	}

	/// <summary>
	/// 1, 2 or 3 picks a free-hint ad mode; 0 is none.
	/// </summary>
	public static int GetFreeHintMode()
	{
		return GetInt("free_hint_mode", 0);
	}

	/// <summary>
	/// The trigger of that name under "triggers", or null.
	/// </summary>
	public static JSONNode GetTrigger(string name)
	{
		JSONNode triggers = Get("triggers");
		return triggers == null ? null : triggers[name];
	}

	/// <summary>
	/// Whether purchases are verified by the server (key value 1).
	/// </summary>
	public static bool GetVerifyIAPEnabled()
	{
		return GetInt("verify_iap", 0) == 1;
	}

	private static int GetInt(string key, int defaultValue)
	{
		JSONNode node = Get(key);
		if (node == null)
		{
			return defaultValue;
		}
		return node.AsInt;
	}

	private static JSONNode Get(string key)
	{
		if (!loaded)
		{
			loaded = true;
			string text = PlatformUtils.getConfigString();
			if (!string.IsNullOrEmpty(text))
			{
				config = JSON.Parse(text);
			}
		}
		if (config == null)
		{
			return null;
		}
		return config[key];
	}
}
