/*
 * Opens the settings, rate-us and feedback dialogs through calls and clicks and reads toggles,
 * dialogs and the host's log lines from the screen. The sound and music test restarts twice on one
 * prefs file, quitting before each restart, to show each toggle is saved both ways. Feedback is
 * reached from the pause menu of a level, and each path's analytics line is checked along with the
 * thank-you dialog.
 */
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Settings (sound, music, rate us, contact, share) and the level feedback from the pause menu.
	/// </summary>
	public class SettingsTests
	{
		/// <summary>
		/// Both toggles are matched as one block, so a single toggle in the wrong state fails the
		/// check.
		/// </summary>
		private const string On = "Sound [button]\n      On \"SOUND ON\"\n    Music [button]\n      On \"MUSIC ON\"";
		private const string Off = "Sound [button]\n      Off \"SOUND OFF\"\n    Music [button]\n      Off \"MUSIC OFF\"";

		[Fact]
		public void SoundAndMusicTogglesPersistAcrossARestart()
		{
			string prefs;
			using (var game = new GameRun())
			{
				prefs = game.PrefsFile;
				string on = game.Do("call HomeController.OnSettingsClicked", "wait 1", "screen");
				Assert.Contains(On, on);
				// Turning music off leaves homeBGM listed without its playing mark.
				string off = game.Do("click Sound", "click Music", "screen");
				Assert.Contains(Off, off);
				Assert.Contains("homeBGM\n", off);
				game.Do("quit");
			}
			// After the restart both stay off; turning them on again restarts the music, and a
			// third run starts with it playing.
			using (var game = new GameRun(prefsFile: prefs))
			{
				string screen = game.Do("call HomeController.OnSettingsClicked", "wait 1", "screen");
				Assert.Contains("homeBGM\n", screen);
				Assert.Contains(Off, screen);
				string back = game.Do("click Music", "click Sound", "screen");
				Assert.Contains("homeBGM [playing]", back);
				Assert.Contains(On, back);
				game.Do("quit");
			}
			using (var game = new GameRun(prefsFile: prefs))
			{
				Assert.Contains("homeBGM [playing]", game.Screen());
				Saved.NoErrors(game);
			}
		}

		[Fact]
		public void RateUsGoesToTheStoreForFiveStarsElseToContactAndShareGoesToTheHost()
		{
			using (var game = new GameRun())
			{
				game.Do("call HomeController.OnSettingsClicked", "wait 1");
				// Contact and Share only print the host's feedback and share lines.
				string contact = game.Do("click Contact", "click Share");
				Assert.Contains("[Feedback] send feedback", contact);
				Assert.Contains("[Share] share the app", contact);

				string rate = game.Do("click RateUs", "wait 1", "screen");
				Assert.Contains("Text \"Rate 5 Stars in Google Play?\"", rate);
				// Dropping from 5 stars to 3 swaps the store button for a feedback form; Submit
				// sends feedback, opens no store and closes the dialog.
				string three = game.Do("click Star5", "wait 1", "click Star3", "wait 1", "screen");
				Assert.Contains("Feedback\n        Submit [button]", three);
				Assert.DoesNotContain("FiveStars", three);
				string sent = game.Do("click Submit", "wait 1", "screen");
				Assert.Contains("[Feedback] send feedback", sent);
				Assert.DoesNotContain("[Rating]", sent);
				Assert.DoesNotContain("RateUsDialog(Clone)", sent);

				// Five stars shows the store button again, and rating opens the store page and
				// closes the dialog.
				string five = game.Do("click RateUs", "wait 1", "click Star5", "wait 1", "screen");
				Assert.Contains("FiveStars\n        RateInGooglePlay [button]", five);
				string store = game.Do("call RateUsDialog.RateUsFiveStar", "wait 1", "screen");
				Assert.Contains("[Rating] open the store page", store);
				Assert.DoesNotContain("RateUsDialog(Clone)", store);
				Saved.NoErrors(game);
			}
		}

		[Fact]
		public void FeedbackRefusesAnEmptyTextAndSendsAFilledOneAfterLikeOrDislike()
		{
			using (var game = new GameRun(prefsFile: Saved.Prefs("{\"current_lvl\":2}")))
			{
				// A save at current_lvl 2 opens no case file, so 3 seconds after Play the pause
				// menu can be used.
				game.Do("call HomeController.OnPlayButtonClicked", "wait 3");
				Assert.Contains("PreferDialog(Clone)", Saved.Pause(game, "btnFeedback", "wait 2", "screen"));
				string disliked = game.Do("call PreferDialog.OnDislikeClick", "wait 2", "screen");
				Assert.Contains("[Analytics] prefer,dislike,2", disliked);
				Assert.Contains("Feedback [input \"\"]", disliked);

				// An empty submit sends no feedback analytics yet still thanks the player and
				// closes the form.
				string empty = game.Do("call FeedbackDialog.OnSubmitClicked", "wait 1", "screen");
				Assert.DoesNotContain("[Analytics] feedback", empty);
				Assert.Contains("Text \"Thank you for your feedback!\"", empty);
				Assert.DoesNotContain("FeedbackDialog(Clone)", empty);

				Saved.Pause(game, "btnFeedback", "wait 2", "call PreferDialog.OnDislikeClick", "wait 2");
				// The typed name and text go out in one analytics line as name, colon, text.
				string sent = game.Do("type Feedback Too hard to spot", "type Name Ann", "call FeedbackDialog.OnSubmitClicked", "wait 1", "screen");
				Assert.Contains("[Analytics] feedback,2,Ann: Too hard to spot", sent);

				Saved.Pause(game, "btnFeedback", "wait 2");
				// Like closes the prefer dialog and thanks the player without opening a feedback
				// form.
				string liked = game.Do("call PreferDialog.OnLikeClick", "wait 1", "screen");
				Assert.Contains("[Analytics] prefer,like,2", liked);
				Assert.DoesNotContain("PreferDialog(Clone)", liked);
				Assert.Contains("Text \"Thank you for your feedback!\"", liked);
				Saved.NoErrors(game);
			}
		}
	}
}
