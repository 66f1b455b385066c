using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public static class CustomUtil
{
	public static void SetButtonImg(Button button, Sprite sprite)
	{
		button.GetComponent<Image>().sprite = sprite;
	}

	/// <summary>
	/// Sets the alpha of the object's CanvasGroup, which fades the object and all its children.
	/// </summary>
	public static void SetGroupAlpha(this GameObject gameObject, float alpha)
	{
		GetGroup(gameObject).alpha = alpha;
	}

	/// <summary>
	/// Fades the object's CanvasGroup; the tween is returned for chaining and sequences.
	/// </summary>
	public static Tweener DoGroupFade(this GameObject gameObject, float endAlpha, float duration)
	{
		return GetGroup(gameObject).DOFade(endAlpha, duration);
	}

	/// <summary>
	/// The object's CanvasGroup, added on first use.
	/// </summary>
	private static CanvasGroup GetGroup(GameObject gameObject)
	{
		CanvasGroup group = gameObject.GetComponent<CanvasGroup>();
		if (group == null)
		{
			group = gameObject.AddComponent<CanvasGroup>();
		}
		return group;
	}
}
