/*
 * Runs levels and launches with the host's ad fill or launch flags and checks what each reward
 * path adds to coins, hearts, the clock or hints. WinLevelTwo plays from Home and solves the given
 * picture, so the saved prefs choose whose level two is won. Prizes that vary are read off the
 * screen with a regular expression, and the expected coin total is worked out from the prize.
 * Prefs that must outlive a run are reopened by a second GameRun on the same file.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Rewarded videos (win bonus or lucky spin, more time, free hint), the timed IAP offer, and the
	/// gifts of a welcome or a launch from a notification.
	/// </summary>
	public class RewardTests
	{
		/// <summary>
		/// Wins level 2 of the saved chapter (pictures Picture_002 or Picture_005).
		/// </summary>
		private static string WinLevelTwo(GameRun game, int picture)
		{
			// No case file opens on a level two, so 3 seconds after Play the pictures can be
			// tapped; the 8 second wait brings up the win dialog.
			game.Do("call HomeController.OnPlayButtonClicked", "wait 3");
			Saved.Solve(game, picture);
			return game.Do("wait 8", "screen");
		}

		[Fact]
		public void WinVideoAddsItsCoinsOrSpinsTheWheelForItsPrize()
		{
			// The win dialog offers +30 for the video while coins still read 200; watching it
			// makes 200 + 30 = 230.
			using (var game = new GameRun(host: Saved.Fill, prefsFile: Saved.Prefs("{\"current_lvl\":2}")))
			{
				string won = WinLevelTwo(game, 2);
				Assert.Contains("adRewardCoinText \"+30\"\n  coinContainer", won);
				Assert.Contains(Saved.Coins + "\"200\"", won);
				string rewarded = game.Do("call WinDialog.OnRewardVideoClicked", "wait 2", "screen");
				Assert.Contains("[Ad] shown 7", rewarded);
				Assert.Contains(Saved.Coins + "\"230\"", rewarded);
				Saved.NoErrors(game);
			}
			// From display level 12 GiftManager gives the spin 30% of the time; the engine's fixed
			// random seed makes this win one of them.
			using (var game = new GameRun(host: Saved.Fill, prefsFile: Saved.Prefs("{\"current_chapter\":2,\"current_lvl\":2}")))
			{
				Assert.Contains("spinContainer", WinLevelTwo(game, 5));
				// The rate-us dialog is closed first; the wheel then starts with an empty prize
				// and no Close button until it stops.
				string spinning = game.Do("call RateUsDialog.OnCloseClick", "call WinDialog.OnRewardVideoClicked", "wait 2", "screen");
				Assert.Contains("SpinRewardDialog(Clone)", spinning);
				Assert.Contains("Reward \"\"", spinning);
				Assert.DoesNotContain("Close [button]", spinning);

				string stopped = game.Do("wait 4", "screen");
				// The prize is +N COINS, +N LIFE or NOTHING THIS TIME; only coins change the
				// total, so +50 COINS must show 200 + 50 = 250, while a life or nothing leaves
				// 200.
				Match prize = Regex.Match(stopped, "Reward \"(\\+(\\d+) (COINS|LIFE)|NOTHING THIS TIME)\"");
				Assert.True(prize.Success);
				int coins = prize.Groups[3].Value == "COINS" ? 200 + int.Parse(prize.Groups[2].Value) : 200;
				Assert.Contains(Saved.Coins + "\"" + coins + "\"", stopped);
				Assert.Contains("Close [button]", stopped);
				Assert.DoesNotContain("SpinRewardDialog(Clone)", game.Do("click Close", "wait 1", "screen"));
				Saved.NoErrors(game);
			}
		}

		[Fact]
		public void MoreTimeVideosAddSixtySecondsAndGetCoinsOffersTheHintVideo()
		{
			using (var game = new GameRun(host: Saved.Fill))
			{
				Saved.StartLevel(game);
				// After 62 seconds the time-out is up; its video closes it, and 2 seconds later
				// the clock reads 59.
				string more = game.Do("wait 62", "call TimeOutDialog.OnWatchAdClicked", "wait 2", "screen");
				Assert.Contains("[Ad] shown 10", more);
				Assert.DoesNotContain("TimeOutDialog(Clone)", more);
				Assert.Equal(59, Saved.Clock(more));
				Saved.NoErrors(game);
			}
			// Hints are free and coins too few for the time-out offer: the failure dialog offers it.
			using (var game = new GameRun(host: Saved.Fill, prefsFile: Saved.Prefs("{\"current_lvl\":2,\"wm_coins\":100}")))
			{
				// With 100 coins the time-out goes straight to failure with 4 hearts; its extra
				// time button records hearts back at 5, closes the dialog and restarts the clock.
				Saved.Play(game);
				string failed = game.Do("wait 62", "screen");
				Assert.Contains("FailureDialog(Clone)", failed);
				Assert.Contains("energyCount \"4\"", failed);
				string more = game.Do("call FailureDialog.OnExtraTimeBtnClick", "wait 2", "screen");
				Assert.Contains("[Record] hearts 5", more);
				Assert.DoesNotContain("FailureDialog(Clone)", more);
				Assert.Equal(59, Saved.Clock(more));

				// With hints free, the free hint button first opens the get-coins offer, whose
				// video shows the magnifier; pressed again it no longer opens the offer.
				string offer = game.Do("call GameController.OnFreeHintClick", "wait 1", "screen");
				Assert.Contains("GetCoinsDialog(Clone)", offer);
				string hint = game.Do("call GetCoinsDialog.OnWatchClicked", "wait 2", "screen");
				Assert.Contains("[Ad] shown 3", hint);
				Assert.Contains("HintMagnifier(Clone)", hint);
				Assert.DoesNotContain("GetCoinsDialog(Clone)", game.Do("call GameController.OnFreeHintClick", "wait 1", "screen"));
				Saved.NoErrors(game);
			}
		}

		[Fact]
		public void AtLevelTwentyTheIapOfferOpensAndItsFloatButtonStaysUntilItEnds()
		{
			// Chapter 2, level 10 is display level 20; hints are paid with coins.
			string prefs = Saved.Prefs("{\"current_chapter\":2,\"current_lvl\":10,\"chk_hfc_enable\":1,\"hcnab\":1}");
			using (var game = new GameRun(host: Saved.Fill, prefsFile: prefs))
			{
				// Play at display level 20 opens the offer with 03:00:00 left; a purchase that is
				// not paid leaves it open with no loading panel.
				string offer = game.Do("call HomeController.OnPlayButtonClicked", "wait 4", "screen");
				Assert.Contains("IapGuideDialog(Clone)", offer);
				Assert.Contains("TimeLeft \"03:00:00\"", offer);
				Assert.Contains("Coins \"4000 COINS\"\n    Hints \"20 HINTS\"\n    Off \"50%\"\n    OldPrice \"$ 5.99\"", offer);

				string unpaid = game.Do("click Buy", "wait 2", "screen");
				Assert.Contains("[Billing] mega_offer: not paid", unpaid);
				Assert.Contains("IapGuideDialog(Clone)", unpaid);
				Assert.DoesNotContain("LoadingPanel(Clone)", unpaid);

				// Once closed the offer leaves a float button whose timer reads 02 or 03 hours and
				// which reopens the offer.
				string floating = game.Do("click Close", "wait 30", "screen");
				Assert.DoesNotContain("IapGuideDialog(Clone)", floating);
				Assert.Matches("specialOfferEntry\n    btn \\[button\\]\n    timeText \"0[23]:\\d\\d:\\d\\d\"\n    offText \"50%\"", floating);
				Assert.Contains("IapGuideDialog(Clone)", game.Do("click btn", "wait 1", "screen"));
				game.Do("quit");
			}
			// Restarted while the offer runs: the button is there and the offer not opened again.
			using (var game = new GameRun(host: Saved.Fill, prefsFile: prefs))
			{
				// Only the prefs file carries over to this run, so the running offer is kept
				// there: the float button is shown and the offer is not opened on Play.
				string again = game.Do("call HomeController.OnPlayButtonClicked", "wait 4", "screen");
				Assert.DoesNotContain("IapGuideDialog(Clone)", again);
				Assert.Contains("specialOfferEntry\n    btn [button]", again);
				Assert.Contains("IapGuideDialog(Clone)", game.Do("click btn", "wait 1", "screen"));

				// The host's clock sync reports a time past the offer's end.
				string ended = game.Do("click Close", "wait 1", "call SyncTime.OnTimestampSynced " + (Saved.Now + 3 * 3600 + 60), "wait 1", "screen");
				Assert.DoesNotContain("specialOfferEntry", ended);
				game.Do("quit");
				// Nothing was bought, so the saved prefs hold no free_hint_count and not the 200 +
				// 4000 = 4200 coins.
				string saved = System.IO.File.ReadAllText(prefs);
				Assert.DoesNotContain("free_hint_count", saved);
				Assert.DoesNotContain("\"wm_coins\": 4200", saved);
				Saved.NoErrors(game);
			}
		}

		[Fact]
		public void WelcomeAndNotificationLaunchesGrantTheirGifts()
		{
			// A welcome launch shows a +100 gift that OK adds, 200 to 300.
			using (var game = new GameRun(host: "{\"welcome_reward\":true}"))
			{
				string gift = game.Do("wait 1", "screen");
				Assert.Contains("Title \"Reward\"\n    Remind \"Welcome back!\"\n    Image\n    Message \"+100\"", gift);
				Assert.Contains(Saved.Coins + "\"300\"", game.Do("call GiftRemindDialog.OnOkBtnClicked", "wait 1", "screen"));
				Saved.NoErrors(game);
			}
			using (var game = new GameRun(host: "{\"from_unlimited_energy_notify\":true}"))
			{
				// The unlimited-energy notification shows hearts as ∞ and a 10 minute countdown,
				// read between 590 and 600 seconds to allow for the waits.
				string gift = game.Do("wait 2", "screen");
				Assert.Contains("Message \"Limit: 10 mins\"", gift);
				Assert.Contains(Saved.Hearts + "\"∞\"", gift);
				string lives = game.Do("call GiftRemindDialog.OnOkBtnClicked", "wait 1", "click energyGroupButton", "wait 1", "screen");
				Assert.Contains("Desc \"You have unlimited lives for\"", lives);
				Assert.InRange(Saved.Seconds(lives, "CountDown"), 590, 600);
				Saved.NoErrors(game);
			}
			using (var game = new GameRun(host: "{\"from_hint_notify\":true}"))
			{
				// The hint notification goes straight to a level with one free hint on the button.
				string level = game.Do("wait 3", "screen");
				Assert.Contains("[scene Level]", level);
				Assert.Contains("freeHintText \"1\"", level);
				Saved.NoErrors(game);
			}
		}
	}
}
