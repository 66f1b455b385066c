/*
 * Feeds launch links in through the host file's launch_url and later ones through the open
 * command, checking the gift dialog and coins, and tests AppStartBridge.ParseQueryParameters
 * directly on sample URLs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Launch links: the one the app was started with and the ones that arrive later.
	/// </summary>
	public class LinkTests
	{
		[Fact]
		public void AGiftLinkGrantsItsCoinsOncePerCode()
		{
			// The launch link grants 100, taking coins from 200 to 300; a restart on the same
			// prefs with the same link grants it again neither as a dialog nor as coins.
			string host = "{\"launch_url\":\"app://gift?code=SPRING&coins=100\"}";
			string prefs;
			using (var game = new GameRun(host: host))
			{
				prefs = game.PrefsFile;
				Assert.Contains("Message \"+100\"", game.Do("wait 1", "screen"));
				game.Do("call GiftRemindDialog.OnOkBtnClicked", "wait 1");
				// The same code again, a link with no host, another command, no coins: nothing.
				string again = game.Do("open app://gift?code=SPRING&coins=100", "open app:gift?code=A&coins=5",
					"open app://home?code=B&coins=5", "open app://gift?code=C", "wait 1", "screen");
				Assert.DoesNotContain("GiftRemindDialog(Clone)", again);
				Assert.Contains(Saved.Coins + "\"300\"", again);
				Assert.Contains("Message \"+50\"", game.Do("open app://gift?code=SUMMER&coins=50", "wait 1", "screen"));
				Saved.NoErrors(game);
				game.Do("quit");
			}
			using (var game = new GameRun(host: host, prefsFile: prefs))
			{
				string restarted = game.Do("wait 1", "screen");
				Assert.DoesNotContain("GiftRemindDialog(Clone)", restarted);
				Assert.Contains(Saved.Coins + "\"300\"", restarted);
			}
		}

		[Fact]
		public void AMalformedLaunchLinkStillLetsTheKeywordAndLaterLinksIn()
		{
			// A launch_url that is not a URL stops neither a later gift link nor the
			// refer_keyword, which sends Play to a chapter titled The Harbour Ghost.
			using (var game = new GameRun(host: "{\"launch_url\":\"not a url\",\"refer_keyword\":\"ghost\"}"))
			{
				Assert.Contains("Message \"+5\"", game.Do("wait 1", "open app://gift?code=LATE&coins=5", "wait 1", "screen"));
				string level = game.Do("call GiftRemindDialog.OnOkBtnClicked", "call HomeController.OnPlayButtonClicked", "wait 1", "screen");
				Assert.Contains("title \"The Harbour Ghost\"", level);
				Saved.NoErrors(game);
			}
		}

		/// <summary>
		/// Renders the parsed map as key=value pairs joined by spaces, or the word null when the
		/// parser returns null, so each case compares one string.
		/// </summary>
		private static string Parse(string url)
		{
			Dictionary<string, string> parameters = AppStartBridge.ParseQueryParameters(new Uri(url));
			return parameters == null ? "null" : string.Join(" ", parameters.Select(p => p.Key + "=" + p.Value));
		}

		/// <summary>
		/// No query gives null and an empty one an empty map; &amp; and ; both split pairs, a
		/// repeated key joins values with a comma, only the first = splits, empty segments drop out
		/// and escapes stay as typed.
		/// </summary>
		[Theory]
		[InlineData("app://gift", "null")]
		[InlineData("app://gift?", "")]
		[InlineData("app://gift?code=1", "code=1")]
		[InlineData("app://gift?a=1&b=x=y;a=2", "a=1,2 b=x=y")]
		[InlineData("app://gift?&flag&&code=", "flag= code=")]
		[InlineData("app://gift?name=a%20b", "name=a%20b")]
		public void QueryParametersGroupRepeatsKeepEqualsAndStayEscaped(string url, string expected)
		{
			Assert.Equal(expected, Parse(url));
		}
	}
}
