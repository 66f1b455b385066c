/*
 * Runs the in-level pause overlay. Start wires the buttons, shows the current chapter, level and
 * author, and fades in the top info and the feedback button. The sound and music toggles are
 * stored under the CPlayerPrefs keys "is_quiet_sound" and "is_quiet_music". They are mirrored into
 * SoundManager.isQuiet and the isQuietBGM field. Close fades the overlay out and raises
 * GameResumeEvent through the base callback, unless home or level-list navigation cleared
 * resumeTimer first. Leaving goes straight to the target scene, or hands off to QuitGameDialog
 * when quitting would cost a heart.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PauseDialog : Dialog<PauseDialogContext>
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

    [SerializeField]
    private CanvasGroup topInfoGroup;
    [SerializeField]
    private GameObject authorGroup;
    [SerializeField]
    private Text chapterText;
    [SerializeField]
    private Text levelText;
    [SerializeField]
    private Text authorText;

    /// <summary>
    /// In-memory copy of the music flag, so ChangeMusic branches on this field instead of rereading
    /// the preference.
    /// </summary>
    private bool isQuietBGM;
    /// <summary>
    /// Close's callback raises GameResumeEvent only while this is true, so leaving the level does
    /// not resume the game timer.
    /// </summary>
    private bool resumeTimer = true;

    void Start()
    {
        btnSound.onClick.AddListener(ChangeSound);
        btnMusic.onClick.AddListener(ChangeMusic);
        btnContinue.onClick.AddListener(ClickContinue);
        btnHome.onClick.AddListener(GoHomeScene);
        btnLevelList.onClick.AddListener(GoLevelListScene);
        btnFeedback.onClick.AddListener(GoFeedback);

        // Sets both toggle sprites from stored preferences before the player can tap them.
        SetSoundAndMusicFirstTime();

        ChapterInfo currentChapter = LevelManager.Instance.GetCurrentChapter();
        LevelInfo levelInfo = LevelManager.Instance.GetCurrentLevelInfo();
        int currentLevel = LevelManager.Instance.CurrentLevel;
        chapterText.text = currentChapter.Title.ToUpper();
        // For example, CurrentLevel 7 shows "LEVEL 7".
        levelText.text = string.Format("LEVEL {0}", currentLevel);
        // A level with no Author hides the whole author group; OnCcClicked and OnUrlClicked make
        // the same null check before opening a URL.
        if (levelInfo.Author != null)
        {
            authorText.text = levelInfo.Author.Author;
        }
        else
        {
            authorGroup.SetActive(false);
        }

        // Alpha is reset to 0 first so the 0.5 second DOFade animates up from invisible.
        topInfoGroup.alpha = 0;
        topInfoGroup.DOFade(1, 0.5f);

        // The feedback button needs a CanvasGroup component; Close fades the same component back
        // to 0.
        var feedbackCanvas = btnFeedback.GetComponent<CanvasGroup>();
        feedbackCanvas.alpha = 0;
        feedbackCanvas.DOFade(1, 0.5f);
    }

    private void SetSoundAndMusicFirstTime()
    {
        // An unset or false flag is written back as false, so the key exists from then on; a
        // stored true mutes SoundManager and shows the closed sprite.
        if (!CPlayerPrefs.GetBool("is_quiet_sound", false))
        {
            SoundManager.isQuiet = false;
            CPlayerPrefs.SetBool("is_quiet_sound", false);
            CustomUtil.SetButtonImg(btnSound, btnSoundSprite);
        }
        else
        {
            SoundManager.isQuiet = CPlayerPrefs.GetBool("is_quiet_sound", false);
            CustomUtil.SetButtonImg(btnSound, btnSoundCloseSprite);
        }
        
        // Same pattern as sound, but the music state lands in the isQuietBGM field rather than in
        // SoundManager.
        if (!CPlayerPrefs.GetBool("is_quiet_music", false))
        {
            isQuietBGM = false;
            CPlayerPrefs.SetBool("is_quiet_music", false);
            CustomUtil.SetButtonImg(btnMusic, btnMusicSprite);
        }
        else
        {
            isQuietBGM = CPlayerPrefs.GetBool("is_quiet_music", false);
            CustomUtil.SetButtonImg(btnMusic, btnMusicCloseSprite);
        }
    }

    void ChangeSound()
    {
        // Unlike ChangeMusic, this reads the stored preference on every tap instead of a field.
        if (CPlayerPrefs.GetBool("is_quiet_sound", false))
        {
            SoundManager.isQuiet = false;
            CPlayerPrefs.SetBool("is_quiet_sound", false);
            CustomUtil.SetButtonImg(btnSound, btnSoundSprite);
            FirebaseAnalyticsUtil.recordUserBehavior("Pause_sound_on");
        }
        else
        {
            // The click sound plays before isQuiet becomes true, so the tap that mutes is still
            // heard.
            SoundManager.ClickSound();

            SoundManager.isQuiet = true;
            CPlayerPrefs.SetBool("is_quiet_sound", true);
            CustomUtil.SetButtonImg(btnSound, btnSoundCloseSprite);
            FirebaseAnalyticsUtil.recordUserBehavior("Pause_sound_off");
        }
    }

    void ChangeMusic()
    {
        // Played in both branches, before the music state changes.
        SoundManager.ClickSound();
        if (isQuietBGM)
        {
            // Turning music on restarts only the level track.
            SoundManager.PlayLevelMusic();

            isQuietBGM = false;
            CPlayerPrefs.SetBool("is_quiet_music", false);
            CustomUtil.SetButtonImg(btnMusic, btnMusicSprite);
            FirebaseAnalyticsUtil.recordUserBehavior("Pause_music_on");
        }
        else
        {
            // Turning music off stops the home, level and Christmas tracks, whichever one is
            // playing.
            SoundManager.StopHomeMusic();
            SoundManager.StopLevelMusic();
            SoundManager.StopChristmasMusic();
            isQuietBGM = true;
            CPlayerPrefs.SetBool("is_quiet_music", true);
            CustomUtil.SetButtonImg(btnMusic, btnMusicCloseSprite);
            FirebaseAnalyticsUtil.recordUserBehavior("Pause_music_off");
        }
    }

    void ClickContinue()
    {
        // resumeTimer is still true here, so closing resumes the game.
        Close();
        SoundManager.ClickSound();
        FirebaseAnalyticsUtil.recordUserBehavior("Pause_play");
    }

    public void OnCcClicked()
    {
        LevelInfo levelInfo = LevelManager.Instance.GetCurrentLevelInfo();
        if (levelInfo.Author != null)
        {
            Application.OpenURL(levelInfo.Author.CCUrl);
        }
    }

    public void OnUrlClicked()
    {
        LevelInfo levelInfo = LevelManager.Instance.GetCurrentLevelInfo();
        if (levelInfo.Author != null)
        {
            Application.OpenURL(levelInfo.Author.Url);
        }
    }

    public void OnClosedClicked()
    {
        Close();
        FirebaseAnalyticsUtil.recordUserBehavior("Pause_close");
    }

    public override void Close()
    {
        // Both fades run alongside the base close animation rather than before it.
        topInfoGroup.DOFade(0, 0.5f);

        var feedbackCanvas = btnFeedback.GetComponent<CanvasGroup>();
        feedbackCanvas.DOFade(0, 0.5f);

        // The callback handed to base.Close raises GameResumeEvent.
        base.Close(delegate
        {
            if (resumeTimer)
            {
                GameEvents.GameResumeEvent.Invoke();
            }
        });
    }

    private void GoHomeScene()
    {
        SoundManager.ClickSound();
        // Must be cleared before Close so the close callback skips the resume event.
        resumeTimer = false;
        Close();
        // Navigates at once when hearts are infinite or the context says quitting is free;
        // otherwise QuitGameDialog asks first and carries GoHome as its target.
        if (WalletManager.Instance.IsHeartsInfinite() || !dialogContext.ConsumesHeartIfQuit)
        {
            SceneNavigator.GoHome();
        }
        else
        {
            DialogUtil.ShowDialogWithContext<QuitGameDialogContext>("QuitGameDialog", new QuitGameDialogContext()
            {
                TargetAction = QuitGameTargetType.GoHome
            });
        }
        FirebaseAnalyticsUtil.recordUserBehavior("Pause_home");
    }

    private void GoLevelListScene()
    {
        SoundManager.ClickSound();
        resumeTimer = false;
        Close();
        // Same rule as GoHomeScene, with GoToList as the QuitGameDialog target.
        if (WalletManager.Instance.IsHeartsInfinite() || !dialogContext.ConsumesHeartIfQuit)
        {
            SceneNavigator.GotoLevelList();
        }
        else
        {
            DialogUtil.ShowDialogWithContext<QuitGameDialogContext>("QuitGameDialog", new QuitGameDialogContext()
            {
                TargetAction = QuitGameTargetType.GoToList
            });
        }
        FirebaseAnalyticsUtil.recordUserBehavior("Pause_list");
    }

    void GoFeedback()
    {
        // Goes through the callback overload of Close, not the parameterless override above;
        // PreferDialog raises the resume event once it closes.
        Close(delegate
        {
            // Chapter and level are read when the callback runs, and LevelInfo is looked up from
            // the chapter info and level number.
            int currentChapter = LevelManager.Instance.CurrentChapter;
            int currentLevel = LevelManager.Instance.CurrentLevel;
            ChapterInfo currentChapterInfo = LevelManager.Instance.GetCurrentChapter();
            LevelInfo levelInfo = LevelManager.Instance.GetLevelInfo(currentChapterInfo, currentLevel);


            DialogUtil.ShowDialogWithContext<PreferDialogContext>("PreferDialog", new PreferDialogContext(
                    currentChapter,
                    currentLevel,
                    levelInfo
                    ));
            PlatformUtils.ReportEvent("game","feedBack","click");
        });
    }

    void OnDestroy()
    {
        // Removes exactly the listeners Start added.
        btnSound.onClick.RemoveListener(ChangeSound);
        btnMusic.onClick.RemoveListener(ChangeMusic);
        btnContinue.onClick.RemoveListener(ClickContinue);
        btnHome.onClick.RemoveListener(GoHomeScene);
        btnLevelList.onClick.RemoveListener(GoLevelListScene);
        btnFeedback.onClick.RemoveListener(GoFeedback);
    }
}
