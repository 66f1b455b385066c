/// <summary>
/// Reward kinds: coins or unlimited lives. Coin is zero.
/// </summary>
public enum RewardType
{
	Coin,
	UnlimitedLives
}
