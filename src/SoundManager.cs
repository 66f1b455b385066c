/*
 * Plays the game's three background tracks and its one-shot effects through a single scene
 * instance reached by static methods. Starting one track stops the other two and leaves its own
 * alone if already playing, so repeated calls neither restart it nor overlap music. Every static
 * method does nothing while no instance exists. Effects go through PlayOneShot on one shared
 * source and are skipped entirely while isQuiet is set; music is not affected by that flag.
 */
using UnityEngine;

public class SoundManager : MonoSingleton<SoundManager> {
	/// <summary>
	/// These three sources are public; the methods below act on them through isPlaying alone, so a
	/// track started from elsewhere is still stopped when another track is chosen.
	/// </summary>
	[SerializeField]
	public AudioSource homeBGM;

	[SerializeField]
	public AudioSource levelBGM;

	[SerializeField]
	public AudioSource christmasBGM;

	/// <summary>
	/// One source plays all effect clips; PlayOneShot lets several clips sound together on it.
	/// </summary>
	[SerializeField]
	private AudioSource soundEffect;

	/// <summary>
	/// Each clip below is played by exactly one static wrapper, e.g. clickClip by ClickSound and
	/// clickNormal by ClickNormal.
	/// </summary>
	[SerializeField]
	private AudioClip clickClip;

	[SerializeField]
	private AudioClip hintClip;

	[SerializeField]
	private AudioClip keyClip;

	[SerializeField]
	private AudioClip rightClip;

	[SerializeField]
	private AudioClip wrongClip;

	[SerializeField]
	private AudioClip failClip;

	[SerializeField]
	private AudioClip winClip;

	[SerializeField]
	private AudioClip countDownClip;

	[SerializeField]
	private AudioClip spinClip;

	[SerializeField]
	private AudioClip spinFinishClip;

	[SerializeField]
	private AudioClip clickNormal;

	[SerializeField]
	private AudioClip clickTree;

	[SerializeField]
	private AudioClip clickPerson;

	[SerializeField]
	private AudioClip clickWater;

	/// <summary>
	/// Static and public, so it can be changed without an instance; this class reads it from
	/// CPlayerPrefs in Start and never writes it back.
	/// </summary>
	public static bool isQuiet;

	void Start()
	{
		// Defaults to false, so sound effects play unless the saved flag says otherwise.
		isQuiet = CPlayerPrefs.GetBool ("is_quiet_sound", false);
	}

	public static void PlayHomeMusic() {
		if (MonoSingleton<SoundManager>.Instance != null) {
			if (MonoSingleton<SoundManager>.Instance.levelBGM.isPlaying) {
				MonoSingleton<SoundManager>.Instance.levelBGM.Stop ();
			}
			if (MonoSingleton<SoundManager>.Instance.christmasBGM.isPlaying) {
				MonoSingleton<SoundManager>.Instance.christmasBGM.Stop ();
			}
			if (!MonoSingleton<SoundManager>.Instance.homeBGM.isPlaying) {
				MonoSingleton<SoundManager>.Instance.homeBGM.Play ();
			}
		}
	}

	/// <summary>
	/// Stopping a track does not start another; the scene stays silent until a Play method runs.
	/// </summary>
	public static void StopHomeMusic() {
		if (MonoSingleton<SoundManager>.Instance != null && MonoSingleton<SoundManager>.Instance.homeBGM.isPlaying) {
			MonoSingleton<SoundManager>.Instance.homeBGM.Stop ();
		}
	}

	public static void PlayLevelMusic() {
		if (MonoSingleton<SoundManager>.Instance != null) {
			if (MonoSingleton<SoundManager>.Instance.homeBGM.isPlaying) {
				MonoSingleton<SoundManager>.Instance.homeBGM.Stop ();
			}
			if (MonoSingleton<SoundManager>.Instance.christmasBGM.isPlaying) {
				MonoSingleton<SoundManager>.Instance.christmasBGM.Stop ();
			}
			if (!MonoSingleton<SoundManager>.Instance.levelBGM.isPlaying) {
				MonoSingleton<SoundManager>.Instance.levelBGM.Play ();
			}
		}
	}

	/// <summary>
	/// Only stops level music if it is playing; the other tracks are left as they are.
	/// </summary>
	public static void StopLevelMusic() {
		if (MonoSingleton<SoundManager>.Instance != null && MonoSingleton<SoundManager>.Instance.levelBGM.isPlaying) {
			MonoSingleton<SoundManager>.Instance.levelBGM.Stop ();
		}
	}

