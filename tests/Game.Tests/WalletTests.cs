/*
 * Each run starts the game from a prefs file built by Saved.Prefs, seeded with wm_hearts, wm_cdt
 * as a time stamp in seconds around Saved.Now, and sometimes wm_coins or an infinite-hearts key.
 * It then drives the game with typed commands and checks the printed screen, the [Ad] and [Record]
 * log lines and the prefs file written on quit. Game-time waits and real sleeps are kept apart,
 * because hearts refill on server seconds, not on game time.
 */
using System.IO;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Hearts: a lost level takes one, they refill one per ten minutes of server time, the energy
	/// dialog refills them for coins or gives one for a video, and infinite hearts never go down.
	/// </summary>
	public class WalletTests
	{
		[Fact]
		public void ALostLevelTakesAHeartAndTheEnergyDialogCountsDownOrGivesOneForAVideo()
		{
			// Saved.Fill gives ad fill; the second run needs it, since without fill the video
			// never loads.
			using (var game = new GameRun(host: Saved.Fill))
			{
				Saved.StartLevel(game);
				// Waiting 62 seconds of game time runs the level's clock out.
				Assert.Contains("TimeOutDialog(Clone)", game.Do("wait 62", "screen"));
				string lost = game.Do("call TimeOutDialog.OnCloseClick", "wait 2", "screen");
				Assert.Contains("LoseEnergyDialog(Clone)", lost);
				// Count "4" is the five hearts of a fresh save less the one this loss took.
				Assert.Contains("Count \"4\"", lost);

				string energy = game.Do("call LoseEnergyDialog.OnCloseClicked", "wait 2", "click energyGroupButton", "wait 1", "screen");
				Assert.Contains("[scene Home]", energy);
				Assert.Contains(Saved.Hearts + "\"4\"", energy);
				Saved.NoErrors(game);
			}
			// With zero hearts and the stamp at Now, no heart is due yet, so the dialog offers
			// both the coin refill and the video.
			using (var game = new GameRun(host: Saved.Fill, prefsFile: Saved.Prefs("{\"wm_hearts\":0,\"wm_cdt\":" + Saved.Now + "}")))
			{
				string empty = game.Do("click energyGroupButton", "wait 1", "screen");
				// The cost is five missing hearts at 200 coins each, the same rate the refill test
				// checks.
				Assert.Contains("RefillButton [button]\n          Count \"+5\"\n          Cost \"1000\"", empty);
				Assert.Contains("VideoButton [button]\n          Video", empty);
				string played = game.Do("call EnergyDialog.OnVideoAdClicked", "wait 3", "screen");
				Assert.Contains("[Ad] shown 9", played);
				Assert.Contains("[Record] hearts 1", played);
				Assert.Contains("[scene Level]", played);
				Saved.NoErrors(game);
			}
		}

		[Fact]
		public void HeartsRefillOnePerTenMinutesOfServerTimeWhileTheGameIsClosed()
		{
			// 1500 seconds back is two whole 600-second intervals plus 300 seconds, so 2 hearts
			// become 4.
			long start = Saved.Now - 1500;
			string prefs = Saved.Prefs("{\"wm_hearts\":2,\"wm_cdt\":" + start + "}");
			using (var game = new GameRun(prefsFile: prefs))
			{
				string screen = game.Do("click energyGroupButton", "wait 1", "screen");
				Assert.Contains(Saved.Hearts + "\"4\"", screen);
				game.Do("quit");
			}
			// Two whole intervals are credited and the 300 s left over count towards the next.
			Assert.Contains("\"wm_cdt\": " + (start + 1200), File.ReadAllText(prefs));

			// 3000 seconds covers five intervals, but hearts stop at five; once they are full,
			// NextIn is blank and the stamp is saved as 0.
			using (var game = new GameRun(prefsFile: Saved.Prefs("{\"wm_hearts\":1,\"wm_cdt\":" + (Saved.Now - 3000) + "}")))
			{
				string screen = game.Do("click energyGroupButton", "wait 1", "screen");
				Assert.Contains(Saved.Hearts + "\"5\"", screen);
				Assert.Contains("NextIn \"\"", screen);
				game.Do("quit");
				Assert.Contains("\"wm_cdt\": 0", File.ReadAllText(game.PrefsFile));
				Saved.NoErrors(game);
			}
		}

		[Fact]
		public void TheNextInLabelAndTheRefillCountTheSameServerSeconds()
		{
			// 595 seconds back leaves five seconds until the next heart.
			using (var game = new GameRun(prefsFile: Saved.Prefs("{\"wm_hearts\":3,\"wm_cdt\":" + (Saved.Now - 595) + "}")))
			{
				// Game time runs past the five seconds left, server time does not.
				Assert.Contains(Saved.Hearts + "\"3\"", game.Do("click energyGroupButton", "wait 10", "screen"));
				// A real sleep moves server time past the due point. The next countdown starts
				// from the credited interval, so NextIn lands between 590 and 599.
				System.Threading.Thread.Sleep(6000);
				string screen = game.Do("wait 1", "screen");
				Assert.Contains(Saved.Hearts + "\"4\"", screen);
				Assert.InRange(Saved.Seconds(screen, "NextIn"), 590, 599);
				Saved.NoErrors(game);
			}
		}

		[Fact]
		public void RefillCostsTwoHundredCoinsAMissingHeartOrOpensTheShop()
		{
			// The string is left open so that each run appends its coin count and the closing
			// brace.
			string hearts = "{\"wm_hearts\":0,\"wm_cdt\":" + Saved.Now + ",\"wm_coins\":";
			using (var game = new GameRun(prefsFile: Saved.Prefs(hearts + "1000}")))
			{
				string screen = game.Do("click energyGroupButton", "wait 1", "call EnergyDialog.OnRefillClicked", "wait 1", "screen");
				Assert.Contains(Saved.Hearts + "\"5\"", screen);
				Assert.Contains(Saved.Coins + "\"0\"", screen);
				Assert.Contains("Tip \"LIVES ARE FULL\"", screen);
				Assert.DoesNotContain("ShopDialog(Clone)", screen);
			}
			// 999 is one coin short of the 1000-coin refill, so the shop opens and hearts and
			// coins stay as they were.
			using (var game = new GameRun(prefsFile: Saved.Prefs(hearts + "999}")))
			{
				string screen = game.Do("click energyGroupButton", "wait 1", "call EnergyDialog.OnRefillClicked", "wait 1", "screen");
				Assert.Contains("ShopDialog(Clone)", screen);
				Assert.Contains(Saved.Hearts + "\"0\"", screen);
				Assert.Contains(Saved.Coins + "\"999\"", screen);
				Saved.NoErrors(game);
			}
		}

		[Fact]
		public void WithInfiniteHeartsNeitherALostLevelNorAQuitCostsOne()
		{
			// An explicit infinite flag and an end time 600 seconds ahead must both show ∞.
			foreach (string infinite in new[] { "\"wm_hearts_infinite\":1", "\"infinite_life_end_time\":" + (Saved.Now + 600) })
			{
				using (var game = new GameRun(prefsFile: Saved.Prefs("{" + infinite + "}")))
				{
					Assert.Contains(Saved.Hearts + "\"∞\"", game.Screen());
					Saved.StartLevel(game);
					string lost = game.Do("wait 62", "call TimeOutDialog.OnCloseClick", "wait 2", "screen");
					Assert.Contains("LoseEnergyDialog(Clone)", lost);
					Assert.Contains("Infinite", lost);
					// This retries, then leaves through the pause menu's home button, the path
					// that would otherwise ask to quit and take a heart.
					string retried = game.Do("call LoseEnergyDialog.OnRetryClick", "wait 2", "call CaseInfoDialog.OnContinueClick", "wait 31")
						+ Saved.Pause(game, "btnHome", "wait 2", "screen");
					Assert.DoesNotContain("QuitGameDialog(Clone)", retried);
					Assert.Contains("[scene Home]", retried);
					Assert.DoesNotContain("[Record] hearts", retried);
					game.Do("quit");
					// A dropped heart would be saved as 4.
					Assert.DoesNotContain("wm_hearts\": 4", File.ReadAllText(game.PrefsFile));
					Saved.NoErrors(game);
				}
			}
		}
	}
}
