/*
 * Shows one short message toast at a time. The static instance is set in Awake. Each ShowTip
 * removes any current tip, then fades the new one in over 0.2 s, holds it 1 s and fades it out
 * over 0.5 s before destroying it, 1.7 s in all.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TipController: MonoBehaviour
{
	public static TipController instance;
	public RectTransform tipContainer;
	public GameObject tipPrefab;

	private Sequence tweener;
	private GameObject tip;

	private void Awake()
	{
		instance = this;
	}

	public void ShowTip(string message)
	{
		KillTween();

		tip = Instantiate(tipPrefab);
		tip.transform.SetParent(tipContainer, false);
		tip.GetComponentInChildren<Text>().text = message;

		tweener = DOTween.Sequence();
		CanvasGroup canvasGroup = tip.GetComponent<CanvasGroup>();
		canvasGroup.alpha = 0.0f;
		tweener.Append(canvasGroup.DOFade(1.0f, 0.2f));
		tweener.Append(canvasGroup.DOFade(0.0f, 0.5f).SetDelay(1.0f));
		tweener.OnComplete(() =>
		{
			Destroy(tip);
			tip = null;
		});
	}

	private void KillTween()
	{
		if (null != tweener)
		{
			// Kill(false) skips OnComplete, so the old tip is destroyed here explicitly.
			tweener.Kill(false);
			tweener = null;
		}
		if (null != tip)
		{
			Destroy(tip);
			tip = null;
		}
	}
}
