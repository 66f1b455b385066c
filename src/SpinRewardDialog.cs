using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lucky spin: the wheel turns and stops on one of the items listed in the view, picked by its
/// chance, and grants it: coins fly to the counter, a heart goes to the wallet, Empty gives
/// nothing. The close button shows once the wheel has stopped.
/// </summary>
public class SpinRewardDialog : Dialog<SpinRewardDialogContext>
{
	/// <summary>
	/// The wheel's spin lasts as long as LuckySpinButton's own run before it stops.
	/// </summary>
	private const float SpinSeconds = 5f;

	/// <summary>
	/// The wheel, whose sectors follow the item order, item 0 at angle 0.
	/// </summary>
	public LuckySpinButton wheel;
	public SpinRewardItemValue[] items;
	public Text rewardText;
	public Button closeButton;

	public override void Show()
	{
		IsWithAnim = dialogContext.PopupWithAnimation;
		base.Show();
		closeButton.onClick.AddListener(Close);
		closeButton.gameObject.SetActive(false);
		rewardText.text = string.Empty;
		SoundManager.SpinSound();
		StartCoroutine(Spin(PickItem()));
	}

	/// <summary>
	/// Chances are weights: items of chance 50, 30 and 20 are picked half, 30% and 20% of the time.
	/// </summary>
	private int PickItem()
	{
		float total = 0;
		foreach (SpinRewardItemValue item in items)
		{
			total += item.chance;
		}
		float roll = Random.Range(0f, total);
		for (int i = 0; i < items.Length - 1; i++)
		{
			roll -= items[i].chance;
			if (roll < 0)
			{
				return i;
			}
		}
		return items.Length - 1;
	}

	private IEnumerator Spin(int index)
	{
		yield return new WaitForSeconds(SpinSeconds);
		wheel.Stop();
		wheel.transform.eulerAngles = new Vector3(0, 0, index * 360f / items.Length);
		SoundManager.SpinFinishSound();
		Grant(items[index]);
		closeButton.gameObject.SetActive(true);
	}

	private void Grant(SpinRewardItemValue item)
	{
		if (item.itemType == SpinRewardItemType.Coin)
		{
			rewardText.text = string.Format("+{0} COINS", item.itemValue);
			AddCoinsAnimation.AddCoins(item.itemValue, wheel.transform.position, true);
		}
		else if (item.itemType == SpinRewardItemType.Heart)
		{
			rewardText.text = string.Format("+{0} LIFE", item.itemValue);
			WalletManager.Instance.AddHearts(item.itemValue);
		}
		else
		{
			rewardText.text = "NOTHING THIS TIME";
		}
	}

	private void OnDestroy()
	{
		closeButton.onClick.RemoveListener(Close);
	}
}
