/// <summary>
/// Coin amounts of the game's rewards. A hint costs 100 coins and more time 200.
/// </summary>
public static class RewardManager
{
	/// <summary>
	/// Coins of a new player.
	/// </summary>
	public static int GetDefaultCoins()
	{
		return 200;
	}

	public static int GetWelcomRewardCoins()
	{
		return 100;
	}

	/// <summary>
	/// The shop's free coins for watching a video.
	/// </summary>
	public static int GetShopVideoCoins()
	{
		return 50;
	}

	/// <summary>
	/// Paid at once on a win when no reward button is offered.
	/// </summary>
	public static int GetLevelFinishCoins()
	{
		return 10;
	}

	/// <summary>
	/// The win dialog's bonus for watching a video.
	/// </summary>
	public static int GetLevelFinishVideoRewardCoins()
	{
		return 30;
	}
}
