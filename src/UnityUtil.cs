using UnityEngine;
using UnityEngine.UI;

public static class UnityUtil
{
	/// <summary>
	/// Sets only the alpha of a graphic's colour.
	/// </summary>
	public static void SetAlpha(this Graphic graphic, float alpha)
	{
		Color color = graphic.color;
		color.a = alpha;
		graphic.color = color;
	}
}
