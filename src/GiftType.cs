/// <summary>
/// Gift kinds: a coin or a spin reward. Coin is zero.
/// </summary>
public enum GiftType
{
	Coin,
	SpinReward
}
