/*
 * On Awake, sizes the orthographic camera so that a 9:16 view keeps its width on any screen.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class ResizeCamera : MonoBehaviour {
	Camera myCamera;

	void Awake() {
		myCamera = GetComponent<Camera>();
		float targetRatio = (9.0f/16.0f);
		float currentRatio = (float)Screen.width / (float)Screen.height;

		// For a 1:2 screen, 0.5625 / 0.5 × 9.6 gives 10.8, a taller view with the same width.
		myCamera.orthographicSize = (targetRatio / currentRatio)*9.6f;
	}
}
