/*
 * Checks that a first boot with no saved prefs lands on Home with 5 hearts, 200 coins and the home
 * music playing.
 */
using Xunit;

namespace Game.Tests
{
	public class HomeTests
	{
		[Fact]
		public void StartShowsHeartsCoinsAndPlaysHomeMusic()
		{
			using (var game = new GameRun())
			{
				string screen = game.Screen();
				Assert.Contains("[scene Home]", screen);
				Assert.Contains(Saved.Hearts + "\"5\"", screen);
				Assert.Contains(Saved.Coins + "\"200\"", screen);
				Assert.Contains("homeBGM [playing]", screen);
				Saved.NoErrors(game);
			}
		}
	}
}
