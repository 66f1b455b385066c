using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The heart counter on a header button: shows the hearts (or that they are infinite) and opens
/// the energy dialog when the button is clicked.
/// </summary>
[RequireComponent(typeof(Button))]
public class EnergyGroup : MonoBehaviour
{
	[SerializeField]
	private Text countText;

	private string logTag;

	void Start()
	{
		GetComponent<Button>().onClick.AddListener(OnClick);
		GameEvents.EnergyChangeEvent.AddListener(UpdateCount);
		UpdateCount(WalletManager.Instance.Hearts);
	}

	private void OnDestroy()
	{
		GameEvents.EnergyChangeEvent.RemoveListener(UpdateCount);
	}

	/// <summary>
	/// The name recorded as user behaviour when the button is clicked; none is recorded until set.
	/// </summary>
	public void SetLogTag(string tag)
	{
		logTag = tag;
	}

	private void UpdateCount(int hearts)
	{
		countText.text = WalletManager.Instance.IsHeartsInfinite() ? "∞" : WalletManager.Instance.Hearts.ToString();
	}

	private void OnClick()
	{
		DialogUtil.ShowDialog("EnergyDialog");
		if (logTag != null)
		{
			FirebaseAnalyticsUtil.recordUserBehavior(logTag);
		}
	}
}
