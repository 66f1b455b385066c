/// <summary>
/// The heart counter on a header button: shows the hearts, or that they are infinite, and opens
/// the energy dialog.
/// </summary>
public class EnergyGroup : HeaderCounter
{
	protected override UnityIntEvent ChangeEvent => GameEvents.EnergyChangeEvent;

	protected override string DialogName => "EnergyDialog";

	protected override string CountText()
	{
		return WalletManager.Instance.IsHeartsInfinite() ? "∞" : WalletManager.Instance.Hearts.ToString();
	}
}
