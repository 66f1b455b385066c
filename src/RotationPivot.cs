using UnityEngine;

/// <summary>
/// The pivot the clock hand turns around (BottomBar).
/// </summary>
public class RotationPivot : MonoBehaviour
{
	public void SetRotation(Quaternion rotation)
	{
		transform.rotation = rotation;
	}
}