	/// <summary>
	/// Christmas music follows the same rule as the other two tracks: it stops home and level music
	/// before starting.
	/// </summary>
	public static void PlayChristmasMusic() {
		if (MonoSingleton<SoundManager>.Instance != null) {
			if (MonoSingleton<SoundManager>.Instance.homeBGM.isPlaying) {
				MonoSingleton<SoundManager>.Instance.homeBGM.Stop ();
			}
			if (MonoSingleton<SoundManager>.Instance.levelBGM.isPlaying) {
				MonoSingleton<SoundManager>.Instance.levelBGM.Stop ();
			}
			if (!MonoSingleton<SoundManager>.Instance.christmasBGM.isPlaying) {
				MonoSingleton<SoundManager>.Instance.christmasBGM.Play ();
			}
		}
	}

	public static void StopChristmasMusic() {
		if (MonoSingleton<SoundManager>.Instance != null && MonoSingleton<SoundManager>.Instance.christmasBGM.isPlaying) {
			MonoSingleton<SoundManager>.Instance.christmasBGM.Stop ();
		}
	}

	/// <summary>
	/// Effect wrappers share one pattern: look up the instance, then hand the clip to PlaySound,
	/// which applies the quiet flag.
	/// </summary>
	public static void ClickSound() {
		if (MonoSingleton<SoundManager>.Instance != null) {
			MonoSingleton<SoundManager>.Instance.PlaySound(MonoSingleton<SoundManager>.Instance.clickClip);
		}
	}

	public static void HintSound() {
		if (MonoSingleton<SoundManager>.Instance != null) {
			MonoSingleton<SoundManager>.Instance.PlaySound(MonoSingleton<SoundManager>.Instance.hintClip);
		}
	}

	public static void KeySound() {
		if (MonoSingleton<SoundManager>.Instance != null) {
			MonoSingleton<SoundManager>.Instance.PlaySound(MonoSingleton<SoundManager>.Instance.keyClip);
		}
	}

	public static void RightSound() {
		if (MonoSingleton<SoundManager>.Instance != null) {
			MonoSingleton<SoundManager>.Instance.PlaySound(MonoSingleton<SoundManager>.Instance.rightClip);
		}
	}

	public static void WrongSound() {
		if (MonoSingleton<SoundManager>.Instance != null) {
			MonoSingleton<SoundManager>.Instance.PlaySound(MonoSingleton<SoundManager>.Instance.wrongClip);
		}
	}

	public static void FailSound() {
		if (MonoSingleton<SoundManager>.Instance != null) {
			MonoSingleton<SoundManager>.Instance.PlaySound(MonoSingleton<SoundManager>.Instance.failClip);
		}
	}

	public static void WinSound() {
		if (MonoSingleton<SoundManager>.Instance != null) {
			MonoSingleton<SoundManager>.Instance.PlaySound(MonoSingleton<SoundManager>.Instance.winClip);
		}
	}

	public static void CountDownSound() {
		if (MonoSingleton<SoundManager>.Instance != null) {
			MonoSingleton<SoundManager>.Instance.PlaySound(MonoSingleton<SoundManager>.Instance.countDownClip);
		}
	}

	public static void SpinSound() {
		if (MonoSingleton<SoundManager>.Instance != null) {
			MonoSingleton<SoundManager>.Instance.PlaySound(MonoSingleton<SoundManager>.Instance.spinClip);
		}
	}

	public static void SpinFinishSound() {
		if (MonoSingleton<SoundManager>.Instance != null) {
			MonoSingleton<SoundManager>.Instance.PlaySound(MonoSingleton<SoundManager>.Instance.spinFinishClip);
		}
	}

	public static void ClickNormal() {
		if (MonoSingleton<SoundManager>.Instance != null) {
			MonoSingleton<SoundManager>.Instance.PlaySound(MonoSingleton<SoundManager>.Instance.clickNormal);
		}
	}

	public static void ClickTree() {
		if (MonoSingleton<SoundManager>.Instance != null) {
			MonoSingleton<SoundManager>.Instance.PlaySound(MonoSingleton<SoundManager>.Instance.clickTree);
		}
	}

	public static void ClickWater() {
		if (MonoSingleton<SoundManager>.Instance != null) {
			MonoSingleton<SoundManager>.Instance.PlaySound(MonoSingleton<SoundManager>.Instance.clickWater);
		}
	}

	public static void ClickPerson() {
		if (MonoSingleton<SoundManager>.Instance != null) {
			MonoSingleton<SoundManager>.Instance.PlaySound(MonoSingleton<SoundManager>.Instance.clickPerson);
		}
	}

	/// <summary>
	/// The quiet check lives here, so every effect wrapper obeys it and none of the music methods
	/// do.
	/// </summary>
	private void PlaySound(AudioClip clip) {
		if (isQuiet) {
			return;
		}
		soundEffect.PlayOneShot(clip);
	}
}
