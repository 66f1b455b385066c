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
		public void LaunchLinkReachesGiftCodeMonitorAndLaterLinksWithAHostReachTheListeners()
		{
			using (var game = new GameRun(host: "{\"launch_url\":\"app://gift?code=ABC&ch=mail\"}"))
			{
				Assert.Contains("GiftCodeMonitor: gift [code, ABC], [ch, mail]", game.Errors);
				game.Do("wait 1", "open app://reward?coins=50;coins=60", "open app:nohost?code=1", "open app://home");
				Assert.Contains("GiftCodeMonitor: reward [coins, 50,60]\n", game.Errors);
				Assert.Contains("GiftCodeMonitor: home\n", game.Errors);
				Assert.DoesNotContain("nohost", game.Errors);
				Saved.NoErrors(game);
			}
		}

		private static string Parse(string url)
		{
			Dictionary<string, string> parameters = AppStartBridge.ParseQueryParameters(new Uri(url));
			return parameters == null ? "null" : string.Join(" ", parameters.Select(p => p.Key + "=" + p.Value));
		}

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
