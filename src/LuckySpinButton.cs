/*
 * Spins a wheel image while slowing down over five seconds, at 200 degrees per second for each
 * remaining second. Looping restarts the countdown instead of stopping.
 */
using UnityEngine;
using UnityEngine.UI;

public class LuckySpinButton : MonoBehaviour {
	[SerializeField]
	protected Image wheel;

	bool isStopped = false;
	bool isLoop = false;

	float duration = 5.0f;
	void Update() {
		if (isStopped) return;

		duration -= Time.deltaTime;
		if (duration <= 0.0f && !isStopped) {
			if (isLoop) {
				duration = 5.0f;
			} else {
				Stop();
			}
		}
		// With 2.5 s left this is 500 degrees per second; once time runs out the speed is zero or
		// less and SpinUpdate skips it.
		SpinUpdate((duration)*200);
	}

	void SpinUpdate(float speed) {
		if (speed <= 0) return;

		Vector3 rotate = wheel.transform.rotation.eulerAngles;
		float offset = speed * Time.deltaTime;
		rotate.z += offset;
		if (rotate.z > 360) {
			rotate.z -= 360;
		} else if (rotate.z < 360) {
			rotate.z += 360;
		}
		
		wheel.transform.eulerAngles = rotate;
	}

	public void Stop() {
		isStopped = true;
	}

	public void SetLoop(bool isLoop) {
		this.isLoop = isLoop;
	}
}
