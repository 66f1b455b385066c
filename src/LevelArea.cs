using UnityEngine;

/// <summary>
/// A level's picture; choices are the regions of the picture that a session answers from.
/// </summary>
public class LevelArea : MonoBehaviour
{
	public RectTransform[] choices;
}
