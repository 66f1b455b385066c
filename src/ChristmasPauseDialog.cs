/*
 * Pause dialog for Christmas levels. Start wires only Continue and Home, and OnDestroy unwires the
 * same two. Continue closes the dialog and lets play resume. Home requests the Christmas home
 * scene and closes without resuming. Whether play resumes is decided by resumeTimer inside the
 * close callback, so any exit path must clear it before calling Close. The sound and music helpers
 * keep the "is_quiet_sound" and "is_quiet_music" prefs, SoundManager and the button sprites in
 * step with each other.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChristmasPauseDialogContext : DialogContext
{
	public ChristmasPauseDialogContext() : base() { }

	public bool ConsumesHeartIfQuit { get; set; }
}

public class ChristmasPauseDialog: Dialog<ChristmasPauseDialogContext>
{
	[SerializeField]
	private Button btnSound;
	[SerializeField]
	private Button btnMusic;
	[SerializeField]
	private Button btnContinue;
	[SerializeField]
	private Button btnHome;
	[SerializeField]
	private Button btnLevelList;
	[SerializeField]
	private Button btnFeedback;

	[SerializeField]
	private Sprite btnMusicCloseSprite;
	[SerializeField]
	private Sprite btnMusicSprite;
	[SerializeField]
	private Sprite btnSoundCloseSprite;
	[SerializeField]
	private Sprite btnSoundSprite;

	/// <summary>
	/// Mirrors the "is_quiet_music" pref. ChangeMusic branches on this field rather than re-reading
	/// the pref, so SetSoundAndMusicFirstTime has to sync it first, or the first toggle acts as if
	/// music were on.
	/// </summary>
	private bool isQuietBGM;


	/// <summary>
	/// Starts true, so a plain Close resumes play. Paths that leave the level set it to false
	/// before closing.
	/// </summary>
	private bool resumeTimer = true;

    void Start()
    {
		btnContinue.onClick.AddListener(ClickContinue);
        btnHome.onClick.AddListener(GoHomeScene);
    }

    /// <summary>
    /// Syncs SoundManager, the music field and both button sprites from the stored prefs. When a
    /// pref reads false, false is written back so the key is stored explicitly.
    /// </summary>
    private void SetSoundAndMusicFirstTime()
    {
        if (!CPlayerPrefs.GetBool("is_quiet_sound"))
        {
			SoundManager.isQuiet = false;
			CPlayerPrefs.SetBool("is_quiet_sound", false);
			CustomUtil.SetButtonImg(btnSound, btnSoundSprite);
        }
        else
        {
			SoundManager.isQuiet = CPlayerPrefs.GetBool("is_quiet_sound");
			CustomUtil.SetButtonImg(btnSound, btnSoundCloseSprite);
        }

        if (!CPlayerPrefs.GetBool("is_quiet_music"))
        {
			isQuietBGM = false;
			CPlayerPrefs.SetBool("is_quiet_music", false);
			CustomUtil.SetButtonImg(btnMusic, btnMusicSprite);
        }
        else
        {
            isQuietBGM = CPlayerPrefs.GetBool("is_quiet_music");
			CustomUtil.SetButtonImg(btnMusic, btnMusicCloseSprite);
        }
    }

	/// <summary>
	/// Flips the sound state based on the stored pref. When muting, the click is played before
	/// isQuiet is set so the tap is still heard. The unmute path plays no click.
	/// </summary>
	private void ChangeSound()
	{
		if (CPlayerPrefs.GetBool("is_quiet_sound"))
		{
			SoundManager.isQuiet = false;
			CPlayerPrefs.SetBool("is_quiet_sound", false);
			CustomUtil.SetButtonImg(btnSound, btnSoundSprite);
		}
		else
		{
			SoundManager.ClickSound();
			SoundManager.isQuiet = true;
			CPlayerPrefs.SetBool("is_quiet_sound", true);
			CustomUtil.SetButtonImg(btnSound, btnSoundCloseSprite);
		}
	}

	/// <summary>
	/// Always plays the click first. Unmuting starts only the level music, while muting stops the
	/// home, level and Christmas tracks.
	/// </summary>
	private void ChangeMusic()
	{
		SoundManager.ClickSound();
		if (isQuietBGM)
		{
			SoundManager.PlayLevelMusic();
			isQuietBGM = false;
			CPlayerPrefs.SetBool("is_quiet_music", false);
			CustomUtil.SetButtonImg(btnMusic, btnMusicSprite);
		}
		else
		{
			SoundManager.StopHomeMusic();
			SoundManager.StopLevelMusic();
			SoundManager.StopChristmasMusic();

			isQuietBGM = true;
			CPlayerPrefs.SetBool("is_quiet_music", true);
			CustomUtil.SetButtonImg(btnMusic, btnMusicCloseSprite);
		}
	}

	private void ClickContinue()
	{
		Close();
		SoundManager.ClickSound();
	}

    public void OnCcClicked()
    {
        ChristmasLevelInfo info = ChristmasLevelManager.Instance.GetCurrentLevelInfo();
    }
    
    public void OnUrlClicked()
    {
        ChristmasLevelInfo info = ChristmasLevelManager.Instance.GetCurrentLevelInfo();
    }
    
    /// <summary>
    /// Play resumes only once the close animation has finished, and only while resumeTimer is
    /// still true.
    /// </summary>
    public override void Close()
    {
        Close(()=>
        {
            if (resumeTimer)
            {
                GameEvents.GameResumeEvent.Invoke();
            }
        });
    }

	/// <summary>
	/// resumeTimer is cleared before Close because the close callback reads it once the animation
	/// ends. Without this, play would resume while the scene is changing.
	/// </summary>
	private void GoHomeScene()
	{
		SoundManager.ClickSound();
		SceneNavigator.GoChristmasHome();
		resumeTimer = false;
		Close();
	}

	private void GoLevelListScene()
	{
		SoundManager.ClickSound();
		resumeTimer = false;
		Close();
	}

	private void GoFeedback()
	{

	}

    /// <summary>
    /// Removes exactly the listeners added in Start.
    /// </summary>
    void OnDestroy()
    {
        btnContinue.onClick.RemoveListener(ClickContinue);
        btnHome.onClick.RemoveListener(GoHomeScene);
    }
}
