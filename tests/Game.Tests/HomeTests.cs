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
				Assert.Contains("energyGroupButton [button]\n    countText \"5\"", screen);
				Assert.Contains("coinGroupButton [button]\n    countText \"200\"", screen);
				Assert.Contains("homeBGM [playing]", screen);
				Assert.DoesNotContain("Exception", game.Errors);
			}
		}
	}
}
