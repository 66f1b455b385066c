/*
 * Shows a reminder that a new-mode level is open and lets the player either play that hidden level
 * or continue the current level. Show plays the lock animation and logs the display, while the two
 * click handlers each navigate first and then close the dialog. The context carries the chapter,
 * which is the value recorded before the hidden level is opened.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NewModeReminderDialogContext : DialogContext
{
    /// <summary>
    /// Passes null to the base context and keeps the chapter and level info read-only after
    /// construction.
    /// </summary>
    public NewModeReminderDialogContext(int chapter, NewModeLevelInfo levelInfo) : base(null)
    {
        Chapter = chapter;
        this.LevelInfo = levelInfo;
    }

    public int Chapter
    {
        get;
        private set;
    }

    public NewModeLevelInfo LevelInfo
    {
        get;
        private set;
    }

}
public class NewModeReminderDialog : Dialog<NewModeReminderDialogContext>
{
    public Text titleText;
    public RawImage rawImage;
    public Image hiddenLevelMask;
    public Image lockPart2;
    public ParticleSystem particleUnlock;
    private Sequence tweener;

    public override void Show()
    {
        base.Show();
        PlayUnlockAnimation();
        FirebaseAnalyticsUtil.recordUserBehavior("Fd4_level_reminder_show");
    }

    /// <summary>
    /// The mask starts transparent at scale 3, and from 0.3 s it fades in and shrinks to scale 1
    /// over one second. SetUpdate(true) runs it on unscaled time.
    /// </summary>
    private void ShowMaskAnim()
    {
        UnityUtil.SetAlpha(hiddenLevelMask, 0);
        this.hiddenLevelMask.rectTransform.DOScale(3, 0);
        hiddenLevelMask.gameObject.SetActive(true);
        tweener = DOTween.Sequence();
        tweener.AppendInterval(1);
        tweener.Insert(0.3f, hiddenLevelMask.DOFade(1, 1));
        tweener.Insert(0.3f, this.hiddenLevelMask.rectTransform.DOScale(1, 1)).SetEase(Ease.InCirc);
        tweener.SetUpdate(true);
    }

    public void PlayUnlockAnimation()
    {
        // The upper lock piece rises 28 units in 0.5 s, then turns 180 degrees about Y in 0.5 s,
        // and only after both steps are the unlock particles enabled.
        DOTween.Sequence().Append(lockPart2.rectTransform.DOAnchorPosY(lockPart2.rectTransform.anchoredPosition.y + 28, 0.5f).SetEase(Ease.OutExpo)).Append(lockPart2.rectTransform.DORotate(new Vector3(0, 180, 0), 0.5f)).AppendCallback(() => {
            particleUnlock.gameObject.SetActive(true);
        });
    }

    public void OnCancleClicked() 
    {
        // Cancel returns to the level manager's current chapter and level rather than to anything
        // stored in the context.
        SceneNavigator.GotoLevel(LevelManager.Instance.CurrentChapter, LevelManager.Instance.CurrentLevel);
        Close();
        FirebaseAnalyticsUtil.recordUserBehavior("Fd4_level_reminder_close");
    }

    public void OnPlayClicked() 
    {
        // The context chapter is recorded before the hidden level scene is requested.
        LevelManager.Instance.RecordNewModeLevel(dialogContext.Chapter);
        SceneNavigator.GotoHiddenLevel();
        Close();
        FirebaseAnalyticsUtil.recordUserBehavior("Fd4_level_reminder_play");
    }

}
