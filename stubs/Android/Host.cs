// Stand-in for the Android host (the app's Java side): what a person set before the start, read
// once from the JSON file named by ANDROID_HOST_FILE (no file: everything off or empty), and the
// messages the Java side sends back to the game (UnitySendMessage), delivered on the next frame.
using System;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Android
{
	internal static class Host
	{
		static bool loaded;
		static JsonElement root;

		internal static JsonElement Get(string key)
		{
			if (!loaded)
			{
				loaded = true;
				string path = Environment.GetEnvironmentVariable("ANDROID_HOST_FILE");
				if (!string.IsNullOrEmpty(path))
				{
					root = JsonSerializer.Deserialize<JsonElement>(File.ReadAllText(path));
				}
			}
			JsonElement value;
			if (root.ValueKind == JsonValueKind.Object && root.TryGetProperty(key, out value))
			{
				return value;
			}
			return default(JsonElement);
		}

		internal static string String(string key)
		{
			JsonElement value = Get(key);
			return value.ValueKind == JsonValueKind.String ? value.GetString() : string.Empty;
		}

		internal static bool Bool(string key)
		{
			return Get(key).ValueKind == JsonValueKind.True;
		}

		internal static int Int(string key)
		{
			JsonElement value = Get(key);
			return value.ValueKind == JsonValueKind.Number ? value.GetInt32() : 0;
		}

		// Like UnitySendMessage: the next frame, to the active object of that name; a message to a
		// missing object is dropped.
		internal static void Send(string objectName, string method, string arg)
		{
			EngineLoop.NextFrame(() =>
			{
				GameObject target = GameObject.Find(objectName);
				if (target != null)
				{
					target.SendMessage(method, arg);
				}
			});
		}
	}
}
