using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The effect that flies from a found difference to its item in the differences list.
/// </summary>
public class ClueFireworksAnim : MonoBehaviour
{
	/// <summary>
	/// The effect is placed under the list item's canvas, not under the item itself, so it stays
	/// out of the list's layout.
	/// </summary>
	public static void Show(Transform from, Transform to, Action onComplete)
	{
		Canvas canvas = to.GetComponentInParent<Canvas>();
		GameObject effectObj = Resources.Load<GameObject>("Prefabs/Effects/ClueFireworks");
		effectObj = Instantiate<GameObject>(effectObj, canvas.transform);
		effectObj.transform.position = from.position;
		effectObj.GetComponent<ClueFireworksAnim>().PlayAnim(to.position, onComplete);
	}

	/// <summary>
	/// The flight takes 1.2 s, so it lands just before DifferencesListItem.Bingo shows the star
	/// (1.35 s without a clue; 2.2 + 1.2 s against 3.55 s with one).
	/// </summary>
	private void PlayAnim(Vector3 to, Action onComplete)
	{
		var path = GetMovePath.GetDiamondMovePath(transform.position, to, ParticleMoveType.LeftUp).ToArray();

		transform.DOPath(path, 1.2f, PathType.Linear, PathMode.Full3D, 10).SetEase(Ease.OutCubic).OnComplete(() =>
		{
			Destroy(gameObject);

			if (onComplete != null)
			{
				onComplete();
			}
		});
	}
}
