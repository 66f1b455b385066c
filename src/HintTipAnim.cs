using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A short text tip (WinDialog): it holds for 1.5 s, fades out over 0.5 s and removes itself.
/// </summary>
public class HintTipAnim : MonoBehaviour
{
	[SerializeField]
	private Text tipText;

	void Start()
	{
		DOTween.Sequence()
			.AppendInterval(1.5f)
			.Append(tipText.DOFade(0f, 0.5f))
			.OnComplete(() =>
			{
				Destroy(gameObject);
			});
	}

	public void SetText(string text)
	{
		tipText.text = text;
	}
}
