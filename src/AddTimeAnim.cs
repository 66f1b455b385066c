using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "+N s" label that pops up when time is added to the level clock.
/// </summary>
public class AddTimeAnim : MonoBehaviour
{
	public static void Show(Transform parent, float extraTime, Action onComplete)
	{
		GameObject animObj = Resources.Load<GameObject>("Prefabs/AddTimeAnim");
		animObj = Instantiate<GameObject>(animObj, parent);
		animObj.GetComponent<AddTimeAnim>().PlayAnim(extraTime, onComplete);
	}

	/// <summary>
	/// Pops the label in (0.3 s), holds it (0.4 s), then floats it up while it fades (0.5 s);
	/// onComplete runs after the label is gone, about 1.2 s after the show.
	/// </summary>
	private void PlayAnim(float extraTime, Action onComplete)
	{
		Text text = GetComponent<Text>();
		text.text = string.Format("+{0}s", (int)extraTime);
		transform.localScale = Vector3.zero;

		RectTransform rectTransform = GetComponent<RectTransform>();
		Sequence sequence = DOTween.Sequence();
		sequence.Append(transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack));
		sequence.AppendInterval(0.4f);
		sequence.Append(rectTransform.DOAnchorPosY(rectTransform.anchoredPosition.y + 100f, 0.5f));
		sequence.Join(text.DOFade(0f, 0.5f));
		sequence.OnComplete(() =>
		{
			// Destroyed before onComplete runs, like FloatHint.
			Destroy(gameObject);

			if (onComplete != null)
			{
				onComplete();
			}
		});
	}
}
