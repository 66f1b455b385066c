using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The coin counter on a header button: shows the coins and opens the shop when the button is
/// clicked. AddCoinsAnimation flies its coins to it.
/// </summary>
[RequireComponent(typeof(Button))]
public class CoinGroup : MonoBehaviour
{
	[SerializeField]
	private Text countText;

	private string logTag;

	void Start()
	{
		GetComponent<Button>().onClick.AddListener(OnClick);
		GameEvents.CoinChangeEvent.AddListener(UpdateCount);
		UpdateCount(WalletManager.Instance.Coins);
	}

	private void OnDestroy()
	{
		GameEvents.CoinChangeEvent.RemoveListener(UpdateCount);
	}

	/// <summary>
	/// The name recorded as user behaviour when the button is clicked; none is recorded until set.
	/// </summary>
	public void SetLogTag(string tag)
	{
		logTag = tag;
	}

	private void UpdateCount(int coins)
	{
		countText.text = coins.ToString();
	}

	private void OnClick()
	{
		DialogUtil.ShowDialog("ShopDialog");
		if (logTag != null)
		{
			FirebaseAnalyticsUtil.recordUserBehavior(logTag);
		}
	}
}
