/*
 * Wraps one RectTransform, set by the constructor and read-only outside.
 */
using UnityEngine;

public class NewModePictureAnswer
{
	public NewModePictureAnswer(RectTransform choice)
	{
		RectTransform = choice;
	}

	public RectTransform RectTransform { get; private set; }
}
