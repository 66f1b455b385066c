/*
 * Covers a scene change with a full-screen overlay: it fades the overlay's RawImage to opaque in
 * 0.3 s, loads the scene asynchronously, waits for the load to finish, then fades out and destroys
 * the overlay. The level variant first plays the LevelTransition gone animation before fading out.
 * The overlay and this helper both survive the load, which lets the coroutine and fade finish in
 * the new scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

using DG.Tweening;

public class TransitionHelper: MonoBehaviour
{
	/// <summary>
	/// The first helper is kept across scene loads, so the fade-out it started after a load still
	/// runs; the copy placed in the next scene removes itself.
	/// </summary>
	private static TransitionHelper instance = null;
	public static TransitionHelper Instance => instance;

	public static float PageTransitionDuration => 0.3f;

	public GameObject transitionPrefab;
	public GameObject levelTransitionPrefab;


	void Awake ()
	{
		if (instance != null)
		{
			Destroy (gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad (gameObject);
	}

	public void CrossFadeRefresh (string sceneName)
	{
		var transitionObject = Instantiate (transitionPrefab);
		transitionObject.name = "InternalTransitionObject";
		// The overlay must outlive the old scene, or the fade-out would have nothing to act on.
		DontDestroyOnLoad (transitionObject);

		var rawImage = transitionObject.transform.Find ("RawImage").GetComponent<RawImage> ();
		rawImage.color = new Color (0, 0, 0, 0);
		// SetUpdate(true) runs the tween on unscaled time, so it plays even with a time scale of
		// zero; timeScale is reset to 1 right after it starts.
		rawImage.DOFade (1, PageTransitionDuration)
			.OnComplete (() =>
			{
				AsyncOperation operation = SceneManager.LoadSceneAsync (sceneName);
				StartCoroutine (FadeOut (transitionObject, rawImage, operation, null));
			})
			.SetUpdate (true);

		Time.timeScale = 1;
	}

	public void CrossFadeRefreshForLevel (string sceneName)
	{
		var transitionObject = Instantiate (levelTransitionPrefab);
		transitionObject.name = "InternalTransitionObject";
		DontDestroyOnLoad (transitionObject);

		var levelTransition = transitionObject.GetComponent<LevelTransition> ();
		var rawImage = transitionObject.transform.Find ("RawImage").GetComponent<RawImage> ();
		rawImage.color = new Color (0, 0, 0, 0);
		rawImage.DOFade (1, PageTransitionDuration)
			.OnComplete (() =>
			{
				AsyncOperation operation = SceneManager.LoadSceneAsync (sceneName);
				StartCoroutine (FadeOut (transitionObject, rawImage, operation, levelTransition));
			})
			.SetUpdate (true);

		Time.timeScale = 1;
	}

	IEnumerator FadeOut (GameObject transitionObject, RawImage rawImage, AsyncOperation operation, LevelTransition levelTransition)
	{
		while (operation != null && !operation.isDone) {
			yield return null;
		}

		if (levelTransition != null) {
			levelTransition.PlayGoneAnim (() =>
			{
				rawImage.DOFade (0, PageTransitionDuration)
					.OnComplete (() =>
					{
						Destroy (transitionObject);
					})
					.SetUpdate (true);
			});
		} else {
			rawImage.DOFade (0, PageTransitionDuration)
				.OnComplete (() =>
				{
					Destroy (transitionObject);
				})
				.SetUpdate (true);
		}
	}

	public void DoTransition (string sceneName, bool forward = true)
	{
		CrossFadeRefresh (sceneName);
	}

	public void DoTransitionForLevel (string sceneName, bool forward = true)
	{
		CrossFadeRefreshForLevel (sceneName);
	}

	public bool IsTransitionAnimating ()
	{
		// Looks for the overlay by the name given at creation, so it is true from fade-in until
		// the overlay is destroyed after fade-out.
		var transitionObject = GameObject.Find ("InternalTransitionObject");
		return transitionObject != null;
	}
}
