using DG.Tweening;
using UnityEngine;

/// <summary>
/// Credits coins to the wallet and flies a coin icon from where they were earned to the coin
/// counter on screen.
/// </summary>
public class AddCoinsAnimation : MonoBehaviour
{
	/// <summary>
	/// The coins are credited at once, so the counter and the saved wallet are right even if the
	/// screen closes during the flight. flyIn plays the coin flight; it runs only when a coin
	/// counter is on screen.
	/// </summary>
	public static void AddCoins(int coins, Vector3 fromWorldPos, bool flyIn)
	{
		WalletManager.Instance.AddCoins(coins);
		if (!flyIn)
		{
			return;
		}

		CoinGroup coinGroup = FindObjectOfType<CoinGroup>();
		if (coinGroup == null)
		{
			return;
		}

		GameObject coinObj = Resources.Load<GameObject>("Prefabs/AddCoins");
		coinObj = Instantiate<GameObject>(coinObj, coinGroup.transform);
		coinObj.transform.position = fromWorldPos;
		coinObj.GetComponent<AddCoinsAnimation>().PlayAnim(coinGroup.transform.position);
	}

	/// <summary>
	/// Runs on unscaled time, since some callers (RewardDialog, GetCoinsDialog) pause the game with
	/// timeScale 0 while the coins fly.
	/// </summary>
	private void PlayAnim(Vector3 to)
	{
		var path = GetMovePath.GetDiamondMovePath(transform.position, to, ParticleMoveType.LeftUp).ToArray();

		Sequence sequence = DOTween.Sequence();
		sequence.Append(transform.DOPath(path, 0.8f, PathType.Linear, PathMode.Full3D, 10).SetEase(Ease.InCirc));
		sequence.Join(transform.DOScale(0.6f, 0.8f));
		sequence.SetUpdate(true);
		sequence.OnComplete(() =>
		{
			Destroy(gameObject);
		});
	}
}
