/// <summary>
/// The coin counter on a header button: shows the coins and opens the shop. AddCoinsAnimation flies
/// its coins to it.
/// </summary>
public class CoinGroup : HeaderCounter
{
	protected override UnityIntEvent ChangeEvent => GameEvents.CoinChangeEvent;

	protected override string DialogName => "ShopDialog";

	protected override string CountText()
	{
		return WalletManager.Instance.Coins.ToString();
	}
}
