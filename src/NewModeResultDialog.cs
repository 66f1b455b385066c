/*
 * Shows a level's result. Show zeroes the alpha of every button, takes the level info from the
 * context, and loads that level's answer prefab; then it branches into the win UI or the fail UI.
 * A win shows continue and top retry, types a message, then fades in answer (if a prefab exists)
 * and continue. On a first failure, large retry and cancel fade in after btnDelay with no message.
 * A later failure types the message, then fades in retry, answer and cancel.
 * Reg.isNewModePlayFirstFail carries state across tries: retry after a failure clears it, so the
 * next failure shows the full options, and OnNextLevel sets it again.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class NewModeResultDialog : Dialog<NewModeResultDialogContext>
{

    public Button topRetryBtn;
    public Button retryBtn;
    public Button largeRetryBtn;
    public Button continueBtn;
    public Button answerBtn;
    public Button cancleBtn;

    NewModeLevelInfo levelInfo;

    GameObject answerPrefab;
    public Text titleText;
    public Text messageText;
    public Image messageContainer;
    public Image panelImage;
    public Sprite correctPanelSprite;
    public Sprite wrongPanelSprite;

    /// <summary>
    /// Delay in seconds before the first-failure buttons appear.
    /// </summary>
    float btnDelay = 0.6f;

    public override void Show()
    {
        base.Show();
        CustomUtil.SetGroupAlpha(retryBtn.gameObject, 0);
        CustomUtil.SetGroupAlpha(continueBtn.gameObject, 0);
        CustomUtil.SetGroupAlpha(answerBtn.gameObject, 0);
        CustomUtil.SetGroupAlpha(cancleBtn.gameObject, 0);
        CustomUtil.SetGroupAlpha(largeRetryBtn.gameObject, 0);
        // Only for an exact 3:4 screen, such as 1536x2048, the panel moves to y 180 and shrinks to
        // 0.9.
        if ((float)Screen.width / Screen.height == 0.75f)
        {
            panel.GetComponent<RectTransform>().anchoredPosition = new Vector2(panel.GetComponent<RectTransform>().anchoredPosition.x, 180);
            panel.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
        }
        if (dialogContext != null)
        {
            levelInfo = dialogContext.LevelInfo;
        }
        // Resources.Load returns null when no Answer_### resource exists, which keeps the answer
        // button hidden on a win.
        answerPrefab = MonoSingleton<StoryAssetsManager>.Instance.GetAnswerPrefab(levelInfo.Id);
        if (dialogContext.IsWin)
        {
            ShowWinUI();
            FirebaseAnalyticsUtil.recordUserBehavior("Fd4_level_win_show");
        }
        else 
        {
            ShowFailUI();
            FirebaseAnalyticsUtil.recordUserBehavior("Fd4_level_fail_show");
        }
    }

    void ShowWinUI() {
        if (answerPrefab != null)
        {
            answerBtn.gameObject.SetActive(true);
        }
        continueBtn.gameObject.SetActive(true);
        topRetryBtn.gameObject.SetActive(true);
        retryBtn.gameObject.SetActive(false);
         largeRetryBtn.gameObject.SetActive(false);
        cancleBtn.gameObject.SetActive(false);
        titleText.text = "CORRECT ANSWER";
        panelImage.sprite = correctPanelSprite;

        ShowMessageAnim();
    }
    void ShowFailUI() {
        Debug.LogError("ShowFailUI IsFirstFailure:"+ dialogContext.IsFirstFailure);
        titleText.text = "WRONG ANSWER";
        continueBtn.gameObject.SetActive(false);
        topRetryBtn.gameObject.SetActive(false);
        cancleBtn.gameObject.SetActive(true);
        panelImage.sprite = wrongPanelSprite;
        if (answerPrefab != null)
        {
            answerBtn.gameObject.SetActive(!dialogContext.IsFirstFailure);
        }
        // On a first failure only the large retry and cancel show, and the message container is
        // hidden.
        largeRetryBtn.gameObject.SetActive(dialogContext.IsFirstFailure);
        retryBtn.gameObject.SetActive(!dialogContext.IsFirstFailure);
        messageContainer.gameObject.SetActive(!dialogContext.IsFirstFailure);

        if (dialogContext.IsFirstFailure)
        {
            PlayFadeAndScaleAnim(largeRetryBtn.gameObject, btnDelay);
            PlayFadeAndScaleAnim(cancleBtn.gameObject, btnDelay);
        }
        else
        {
            ShowMessageAnim();
        }
    }

    /// <summary>
    /// Types the message over 2.5s with rich text enabled, then starts the button fade-ins.
    /// </summary>
    void ShowMessageAnim()
    {

        var s = DOTween.Sequence();
        s.Append(
            messageText.DOText("Next Hiddent Level in next chapter", 2.5f, true, ScrambleMode.None)
        );
        s.OnComplete(() => {
            ShowButtomAnim();
        });

    }

    void ShowButtomAnim() {
        if (dialogContext.IsWin)
        {

            if (answerPrefab != null)
            {
                PlayFadeAndScaleAnim(answerBtn.gameObject, 0);
            }

            PlayFadeAndScaleAnim(continueBtn.gameObject, 0);
        }
        else
        {
            // First-failure buttons were already animated in ShowFailUI, so nothing runs here for
            // them.
            if (!dialogContext.IsFirstFailure)
            {
                PlayFadeAndScaleAnim(retryBtn.gameObject, 0);
                PlayFadeAndScaleAnim(answerBtn.gameObject, 0);
                PlayFadeAndScaleAnim(cancleBtn.gameObject, 0);
            }
        }
    }

    /// <summary>
    /// Starts the button at scale 0 and fades and scales it to 1 over 0.5s after the delay;
    /// SetUpdate(true) makes it ignore Time.timeScale.
    /// </summary>
    void PlayFadeAndScaleAnim(GameObject button, float delay) {
        button.transform.localScale = Vector3.zero;
        var s = DOTween.Sequence();
        s.Join(CustomUtil.DoGroupFade(button.gameObject, 1, 0.5f).SetDelay(delay));
        s.Join(
            button.transform.DOScale(1, 0.5f).SetDelay(delay)
        );
        s.SetUpdate(true);
    }

    /// <summary>
    /// Back on this dialog acts like moving on to the next level.
    /// </summary>
    protected override bool HandleBackEvent()
    {
        OnNextLevel();
        return true;
    }
    public void OnBackBtnClicked()
    {
        OnNextLevel();
        if (dialogContext.IsWin)
        {
            FirebaseAnalyticsUtil.recordUserBehavior("Fd4_level_win_back");
        }
        else {
            FirebaseAnalyticsUtil.recordUserBehavior("Fd4_level_fail_back");
        }
    }
    public void OnContinueClicked()
    {
        OnNextLevel();
        FirebaseAnalyticsUtil.recordUserBehavior("Fd4_level_win_continue");
    }
    public void OnTopRetryBtnClicked()
    {
        OnRetry();
        FirebaseAnalyticsUtil.recordUserBehavior("Fd4_level_win_retry");
    }

    /// <summary>
    /// Sets the first-fail flag back to true, then opens the current chapter's current level.
    /// </summary>
    public void OnNextLevel()
    {
        SoundManager.ClickSound();
        if (!Reg.isNewModePlayFirstFail)
        {
            Reg.isNewModePlayFirstFail = true; ;
        }
        SceneNavigator.GotoLevel(LevelManager.Instance.CurrentChapter, LevelManager.Instance.CurrentLevel);
        Close();
    }
    public void OnRertyBtnClicked() {
        OnRetry();
        FirebaseAnalyticsUtil.recordUserBehavior("Fd4_level_fail_retry");
    }
    public void OnGiveupBtnClicked() {
        OnNextLevel();
        FirebaseAnalyticsUtil.recordUserBehavior("Fd4_level_fail_giveup");
    }
    /// <summary>
    /// Records the level using the context's Chapter value, then opens the hidden level again.
    /// </summary>
    public void OnRetry()
    {
        SoundManager.ClickSound();
        LevelManager.Instance.RecordNewModeLevel(dialogContext.Chapter);
        SceneNavigator.GotoHiddenLevel();
        // Clearing the flag after a failure makes the next failure of this level count as a repeat
        // one.
        if (dialogContext!=null && !dialogContext.IsWin && Reg.isNewModePlayFirstFail){
            Reg.isNewModePlayFirstFail = false;
            }
        Close();
    }

    public void OnAnswerClick()
    {
        SoundManager.ClickSound();
        DialogUtil.ShowDialogWithContext("NewModeAnswerDialog", new NewModeAnswerDialogContext(levelInfo, answerPrefab));
        if (dialogContext.IsWin)
        {
            FirebaseAnalyticsUtil.recordUserBehavior("Fd4_level_win_answer");
        }
        else
        {
            FirebaseAnalyticsUtil.recordUserBehavior("Fd4_level_fail_answer");
        }
    }
}
