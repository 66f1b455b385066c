/*
 * Plays whole levels through GameRun, typing commands and reading the printed screen text for
 * dialog names, counts and clock seconds. Most tests enter a level through Saved.StartLevel, which
 * plays from Home and closes the case file, and then tap the pictures at the offsets where Saved
 * lists the three differences. A second run opened on the first run's PrefsFile sees what the
 * first run saved, which is how rewards and progress are checked across restarts. All runs share
 * the process's console and environment variables, and the assembly-wide setting that turns off
 * parallel tests keeps them from overlapping.
 */
using System.IO;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Playing a level from Home: finding differences, winning, losing, hints, pause and back.
	/// </summary>
	public class LevelTests
	{
		/// <summary>
		/// Both halves show the same picture, so a difference's offset counts on either Up or Down,
		/// and each find puts a mark on both halves.
		/// </summary>
		private const string Up = "upContainer/Picture_001(Clone)";
		private const string Down = "downContainer/Picture_001(Clone)";

		[Fact]
		public void PlayFromHomeOpensChapterOneLevelOneOrEnergyDialogWithoutHearts()
		{
			using (var game = new GameRun())
			{
				// The transition card with the chapter title and level number is up 0.5 s after
				// Play and gone by 1.3 s (0.5 + 0.8); by 2.5 s (+1.2) the level has loaded with
				// its case file open.
				string transition = game.Do("call HomeController.OnPlayButtonClicked", "wait 0.5", "screen");
				Assert.Contains("InternalTransitionObject", transition);
				Assert.Contains("title \"The Stolen Necklace\"\n  subTitle \"Level 1\"", transition);
				Assert.DoesNotContain("InternalTransitionObject", game.Do("wait 0.8", "screen"));
				string screen = game.Do("wait 1.2", "screen");
				Assert.Contains("[scene Level]", screen);
				Assert.Contains("Picture_001(Clone)", screen);
				Assert.Contains("foundCount \"(0/3)\"", screen);
				Assert.Contains("CaseInfoDialog(Clone)", screen);
				Assert.DoesNotContain("InternalTransitionObject", screen);
				Saved.NoErrors(game);
			}
			// With wm_hearts at 0 and wm_cdt set to the current Unix time, Play stays on Home and
			// opens the energy dialog instead of a level.
			using (var game = new GameRun(prefsFile: Saved.Prefs("{\"wm_hearts\":0,\"wm_cdt\":" + Saved.Now + "}")))
			{
				Saved.Play(game);
				string screen = game.Screen();
				Assert.Contains("[scene Home]", screen);
				Assert.Contains("EnergyDialog(Clone)", screen);
				Saved.NoErrors(game);
			}
		}

		[Fact]
		public void FindingAllDifferencesWinsAndMovesToTheNextLevel()
		{
			// The prefs path is kept so that the second run below reopens the same saved game.
			string prefs;
			using (var game = new GameRun())
			{
				prefs = game.PrefsFile;
				Saved.StartLevel(game);
				// The first difference, tapped on the upper picture, counts 1 of 3, marks both
				// halves and collects a clue with 2 left.
				string found = game.Do("tap " + Up + " -300 150", "wait 1", "screen");
				Assert.Contains("foundCount \"(1/3)\"", found);
				Assert.Equal(2, Saved.Count(found, "CorrectMark(Clone)"));
				Assert.Contains("ClueCollection(Clone)", found);
				Assert.Contains("[Record] clues left 2", found);

				// Clock reads the seconds from digitTime, so a clock at 0:55 before the miss must
				// read 0:50 right after it.
				int before = Saved.Clock(found);
				string wrong = game.Do("tap " + Down + " 0 0", "screen");
				Assert.Contains("WrongMark(Clone)", wrong);
				Assert.Contains("ReduceTimer(Clone) \"-5s\"", wrong);
				Assert.Equal(before - 5, Saved.Clock(wrong));

				// The last two differences are found on opposite halves; 6 seconds later the win
				// dialog is up and the coins have gone from 200 to 210.
				game.Do("tap " + Down + " 100 -50", "tap " + Up + " 350 200");
				string won = game.Do("wait 6", "screen");
				Assert.Contains("foundCount \"(3/3)\"", won);
				Assert.Contains("WinDialog(Clone)", won);
				Assert.Contains(Saved.Coins + "\"210\"", won);
				Saved.NoErrors(game);
			}
			// Restarted on the same prefs file, the coins still read 210 and Play opens
			// Picture_002, so both the reward and the level progress were saved.
			using (var game = new GameRun(prefsFile: prefs))
			{
				Assert.Contains(Saved.Coins + "\"210\"", game.Screen());
				Saved.Play(game);
				Assert.Contains("Picture_002(Clone)", game.Screen());
				Saved.NoErrors(game);
			}
		}

		[Fact]
		public void RunningOutOfTimeOffersMoreTimeThenFailureAndRetry()
		{
			// A player past level 1-1 when this version came: hints are not paid with coins, so the
			// time-out offer comes once and the failure dialog after it.
			using (var game = new GameRun(prefsFile: Saved.Prefs("{\"chk_hfc_enable\":1,\"hcnab\":0}")))
			{
				// Waiting 62 seconds runs the level clock down to 00:00 and brings up the time-out
				// offer.
				Saved.StartLevel(game);
				string timeOut = game.Do("wait 62", "screen");
				Assert.Contains("TimeOutDialog(Clone)", timeOut);
				Assert.Contains("digitTime \"00:00\"", timeOut);

				// Buying more time closes the offer and logs 200 coins spent; 2 seconds later the
				// clock reads 59.
				string resumed = game.Do("call TimeOutDialog.OnAddTime", "wait 2", "screen");
				Assert.DoesNotContain("TimeOutDialog(Clone)", resumed);
				Assert.Equal(59, Saved.Clock(resumed));
				Assert.Contains("[Analytics] spent_coin,timeout_add_time,200", resumed);

				// The second time-out skips the offer and goes to the failure dialog, which shows
				// 4 hearts, one fewer than the 5 a new game has.
				string failure = game.Do("wait 62", "screen");
				Assert.Contains("FailureDialog(Clone)", failure);
				Assert.Contains("energyCount \"4\"", failure);

				// Trying again reopens the same level from the start, case file and all, with no
				// difference found.
				string retry = game.Do("call FailureDialog.OnTryAgain", "wait 2", "screen");
				Assert.DoesNotContain("FailureDialog(Clone)", retry);
				Assert.Contains("CaseInfoDialog(Clone)", retry);
				Assert.Contains("foundCount \"(0/3)\"", retry);
				Saved.NoErrors(game);
			}
			// With 0 coins and 1 heart the time-out goes straight to failure and the energy dialog
			// opens over it; after closing that, trying again only brings the energy dialog back
			// while the scene stays Level.
			using (var game = new GameRun(prefsFile: Saved.Prefs("{\"chk_hfc_enable\":1,\"hcnab\":0,\"wm_coins\":0,\"wm_hearts\":1,\"wm_cdt\":" + Saved.Now + "}")))
			{
				Saved.StartLevel(game);
				string failure = game.Do("wait 62", "screen");
				Assert.Contains("FailureDialog(Clone)", failure);
				Assert.Contains("EnergyDialog(Clone)", failure);
				game.Do("call EnergyDialog.OnCloseClicked", "wait 1");
				string retry = game.Do("call FailureDialog.OnTryAgain", "wait 1", "screen");
				Assert.Contains("EnergyDialog(Clone)", retry);
				Assert.Contains("[scene Level]", retry);
				Saved.NoErrors(game);
			}
		}

		[Fact]
		public void HintShowsTheMagnifierThroughTheVideoOrSaysNoAds()
		{
			// With ad fill from the host the hint shows an ad and then the magnifier and its
			// floating hint; the second run, whose host file is an empty object, only gets the
			// no-ads toast.
			using (var game = new GameRun(host: Saved.Fill))
			{
				Saved.StartLevel(game);
				string hint = game.Do("call GameController.OnHintClick", "wait 1", "screen");
				Assert.Contains("[Ad] shown 3", hint);
				Assert.Contains("HintMagnifier(Clone)", hint);
				Assert.Contains("FloatHint(Clone)", hint);
				Saved.NoErrors(game);
			}
			using (var game = new GameRun())
			{
				Saved.StartLevel(game);
				string hint = game.Do("call GameController.OnHintClick", "wait 1", "screen");
				Assert.Contains("[Toast] Ads is not available, try again later.", hint);
				Assert.DoesNotContain("HintMagnifier(Clone)", hint);
				Saved.NoErrors(game);
			}
		}

		[Fact]
		public void PauseStopsTheClockUntilContinueAndHomeLeaves()
		{
			using (var game = new GameRun())
			{
				Saved.StartLevel(game);
				// Pausing freezes the clock, so it reads the same after 10 more seconds, and it
				// only runs again once Continue is clicked and 3 seconds pass.
				string paused = game.Do("call GameController.OnPauseClick", "wait 1", "screen");
				Assert.Contains("PauseDialog(Clone)", paused);
				Assert.Contains("levelText \"LEVEL 1\"", paused);
				int clock = Saved.Clock(paused);
				Assert.Equal(clock, Saved.Clock(game.Do("wait 10", "screen")));

				string resumed = game.Do("click btnContinue", "wait 3", "screen");
				Assert.DoesNotContain("PauseDialog(Clone)", resumed);
				Assert.True(Saved.Clock(resumed) < clock);

				// Leaving for Home from the pause menu this soon after the start costs no heart,
				// so hearts stay at 5.
				string home = Saved.Pause(game, "btnHome", "wait 2", "screen");
				Assert.Contains("[scene Home]", home);
				Assert.Contains(Saved.Hearts + "\"5\"", home);
				Saved.NoErrors(game);
			}
		}

		[Fact]
		public void BackClosesTheTopDialogAsksToQuitOnHomeAndPausesALevel()
		{
			using (var game = new GameRun())
			{
				// On Home, back opens the quit dialog and a second back closes it; inside a level,
				// back opens and then closes the pause dialog.
				Assert.Contains("QuitDialog(Clone)", game.Do("back", "wait 1", "screen"));
				Assert.DoesNotContain("QuitDialog(Clone)", game.Do("back", "wait 1", "screen"));

				Saved.StartLevel(game);
				Assert.Contains("PauseDialog(Clone)", game.Do("back", "wait 1", "screen"));
				Assert.DoesNotContain("PauseDialog(Clone)", game.Do("back", "wait 1", "screen"));

				// Back on Home opens the quit dialog again; Ended turns true only when its Quit
				// button makes Execute return false, and once true it stays true.
				Saved.Pause(game, "btnHome", "wait 2", "back", "wait 1");
				Assert.False(game.Ended);
				game.Do("click btnQuit");
				Assert.True(game.Ended);
				Saved.NoErrors(game);
			}
		}

		[Fact]
		public void ATapMatchesWithinEightyUnitsOnEitherPicture()
		{
			using (var game = new GameRun())
			{
				Saved.StartLevel(game);
				// The match radius is 80 units: (-221,150) is 79 units from the difference at
				// (-300,150) and counts, while (100,-131) is 81 units from (100,-50) and is a
				// miss.
				string near = game.Do("tap " + Down + " -221 150", "screen");
				Assert.Contains("foundCount \"(1/3)\"", near);
				Assert.Equal(2, Saved.Count(near, "CorrectMark(Clone)"));

				string far = game.Do("tap " + Up + " 100 -131", "screen");
				Assert.Contains("foundCount \"(1/3)\"", far);
				Assert.Contains("WrongMark(Clone)", far);

				// Tapping a difference already found neither counts again nor adds a wrong mark,
				// so only the one miss above stays marked.
				string again = game.Do("tap " + Up + " -300 150", "screen");
				Assert.Contains("foundCount \"(1/3)\"", again);
				Assert.Equal(1, Saved.Count(again, "WrongMark(Clone)"));
				Saved.NoErrors(game);
			}
		}

		[Fact]
		public void WrongTapsThatEmptyTheClockEndInTheTimeOut()
		{
			using (var game = new GameRun())
			{
				Saved.StartLevel(game);
				// Twelve misses at (0,0) to (0,110), each more than 80 units from every
				// difference, take 5 seconds each, 12 × 5 = 60, enough to run the clock out within
				// a second.
				for (int i = 0; i < 12; i++)
				{
					game.Do("tap " + Up + " 0 " + (i * 10));
				}
				Assert.Contains("TimeOutDialog(Clone)", game.Do("wait 1", "screen"));
				Saved.NoErrors(game);
			}
		}

		[Fact]
		public void AnOpenDialogTakesTheTapsAimedAtThePicturesBeneath()
		{
			using (var game = new GameRun())
			{
				// Play alone leaves the case file open, so all three taps land on its background;
				// none counts and no win follows.
				Saved.Play(game);
				string taps = game.Do("tap " + Up + " -300 150", "tap " + Up + " 100 -50", "tap " + Up + " 350 200", "wait 1");
				Assert.Equal(3, Saved.Count(taps, "CaseInfoDialog(Clone)/Background took the tap"));
				string screen = game.Screen();
				Assert.Contains("foundCount \"(0/3)\"", screen);
				Assert.DoesNotContain("WinDialog(Clone)", screen);
				Saved.NoErrors(game);
			}
		}

		[Fact]
		public void PinchZoomsBothPicturesUpToTwiceAndADragMovesThemWhileTapsStillMatch()
		{
			using (var game = new GameRun())
			{
				Saved.StartLevel(game);
				// Two pinch steps zoom both pictures to 1.2; a much wider spread stops the scale
				// at 2, and a touch with no points lifts every finger.
				string zoomed = game.Do("touch " + Up + " -100 0 100 0", "touch " + Up + " -200 0 200 0", "screen");
				Assert.Equal(2, Saved.Count(zoomed, "Picture_001(Clone) [scale 1.2]"));
				string full = game.Do("touch " + Up + " -800 0 800 0", "touch", "screen");
				Assert.Equal(2, Saved.Count(full, "Picture_001(Clone) [scale 2"));

				// At scale 2 a one-finger drag from (0,0) to (100,-50) leaves both pictures at
				// (200,-100), twice the finger's path, and a tap at the difference's offset still
				// finds it.
				string dragged = game.Do("touch " + Up + " 0 0", "touch " + Up + " 100 -50", "wait 0.5", "touch", "screen");
				Assert.Equal(2, Saved.Count(dragged, "Picture_001(Clone) [scale 2 at (200, -100)]"));
				Assert.Contains("foundCount \"(1/3)\"", game.Do("tap " + Up + " -300 150", "screen"));

				// Pinching back in returns the scale to 1, where the screen prints no scale note
				// at all.
				string back = game.Do("touch " + Up + " -400 0 400 0", "touch " + Up + " -10 0 10 0", "touch", "screen");
				Assert.DoesNotContain("Picture_001(Clone) [scale", back);
				// The finger left on the picture after a pinch lifts as no tap.
				string left = game.Do("touch " + Up + " 100 -50 300 -50", "touch " + Up + " 100 -50", "tap " + Up + " 100 -50", "touch", "screen");
				// Even the tap at the (100,-50) difference, made while the finger left over from
				// the pinch is still down, leaves the count at 1 of 3.
				Assert.Contains("foundCount \"(1/3)\"", left);
				Saved.NoErrors(game);
			}
		}

		[Fact]
		public void WinningAChaptersLastLevelMovesToTheNextChapter()
		{
			// A save at level 3 of chapter 1 with chapter 0 passed, so solving Picture_003 ends
			// the chapter.
			string prefs = Saved.Prefs("{\"current_lvl\":3,\"current_chapter\":1,\"passed_lvl\":2,\"passed_chapter\":0}");
			using (var game = new GameRun(prefsFile: prefs))
			{
				Saved.Play(game);
				Saved.Solve(game, 3);
				game.Do("wait 1");
				Saved.NoErrors(game);
			}
			// The prefs file is read after the run is disposed; the expected text has a space
			// after each colon and a trailing comma, unlike the compact JSON written in.
			string saved = File.ReadAllText(prefs);
			Assert.Contains("\"current_chapter\": 2,", saved);
			Assert.Contains("\"current_lvl\": 1,", saved);
			Assert.Contains("\"passed_chapter\": 1,", saved);
			using (var game = new GameRun(prefsFile: prefs))
			{
				// Play now shows chapter 2's title with Level 1 and then opens Picture_004, the
				// picture after chapter 1's three levels.
				string screen = game.Do("call HomeController.OnPlayButtonClicked", "wait 0.5", "screen");
				Assert.Contains("title \"Murder at the Manor\"\n  subTitle \"Level 1\"", screen);
				Assert.Contains("Picture_004(Clone)", game.Do("wait 2", "screen"));
				Saved.NoErrors(game);
			}
		}

		[Fact]
		public void QuittingALevelCostsAHeartOnlyAfterThirtySeconds()
		{
			using (var game = new GameRun())
			{
				// After 25 seconds the level list opens without a prompt, and back on Home the
				// hearts still read 5.
				Saved.StartLevel(game);
				game.Do("wait 25");
				string early = Saved.Pause(game, "btnLevelList", "wait 2", "screen");
				Assert.Contains("[scene LevelList]", early);
				Assert.Contains(Saved.Hearts + "\"5\"", game.Do("call LevelList.OnBackClick", "wait 2", "screen"));

				Saved.StartLevel(game);
				// After 31 seconds leaving asks first; Cancel keeps the level running, as the
				// clock falls over the next 2 seconds.
				game.Do("wait 31");
				string late = Saved.Pause(game, "btnLevelList", "wait 1", "screen");
				Assert.Contains("QuitGameDialog(Clone)", late);
				string stayed = game.Do("call QuitGameDialog.OnCancleClicked", "wait 1", "screen");
				Assert.Contains("[scene Level]", stayed);
				Assert.True(Saved.Clock(game.Do("wait 2", "screen")) < Saved.Clock(stayed));

				// Confirming the quit from the Home button costs one heart, 5 to 4.
				string home = Saved.Pause(game, "btnHome", "wait 1", "call QuitGameDialog.OnQuitGameClick", "wait 2", "screen");
				Assert.Contains("[scene Home]", home);
				Assert.Contains(Saved.Hearts + "\"4\"", home);
				Saved.NoErrors(game);
			}
		}

		[Fact]
		public void HintTakesTheFreeOrInterstitialPathAndPointsAtAnUnfoundDifference()
		{
			// One saved free hint is spent without showing any ad, and the saved free_hint_count
			// drops from 1 to 0.
			string prefs = Saved.Prefs("{\"free_hint_count\":1}");
			using (var game = new GameRun(host: Saved.Fill, prefsFile: prefs))
			{
				Saved.StartLevel(game);
				game.Do("tap " + Up + " -300 150", "wait 1");
				string hint = game.Do("call GameController.OnHintClick", "wait 1", "screen");
				Assert.Contains("hint_click,L001_001,2_1", hint);
				Assert.DoesNotContain("[Ad] shown", hint);
				Assert.Contains("HintMagnifier(Clone)", hint);
				Saved.NoErrors(game);
			}
			Assert.Contains("\"free_hint_count\": 0", File.ReadAllText(prefs));
			// The host's config is a JSON string inside the host JSON, here setting free_hint_mode
			// to 3; the hint then shows an ad first and the magnifier only appears 1.5 seconds
			// later.
			using (var game = new GameRun(host: "{\"ad_fill\":true,\"config\":\"{\\\"free_hint_mode\\\":3}\"}"))
			{
				Saved.StartLevel(game);
				string ad = game.Do("call GameController.OnHintClick", "screen");
				Assert.Contains("[Ad] shown 16", ad);
				Assert.DoesNotContain("HintMagnifier(Clone)", ad);
				Assert.Contains("HintMagnifier(Clone)", game.Do("wait 1.5", "screen"));
				Saved.NoErrors(game);
			}
		}

		[Fact]
		public void AfterTheLastFreeHintTheHintButtonShowsTheAdBadge()
		{
			using (var game = new GameRun(prefsFile: Saved.Prefs("{\"free_hint_count\":1}")))
			{
				Saved.StartLevel(game);
				// The free hint badge reads 1 before the hint; after it the hint button carries
				// the ad badge and no free hint part.
				Assert.Contains("    freeHint\n      freeHintText \"1\"\n", game.Screen());
				string used = game.Do("call GameController.OnHintClick", "wait 1", "screen");
				Assert.Contains("    hintImage\n    ad\n", used);
				Assert.DoesNotContain("freeHint", used);
				Saved.NoErrors(game);
			}
		}

		[Fact]
		public void BackOnTheQuitDialogFromPauseClosesItAndPlayGoesOn()
		{
			using (var game = new GameRun())
			{
				Saved.StartLevel(game);
				game.Do("wait 31");
				// At 31 seconds the Home button opens the quit prompt; back closes both the prompt
				// and the pause dialog, and the clock runs on.
				Assert.Contains("QuitGameDialog(Clone)", Saved.Pause(game, "btnHome", "wait 1", "screen"));
				string back = game.Do("back", "wait 1", "screen");
				Assert.DoesNotContain("QuitGameDialog(Clone)", back);
				Assert.DoesNotContain("PauseDialog(Clone)", back);
				Assert.True(Saved.Clock(game.Do("wait 2", "screen")) < Saved.Clock(back));
				Saved.NoErrors(game);
			}
		}
	}
}
