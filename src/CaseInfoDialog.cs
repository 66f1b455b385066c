/*
 * Shows a chapter's case file either at the chapter's start (mission view) or at its end
 * (case-closed view with a "passed" stamp), filling a grid of clue slots from the chapter's
 * levels. The static Show packs its arguments into a context and opens the dialog by name. The
 * instance Show then runs Init and SetContent while the base open animation plays, and
 * OnShowAnimEnd stamps the seal and starts the continue-button blink. SetContent loads chapterInfo
 * before ShowClue, and OnContinueClick reuses it to open the win dialog after an end view, or
 * resumes the game after a start view.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CaseInfoDialog : Dialog<CaseInfoDialogContext>
{
    [SerializeField]
    public Image topBanner;
    [SerializeField]
    public Image fileCover;
    [SerializeField]
    public Text tile;
    [SerializeField]
    public GameObject mission;
    [SerializeField]
    public Text caseClosed;
    [SerializeField]
    public Image passed;
    [SerializeField]
    public Button continueButton;
    /// <summary>
    /// Cover sprite put on the file once the case is closed.
    /// </summary>
    [SerializeField]

    public Sprite doneBackgroundSprite;
    /// <summary>
    /// Frame sprite given to the collected-clue wrapper behind each collected clue.
    /// </summary>
    [SerializeField]
    public Sprite doneClueBgSprite;
    [SerializeField]
    public Image[] cluesImages;

    public GameObject imagePrefab;
    public GameObject imageCollectedPrefab;
    /// <summary>
    /// Set in SetContent and read by ShowClue and OnContinueClick, so neither may run before
    /// SetContent.
    /// </summary>
    private ChapterInfo chapterInfo;

    public static void Show(int chapter, bool isStart, float delay, InHouseAdLargeImg inHouseAdLargeImg, bool isVideoAdCheat, bool isChapterEnd)
    {
        CaseInfoDialogContext context = new CaseInfoDialogContext(chapter, isStart, delay, inHouseAdLargeImg, isVideoAdCheat, isChapterEnd);
        DialogUtil.ShowDialogWithContext<CaseInfoDialogContext>("CaseInfoDialog", context);
    }

    public override void Show()
    {
        // base.Show receives OnShowAnimEnd as its callback and PlayDelay as its delay; Init and
        // SetContent run right after the call returns.
        base.Show(() =>
        {
            OnShowAnimEnd();
        }, dialogContext.PlayDelay);
        Init();
        SetContent();
    }

    private void SetContent()
    {
        if (dialogContext.IsStart)
        {
            mission.SetActive(true);
            caseClosed.gameObject.SetActive(false);
            topBanner.gameObject.SetActive(false);
        }
        else
        {
            mission.SetActive(false);
            caseClosed.gameObject.SetActive(true);
            topBanner.gameObject.SetActive(true);
            fileCover.sprite = doneBackgroundSprite;
            // Init also activates the stamp and OnShowAnimEnd animates it; this timer activates it
            // again after two seconds.
            Timer.Schedule(2f, () => passed.gameObject.SetActive(true), this);
        }
        chapterInfo = LevelManager.Instance.GetChapter(dialogContext.Chapter);
        ShowClue();
    }

    public void Init()
    {
        // An end view prepares the stamp invisible and at three times its size, so OnShowAnimEnd
        // can scale it down to 1 and fade it in for a stamping effect.
        if (dialogContext.IsStart)
        {
            UnityUtil.SetAlpha(background, 1);
        }
        else
        {
            passed.gameObject.SetActive(true);
            UnityUtil.SetAlpha(passed, 0);
            passed.transform.localScale = new Vector2(3, 3);
        }
    }

    private void OnShowAnimEnd()
    {
        if (!dialogContext.IsStart)
        {
            Sequence mySequence = DOTween.Sequence();
            // Scales from 3 to 1 in 0.1 s, joined with a near-instant fade to full alpha, so both
            // start together.
            mySequence.Append(passed.transform.DOScale(1f, 0.1f).SetEase(Ease.Flash));
            mySequence.Join(passed.DOFade(1, 0.01f).SetEase(Ease.Flash));
        }
        BlinkContinueButton();
    }

    private void BlinkContinueButton()
    {
        CanvasGroup cg = continueButton.GetComponent<CanvasGroup>();
        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(cg.DOFade(1, 1f));
        mySequence.AppendInterval(0.2f);
        mySequence.Append(cg.DOFade(0.1f, 1f));
        mySequence.AppendInterval(0.2f);
        // One cycle is a 1 s fade in, a 0.2 s hold, a 1 s fade to 0.1 and a 0.2 s hold, 2.4 s in
        // all; SetLoops(-1) repeats it forever and SetUpdate(true) runs it independent of
        // Time.timeScale, so it keeps blinking while time is scaled to zero.
        mySequence.SetLoops(-1);
        mySequence.SetUpdate(true);
    }

    public void OnContinueClick()
    {
        Close(() =>
        {
            // The win dialog gets the chapter's Id and the chapter's level count as its level.
            if (!dialogContext.IsStart)
            {
                DialogUtil.ShowDialogWithContext<WinDialogContext>("WinDialog", new WinDialogContext(chapterInfo.Id, chapterInfo.LevelList.Length, null, dialogContext.InHouseAdLargeImg, dialogContext.IsVideoAdCheat, dialogContext.IsChapterEnd));
                FirebaseAnalyticsUtil.recordUserBehavior("Chapter_finish");
            }
            else
            {
                GameEvents.GameResumeEvent.Invoke();
                FirebaseAnalyticsUtil.recordUserBehavior("Chapter_contine");
            }
        });
    }

    /// <summary>
    /// Back is routed to the level list, and true is returned to the base dialog.
    /// </summary>
    protected override bool HandleBackEvent()
    {
        OnLevelListClicked();
        return true;
    }

    public void OnLevelListClicked()
    {
        SceneNavigator.GotoLevelList();
        SoundManager.ClickSound();
    }

    /// <summary>
    /// index counts slots across all levels in order: levels with 2, 1 and 3 clues fill slots 0-1,
    /// 2 and 3-5, and the remaining slots are hidden.
    /// </summary>
    private void ShowClue()
    {
        tile.text = chapterInfo.Title.ToUpper();
        int index = 0;
        for (int i = 0; i < chapterInfo.LevelList.Length; i++)
        {
            var level = chapterInfo.LevelList[i];
            // In a chapter at or below PassedChapter every clue gets !IsStart, so it is collected
            // on the end view and dimmed on the start view; in a later chapter, levels with Order
            // up to PassedLevel get !IsStart and later levels get IsStart.
            if (dialogContext.Chapter <= LevelManager.Instance.PassedChapter)
            {
                for (int j = 0; j < level.Clues.Length; j++)
                {
                    MarkClueCollected(level.Clues[j], index, !dialogContext.IsStart);
                    index++;
                }
            }
            else
            {
                for (int j = 0; j < level.Clues.Length; j++)
                {
                    if (level.Order <= LevelManager.Instance.PassedLevel)
                    {
                        MarkClueCollected(level.Clues[j], index, !dialogContext.IsStart);
                    }
                    else
                    {
                        MarkClueCollected(level.Clues[j], index, dialogContext.IsStart);
                    }
                    index++;
                }
            }
        }
        for (int i = index; i < cluesImages.Length; i++)
        {
            cluesImages[i].gameObject.SetActive(false);
        }
        // With three or fewer clues, the clue row moves down 50 units and the mission and
        // case-closed labels down 30.
        if (index <= 3)
        {
            cluesImages[0].transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(cluesImages[0].transform.parent.GetComponent<RectTransform>().anchoredPosition.x,
            cluesImages[0].transform.parent.GetComponent<RectTransform>().anchoredPosition.y - 50);
            mission.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(mission.transform.GetComponent<RectTransform>().anchoredPosition.x,
            mission.transform.GetComponent<RectTransform>().anchoredPosition.y - 30);
            caseClosed.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(caseClosed.transform.GetComponent<RectTransform>().anchoredPosition.x,
            caseClosed.transform.GetComponent<RectTransform>().anchoredPosition.y - 30);
        }
    }

    /// <summary>
    /// A collected clue sits in a wrapper with the done frame sprite; an uncollected one goes
    /// straight into the slot, tinted black at 0.6 alpha so its sprite shows as a dark silhouette.
    /// Both images are 267 by 286.
    /// </summary>
    private void MarkClueCollected(Clue clue, int index, bool isCollected)
    {
        if (isCollected)
        {
            GameObject collectedImg = GameObject.Instantiate(imageCollectedPrefab, cluesImages[index].transform);
            collectedImg.GetComponent<Image>().sprite = doneClueBgSprite;
            GameObject img = GameObject.Instantiate(imagePrefab, collectedImg.transform);
            img.GetComponent<RectTransform>().sizeDelta = new Vector2(267f, 286f);
            img.GetComponent<Image>().sprite = clue.GetSprite();
        }
        else
        {
            GameObject img = GameObject.Instantiate(imagePrefab, cluesImages[index].transform);
            img.GetComponent<RectTransform>().sizeDelta = new Vector2(267f, 286f);
            img.GetComponent<Image>().sprite = clue.GetSprite();
            img.GetComponent<Image>().color = new Color(0, 0, 0, 0.6f);
        }
    }

}
