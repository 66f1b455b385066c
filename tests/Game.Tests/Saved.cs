using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// What the tests share: a saved game, the screen texts they read and the steps a player
	/// repeats. Level pictures are 1024x683 with the differences at (-300,150), (100,-50) and
	/// (350,200).
	/// </summary>
	internal static class Saved
	{
		public const string Hearts = "energyGroupButton [button]\n    countText ";
		public const string Coins = "coinGroupButton [button]\n    countText ";
		public const string Fill = "{\"ad_fill\":true}";

		public static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

		/// <summary>
		/// A saved game as a person's phone would have it.
		/// </summary>
		public static string Prefs(string json)
		{
			string path = Path.GetTempFileName();
			File.WriteAllText(path, json);
			return path;
		}

		public static void NoErrors(GameRun game)
		{
			Assert.DoesNotContain("Exception", game.Errors);
		}

		public static int Count(string text, string part)
		{
			return Regex.Matches(text, Regex.Escape(part)).Count;
		}

		/// <summary>
		/// The seconds of the clock text after the label ("mm:ss", or "NEXT IN mm:ss").
		/// </summary>
		public static int Seconds(string screen, string label)
		{
			Match m = Regex.Match(screen, label + " \"(?:NEXT IN )?(\\d\\d):(\\d\\d)\"");
			Assert.True(m.Success, label + " not on screen");
			return int.Parse(m.Groups[1].Value) * 60 + int.Parse(m.Groups[2].Value);
		}

		/// <summary>
		/// The seconds left on the level's clock.
		/// </summary>
		public static int Clock(string screen)
		{
			return Seconds(screen, "digitTime");
		}

		/// <summary>
		/// Play from Home and wait for the level.
		/// </summary>
		public static void Play(GameRun game)
		{
			game.Do("call HomeController.OnPlayButtonClicked", "wait 2");
		}

		/// <summary>
		/// Play from Home, then close the case file that opens a chapter's first level.
		/// </summary>
		public static void StartLevel(GameRun game)
		{
			Play(game);
			game.Do("call CaseInfoDialog.OnContinueClick", "wait 1");
		}

		/// <summary>
		/// Pauses the level, presses a button of the pause dialog and types the commands after it;
		/// returns what was printed.
		/// </summary>
		public static string Pause(GameRun game, string button, params string[] then)
		{
			return game.Do(new[] { "call GameController.OnPauseClick", "wait 1", "click " + button }.Concat(then).ToArray());
		}

		/// <summary>
		/// Finds the three differences of the level's picture on screen; the win follows.
		/// </summary>
		public static void Solve(GameRun game, int levelId)
		{
			string picture = string.Format("upContainer/Picture_{0:000}(Clone)", levelId);
			game.Do("tap " + picture + " -300 150", "wait 1", "tap " + picture + " 100 -50", "wait 1", "tap " + picture + " 350 200");
		}
	}
}
