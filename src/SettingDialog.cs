/*
 * Drives the settings popup: Start hooks each of the six buttons to a handler, then syncs the
 * sound and music buttons with the flags saved in CPlayerPrefs. The sound toggle keeps its state
 * in the saved "is_quiet_sound" flag and in SoundManager.isQuiet. The music toggle mirrors
 * "is_quiet_music" in the isQuietBGM field, and later clicks read that field rather than the saved
 * value. Every handler also records a named analytics behavior.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingDialog : Dialog
{

    [SerializeField]
    private Button btnClose;

    [SerializeField]
    private Button btnSound;

    [SerializeField]
    private Button btnMusic;

    [SerializeField]
    private Button btnFeedBack;

    [SerializeField]
    private Button btnRateUs;

    [SerializeField]
    private Button btnShare;

    /// <summary>
    /// In-memory copy of the saved music flag. ChangeMusic branches on it, so
    /// SetSoundAndMusicFirstTime must load it before the first click.
    /// </summary>
    private bool isQuietBGM = false;
    /// <summary>
    /// sprite is shown on a toggle while its channel is on, and quietSprite while it is muted.
    /// </summary>
    public Sprite sprite,quietSprite;
    public Text soundOn;
    public Text soundOff;
    public Text musicOn;
    public Text musicOff;

    // Use this for initialization
    void Start()
    {
        btnClose.onClick.AddListener(Close);
        btnSound.onClick.AddListener(ChangeSound);
        btnMusic.onClick.AddListener(ChangeMusic);
        btnFeedBack.onClick.AddListener(ClickFeedBack);
        btnRateUs.onClick.AddListener(ClickRateUs);
        btnShare.onClick.AddListener(ClickShare);
        SetSoundAndMusicFirstTime();
    }

    /// <summary>
    /// Activates only the matching On or Off label for each channel and never hides the other one,
    /// so the inactive label keeps its scene default. When a flag reads false, false is written
    /// back explicitly; when it reads true, the stored value is copied into the mute state.
    /// </summary>
    void SetSoundAndMusicFirstTime()
    {
        if(!CPlayerPrefs.GetBool("is_quiet_sound",false)){
            SoundManager.isQuiet=false;
            CPlayerPrefs.SetBool("is_quiet_sound",false);
            btnSound.GetComponent<Image>().sprite=sprite;
            soundOn.gameObject.SetActive(true);
        }
        else{
            SoundManager.isQuiet=CPlayerPrefs.GetBool("is_quiet_sound",false);
            btnSound.GetComponent<Image>().sprite=quietSprite;
            soundOff.gameObject.SetActive(true);
        }

        if(!CPlayerPrefs.GetBool("is_quiet_music",false)){
            isQuietBGM=false;
            CPlayerPrefs.SetBool("is_quiet_music",false);
            btnMusic.GetComponent<Image>().sprite=sprite;
            musicOn.gameObject.SetActive(true);
        }
        else{
            isQuietBGM=CPlayerPrefs.GetBool("is_quiet_music",false);
            btnMusic.GetComponent<Image>().sprite=quietSprite;
            musicOff.gameObject.SetActive(true);
        }
    }

    void ChangeSound()
    {

        // The saved flag, not a field, decides the direction here. True means sound is currently
        // muted, so this branch unmutes it and switches to the normal sprite and the On label.
        if (CPlayerPrefs.GetBool("is_quiet_sound", false)){
            SoundManager.isQuiet = false;
            btnSound.GetComponent<Image>().sprite = sprite;
            CPlayerPrefs.SetBool("is_quiet_sound", false);
            soundOn.gameObject.SetActive(true);
            soundOff.gameObject.SetActive(false);
            FirebaseAnalyticsUtil.recordUserBehavior("Setting_sound_on");
        }
        else{
            // The click sound is requested before isQuiet becomes true, so the press that mutes is
            // still issued while sound is on. The unmute branch requests no click at all.
            SoundManager.ClickSound();
            SoundManager.isQuiet = true;
            btnSound.GetComponent<Image>().sprite = quietSprite;
            CPlayerPrefs.SetBool("is_quiet_sound", true);
            soundOn.gameObject.SetActive(false);
            soundOff.gameObject.SetActive(true);
            FirebaseAnalyticsUtil.recordUserBehavior("Setting_sound_off");
        }
    }

    void ChangeMusic()
    {
        SoundManager.ClickSound();
        if (isQuietBGM)
        {
            SoundManager.PlayHomeMusic();
            isQuietBGM = false;
            btnMusic.GetComponent<Image>().sprite = sprite;
            CPlayerPrefs.SetBool("is_quiet_music", false);
            musicOn.gameObject.SetActive(true);
            musicOff.gameObject.SetActive(false);
            FirebaseAnalyticsUtil.recordUserBehavior("Setting_music_on");
        }
        else
        {
            // Muting stops all three music tracks, but unmuting restarts only home music,
            // whichever track was playing before.
            SoundManager.StopHomeMusic();
            SoundManager.StopLevelMusic();
            SoundManager.StopChristmasMusic();
            isQuietBGM = true;
            btnMusic.GetComponent<Image>().sprite = quietSprite;
            CPlayerPrefs.SetBool("is_quiet_music", true);
            musicOn.gameObject.SetActive(false);
            musicOff.gameObject.SetActive(true);
            FirebaseAnalyticsUtil.recordUserBehavior("Setting_music_off");
        }
    }

    void ClickFeedBack()
    {
        SoundManager.ClickSound();
        PlatformUtils.ContactUs();
        FirebaseAnalyticsUtil.recordUserBehavior("Setting_feedback");
    }

    void ClickRateUs()
    {
        SoundManager.ClickSound();
        DialogUtil.ShowDialog("RateUsDialog");
        FirebaseAnalyticsUtil.recordUserBehavior("Setting_rateus");
    }

    void ClickShare()
    {
        SoundManager.ClickSound();
        PlatformUtils.ShareApp();
        FirebaseAnalyticsUtil.SendEvent("share_btn", null);
        FirebaseAnalyticsUtil.recordUserBehavior("Setting_share");
    }

    public override void Close()
    {
        base.Close();
        FirebaseAnalyticsUtil.recordUserBehavior("Setting_close");
    }
}
