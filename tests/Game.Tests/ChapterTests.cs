using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The level list, a chapter's story (case file, ending, choice answer), the hidden level and
	/// the order of chapters that a referral keyword decides.
	/// </summary>
	public class ChapterTests
	{
		/// <summary>
		/// From a level, pause and open the level list; returns its screen.
		/// </summary>
		private static string LevelList(GameRun game)
		{
			return Saved.Pause(game, "btnLevelList", "wait 2", "screen");
		}

		/// <summary>
		/// From a level, open the level list; then the titles of its chapter pages, from the first
		/// to the last, joined by "|".
		/// </summary>
		private static string ChapterTitles(GameRun game)
		{
			string screen = LevelList(game);
			// Turn left until the first page, which has no left button. The cap of nine turns
			// stops the loop if the button never goes away.
			for (int i = 0; i < 9 && screen.Contains("btnLeft [button]"); i++)
			{
				screen = game.Do("click btnLeft", "wait 1", "screen");
			}
			// The first page's screen is kept so its title counts, and each turn right appends the
			// next page.
			string pages = screen;
			for (int i = 0; i < 9 && screen.Contains("btnRight [button]"); i++)
			{
				screen = game.Do("click btnRight", "wait 1", "screen");
				pages += screen;
			}
			// Titles come out in page order, one per page. A fresh start gives "The Stolen
			// Necklace|Murder at the Manor".
			return string.Join("|", Regex.Matches(pages, "currentLevelText \"(.*)\"").Select(m => m.Groups[1].Value));
		}

		[Fact]
		public void LevelListTurnsChapterPagesPlaysAPickedLevelAndGoesBackHome()
		{
			using (var game = new GameRun())
			{
				Saved.Play(game);
				string list = LevelList(game);
				Assert.Contains("[scene LevelList]", list);
				Assert.Contains("currentLevelText \"The Stolen Necklace\"", list);
				// On a fresh start, level 01 is the next level to play and the chapter's other two
				// levels are locked.
				Assert.Contains("LevelItemNext(Clone) [button]\n          count \"01\"", list);
				Assert.Equal(2, Saved.Count(list, "LevelItemLocked(Clone)"));
				Assert.Contains("btnRight [button]", list);
				Assert.DoesNotContain("btnLeft", list);
				string next = game.Do("click btnRight", "wait 1", "screen");
				Assert.Contains("currentLevelText \"Murder at the Manor\"", next);
				Assert.Equal(5, Saved.Count(next, "LevelItemLocked(Clone)"));
				Assert.Contains("btnLeft [button]", next);
				// Turning back to the first page makes the level picked below come from chapter 1.
				Assert.Contains("currentLevelText \"The Stolen Necklace\"", game.Do("click btnLeft", "wait 1", "screen"));
				string level = game.Do("call LevelItem.GoToThisLevel", "wait 1", "screen");
				Assert.Contains("[scene Level]", level);
				Assert.Contains("title \"The Stolen Necklace\"\n  subTitle \"Level 1\"", level);
				// Opening the list again from the level means the back below is pressed on the
				// list.
				LevelList(game);
				Assert.Contains("[scene Home]", game.Do("back", "wait 2", "screen"));
				Saved.NoErrors(game);
			}
		}

		[Fact]
		public void OneOfSeveralPassedLevelsCanBePickedAndReplayed()
		{
			// Level 3 of chapter 1 is current and two levels are passed, so the list shows item
			// "02" as passed.
			using (var game = new GameRun(prefsFile: Saved.Prefs("{\"current_lvl\":3,\"current_chapter\":1,\"passed_lvl\":2,\"passed_chapter\":0}")))
			{
				Saved.Play(game);
				Assert.Contains("count \"02\"", LevelList(game));
				string level = game.Do("call LevelItem#1.GoToThisLevel", "wait 1", "screen");
				Assert.Contains("title \"The Stolen Necklace\"\n  subTitle \"Level 1\"", level);
				Saved.NoErrors(game);
			}
		}

		[Fact]
		public void ChapterStartPausesForTheCaseFileAndChapterEndShowsItWithCollectedClues()
		{
			using (var game = new GameRun())
			{
				string start = game.Do("call HomeController.OnPlayButtonClicked", "wait 5", "screen");
				Assert.Contains("tile \"THE STOLEN NECKLACE\"\n  mission", start);
				// The clock stays blank while the case file is open. It starts only on continue,
				// so 3 s later it reads 00:57.
				Assert.Contains("digitTime \"\"", start);
				Assert.Contains("digitTime \"00:57\"", game.Do("call CaseInfoDialog.OnContinueClick", "wait 3", "screen"));
				Saved.NoErrors(game);
			}
			// With hints costing coins, a later chapter's case file holds the clock as well.
			using (var game = new GameRun(prefsFile: Saved.Prefs("{\"current_chapter\":2,\"current_lvl\":1,\"passed_chapter\":1,\"chk_hfc_enable\":1,\"hcnab\":1}")))
			{
				Assert.Contains("digitTime \"\"", game.Do("call HomeController.OnPlayButtonClicked", "wait 5", "screen"));
				Saved.NoErrors(game);
			}
			// Chapter 2's last level has no ending view: the case file closes the chapter.
			using (var game = new GameRun(prefsFile: Saved.Prefs("{\"current_chapter\":2,\"current_lvl\":3,\"passed_chapter\":1,\"passed_lvl\":2}")))
			{
				Saved.Play(game);
				Saved.Solve(game, 6);
				// Chapter 2 has no ending view, so the case file marked closed is the last screen.
				string end = game.Do("wait 6", "screen");
				Assert.Contains("tile \"MURDER AT THE MANOR\"\n  caseClosed", end);
				Assert.Equal(3, Saved.Count(end, "ClueImage(Clone)\n        ClueImage(Clone)"));
				Assert.Contains("WinDialog(Clone)", game.Do("call CaseInfoDialog.OnContinueClick", "wait 2", "screen"));
				Saved.NoErrors(game);
			}
		}

		[Fact]
		public void ChapterEndPlaysItsEndingOrForAReferredPlayerItsChoiceAnswer()
		{
			// Levels 1 and 2 are passed, so winning level 3 ends chapter 1.
			using (var game = new GameRun(prefsFile: Saved.Prefs("{\"current_lvl\":3,\"passed_lvl\":2}")))
			{
				Saved.Play(game);
				Saved.Solve(game, 3);
				string ending = game.Do("wait 6", "screen");
				Assert.Contains("End003(Clone)", ending);
				Assert.DoesNotContain("WinDialog", ending);
				// The ending shows for about 5 s, then exactly one WinDialog follows it.
				string win = game.Do("wait 5", "screen");
				Assert.DoesNotContain("End003(Clone)", win);
				Assert.Equal(1, Saved.Count(win, "WinDialog(Clone)"));
				Saved.NoErrors(game);
			}
			// With a keyword the ghost chapter comes first and ends with its choice.
			using (var game = new GameRun(host: "{\"refer_keyword\":\"ghost\"}", prefsFile: Saved.Prefs("{\"current_lvl\":3,\"passed_lvl\":2}")))
			{
				Saved.Play(game);
				Saved.Solve(game, 9);
				string choice = game.Do("wait 6", "screen");
				Assert.Contains("ChoiceAnswerDialog(Clone)", choice);
				Assert.Contains("container\n    Choice_003(Clone)", choice);
				Assert.Equal(3, Saved.Count(choice, "ClueImage(Clone)\n        ClueImage(Clone)"));
				// A tap 300 units off the choice's centre is a wrong answer: it shows a mark and
				// no win.
				string wrong = game.Do("tap Choice_003(Clone) 300 0", "wait 1", "screen");
				Assert.Contains("WrongMark(Clone)", wrong);
				Assert.DoesNotContain("WinDialog", wrong);
				string win = game.Do("tap Choice_003(Clone) 0 0", "wait 6", "screen");
				Assert.DoesNotContain("ChoiceAnswerDialog", win);
				Assert.Equal(1, Saved.Count(win, "WinDialog(Clone)"));
				// The 200 coins of a fresh start plus 10 for the win give 210.
				Assert.Contains(Saved.Coins + "\"210\"", win);
				Saved.NoErrors(game);
			}
		}

		[Fact]
		public void HiddenLevelAfterAChapterPlaysToItsResultWhoseButtonsWork()
		{
			// rf_new_mode 2 keeps the plain chapter order (see the theory rows) but adds the
			// hidden level after chapter 1.
			string host = "{\"refer_keyword\":\"ghost\",\"rf_new_mode\":2}";
			using (var game = new GameRun(host: host, prefsFile: Saved.Prefs("{\"current_lvl\":3,\"passed_lvl\":2}")))
			{
				Saved.Play(game);
				Saved.Solve(game, 3);
				// 11 s covers the ending and the delay before the WinDialog, whose next button
				// leads to the hidden level.
				string story = game.Do("wait 11", "call WinDialog.OnNextClick", "wait 2", "screen");
				Assert.Contains("[scene NewModeLevel]", story);
				Assert.Contains("Level_001(Clone)\n          story", story);
				string question = game.Do("wait 4", "screen");
				Assert.Contains("questionText \"Who took the necklace?\"", question);
				Assert.Contains("Option2 [button]\n          Text \"The butler\"", question);
				Assert.Contains("timeText \"01:00\"", question);
				// One wrong option plus one second of play takes the clock from 01:00 to 00:54.
				Assert.Contains("timeText \"00:54\"", game.Do("click Option1", "wait 1", "screen"));
				string win = game.Do("click Option2", "wait 2", "screen");
				Assert.Contains("titleText \"CORRECT ANSWER\"", win);
				Assert.Contains("answerBtn [button]", win);
				string answer = game.Do("call NewModeResultDialog.OnAnswerClick", "wait 1", "screen");
				Assert.Contains("AnswerText \"The butler hid the necklace in the wine cellar.\"\n    AnswerContainer\n      Answer_001(Clone)", answer);
				// Waiting 65 s after a retry outlasts the 01:00 clock, so this is a time-out. A
				// time-out result shows no answer button.
				string fail = game.Do("call NewModeAnswerDialog.OnCloseClicked", "wait 1", "call NewModeResultDialog.OnTopRetryBtnClicked", "wait 2", "wait 65", "screen");
				Assert.Contains("[scene NewModeLevel]", fail);
				Assert.Contains("titleText \"WRONG ANSWER\"", fail);
				Assert.Contains("largeRetryBtn [button]", fail);
				Assert.DoesNotContain("answerBtn", fail);
				string again = game.Do("call NewModeResultDialog.OnRertyBtnClicked", "wait 2", "wait 65", "screen");
				Assert.Contains("retryBtn [button]\n  answerBtn [button]\n  cancleBtn [button]", again);
				// Giving up still moves on, to chapter 2 level 1.
				string next = game.Do("call NewModeResultDialog.OnGiveupBtnClicked", "wait 1", "screen");
				Assert.Contains("[scene Level]", next);
				Assert.Contains("title \"Murder at the Manor\"\n  subTitle \"Level 1\"", next);
				Saved.NoErrors(game);
			}
		}

		/// <summary>
		/// Each row gives the host JSON, the prefs JSON and the expected titles. "clock" puts its
		/// chapter first, and need_swap_chapter puts the ghost chapter second. is_keyword_unlock or
		/// record_version shows all five chapters, led by the keyword's chapter when there is one.
		/// </summary>
		[Theory]
		[InlineData("{}", "{}", "The Stolen Necklace|Murder at the Manor")]
		[InlineData("{\"refer_keyword\":\"clock\"}", "{}", "The Clockmaker's Secret|The Stolen Necklace|Murder at the Manor")]
		[InlineData("{\"refer_keyword\":\"ghost\",\"rf_new_mode\":2}", "{}", "The Stolen Necklace|Murder at the Manor")]
		[InlineData("{\"refer_keyword\":\"ghost\"}", "{\"need_swap_chapter\":1}", "The Stolen Necklace|The Harbour Ghost|Murder at the Manor")]
		[InlineData("{}", "{\"is_keyword_unlock\":1}", "The Harbour Ghost|The Clockmaker's Secret|The Stolen Necklace|The River Thief|Murder at the Manor")]
		[InlineData("{\"refer_keyword\":\"river\"}", "{\"is_keyword_unlock\":1}", "The River Thief|The Harbour Ghost|The Stolen Necklace|The Clockmaker's Secret|Murder at the Manor")]
		[InlineData("{\"refer_keyword\":\"river\"}", "{\"record_version\":1}", "The River Thief|The Harbour Ghost|The Stolen Necklace|The Clockmaker's Secret|Murder at the Manor")]
		public void KeywordDecidesTheChapterOrder(string host, string prefs, string titles)
		{
			using (var game = new GameRun(host: host, prefsFile: Saved.Prefs(prefs)))
			{
				Saved.Play(game);
				Assert.Equal(titles, ChapterTitles(game));
				Saved.NoErrors(game);
			}
		}

		[Fact]
		public void KeywordArrivingLaterLeadsOrSwapsChaptersAndTheSwapIsKept()
		{
			// Heard on Home before the chapters load: its chapter leads.
			using (var game = new GameRun())
			{
				// The keyword arrives before Play, so chapter loading sees it and the ghost
				// chapter is played first.
				string level = game.Do("referrer ghost", "call HomeController.OnPlayButtonClicked", "wait 1", "screen");
				Assert.Contains("title \"The Harbour Ghost\"\n  subTitle \"Level 1\"", level);
			}
			// Heard in chapter 1's first level: chapters 1 and 2 swap, on this start and the next.
			string prefs = Saved.Prefs("{}");
			using (var game = new GameRun(prefsFile: prefs))
			{
				Saved.Play(game);
				// The keyword arrives during chapter 1 level 1.
				game.Do("referrer ghost");
				Assert.Equal("The Stolen Necklace|The Harbour Ghost|Murder at the Manor", ChapterTitles(game));
				Saved.NoErrors(game);
				// Quitting ends this run before the next one starts from the same prefs file.
				game.Do("quit");
			}
			// The keyword is now in the host from boot, yet the saved swap wins over putting the
			// ghost chapter first.
			using (var game = new GameRun(host: "{\"refer_keyword\":\"ghost\"}", prefsFile: prefs))
			{
				Saved.Play(game);
				Assert.Equal("The Stolen Necklace|The Harbour Ghost|Murder at the Manor", ChapterTitles(game));
			}
			// Past chapter 1 the order stays.
			using (var game = new GameRun(prefsFile: Saved.Prefs("{\"current_chapter\":2,\"passed_chapter\":1}")))
			{
				// Once chapter 1 is passed, a late keyword adds no chapter.
				Saved.Play(game);
				game.Do("referrer ghost");
				Assert.Equal("The Stolen Necklace|Murder at the Manor", ChapterTitles(game));
			}
		}
	}
}
