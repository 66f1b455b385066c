/*
 * Runs the level countdown and the row of found-difference slots along the bottom of the screen.
 * While not paused, Update lowers timeLeft each frame, UpdateTimer redraws the fill, digits and
 * clock hand, and LastSecondClock plays a tick in the final seconds. The time limit and the
 * wrong-tap penalty come from config in initConfig, which runs in Awake and again from Reset. When
 * the time reaches zero, OnTimeout sets isOver and invokes OnTimeoutAction; OnAddTime clears
 * isOver and the pause so counting continues. SetDifferencesCount must run before Bingo, because
 * it builds the slots that Bingo fills.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Utils;

public class BottomBar : MonoBehaviour
{
    /// <summary>
    /// Level length in seconds from config; UpdateTimer divides timeLeft by it to get the 0..1
    /// fraction shown on the bar and the clock.
    /// </summary>
    private float TIME_TOTAL;
    private float TIME_DECREASE_ON_WRONG;
    public const float ADD_TIME_IN_GAME = 60f;
    public const float ADD_TIME_ON_FAIL = 60f;
    private int differencesCount;
    private int bingoCount;
    private DifferencesListItem[] differencesItems;
    [SerializeField]
    private Canvas canvas;
    [SerializeField]
    private HorizontalLayoutGroup list;
    [SerializeField]
    private GameObject listItemPrefab;
    [SerializeField]
    private Image clock;
    [SerializeField]
    private Image clockPointer;
    [SerializeField]
    private RotationPivot clockPointerPivot;
    [SerializeField]
    private Text foundCount;
    [SerializeField]
    private Text digitTime;
    [SerializeField]
    private Image progress;
    [SerializeField]
    private Image warningBg;
    [SerializeField]
    private Sprite[] clockImgs;
    [SerializeField]
    private Sprite[] clockPointerImgs;
    [SerializeField]
    private Sprite[] progressImgs;
    [SerializeField]
    private GameObject moreTime;

    private float timeLeft;

    /// <summary>
    /// 0 is the normal look; 1 means the 60-second mark has just been crossed and the warning look
    /// is pending; 2 means the warning look is applied. State 1 lasts only within one UpdateTimer
    /// call.
    /// </summary>
    private int timeState; //0, 1, 2
    private bool isOver;
    private bool isPause;
    private bool isShowMoreTime;
    private bool isRewarded;
    private bool isClickVideoBtn = false;
    /// <summary>
    /// One-second cycle that lets LastSecondClock tick once per second rather than on every frame.
    /// </summary>
    private float countDownTimer = 1f;
    private Color digitTimeColor;
    private Sequence warningBySequence;

    public Action OnTimeoutAction { get; set; }

    private void initConfig()
    {
        TIME_TOTAL = ConfigController.GetLevelTime();
        TIME_DECREASE_ON_WRONG = ConfigController.GetPunishTime();

        timeLeft = TIME_TOTAL;
        timeState = 0;
        isOver = false;
        countDownTimer = 1f;
        isPause = false;
    }

    void Awake()
    {
        initConfig();
    }

    // Use this for initialization
    void Start()
    {
        digitTimeColor = digitTime.color;
        RegEvents();
    }

    void OnDestroy()
    {
        UnRegEvents();
    }

    // Update is called once per frame
    void Update()
    {
        if (!isPause)
        {
            // Wrong can push timeLeft below zero, so clamping here keeps the fraction and the
            // digits from going negative.
            timeLeft -= Time.deltaTime;
            if (timeLeft < 0)
                timeLeft = 0;
            UpdateTimer();

            LastSecondClock();
        }
    }

    public void LastSecondClock()
    {
        // The tick fires only on the frame where the cycle was just reset to 1. For example, at
        // timeLeft 11.0 it ticks, the counter then drains over about a second, resets to 1, and
        // the next frame ticks again.
        if (timeLeft <= 11f && timeLeft >= 0f && countDownTimer >= 1f)
        {
            SoundManager.CountDownSound();
        }

        countDownTimer -= Time.deltaTime;
        if (countDownTimer <= 0)
        {
            countDownTimer = 1f;
        }
    }

    /// <summary>
    /// Truncates to whole seconds: with TIME_TOTAL 120 and timeLeft 45.7 this returns 74.
    /// </summary>
    public int GetElapsedTime()
    {
        return (int)(TIME_TOTAL - timeLeft);
    }

    public void UpdateTimeAfterVideoClose()
    {
        // Grants 10 seconds only when 5 or fewer remain, so 3.2 becomes 13.2 and 8.0 stays 8.0.
        if (timeLeft <= 5)
        {
            timeLeft += 10;
        }
    }
    public void SetDifferencesCount(int count)
    {
        differencesCount = count;
        UpdateFoundCount();
        GenDiffListItems();
    }

    void GenDiffListItems()
    {
        // Creates one prefab instance per difference under the layout group, stored in the order
        // they were created.
        differencesItems = new DifferencesListItem[differencesCount];
        for (var i = 0; i < differencesCount; i++)
        {
            var listItem = Instantiate(listItemPrefab, list.transform);
            var diffItem = listItem.GetComponent<DifferencesListItem>();
            differencesItems[i] = diffItem;
        }
    }

    public DifferencesListItem Bingo(Sprite clueSprite)
    {
        // Once every slot is filled this returns null and leaves the count unchanged.
        if (bingoCount >= differencesCount)
        {
            return null;
        }
        ++bingoCount;
        // Slots fill in the order differences are found, not by answer index, so the third find
        // fills slot index 2.
        var item = differencesItems[bingoCount - 1];
        item.Bingo(clueSprite);
        UpdateFoundCount();
        return item;
    }

    void UpdateFoundCount()
    {
        // Shown as, for example, "(2/5)".
        foundCount.text = string.Format("({0}/{1})", bingoCount, differencesCount);
    }

    public void Wrong()
    {
        // The penalty is ignored after timeout; a result below zero is clamped by the next
        // unpaused Update.
        if (!isOver)
            timeLeft -= TIME_DECREASE_ON_WRONG;
    }

    public void UpdateTimer()
    {
        if (isOver)
            return;

        // For example, 30 seconds left of 120 gives 0.25: the bar is filled to 25% and the pointer
        // is rotated 90 degrees about z.
        var timePercent = timeLeft / TIME_TOTAL;
        if (timePercent <= 0f)
        {
            digitTime.text = TimeUtil.TimeFormatInMinSec(0);
            OnTimeout();
        }
        else
        {
            progress.fillAmount = timePercent;
            digitTime.text = TimeUtil.TimeFormatInMinSec((int)timeLeft);
            clockPointerPivot.SetRotation(Quaternion.Euler(0, 0, 360 * timePercent));
            if (timeState == 0 && timeLeft <= 60)
                timeState = 1;
        }
        // A one-time switch to the index-1 sprites, red digits and the looping flash. Moving to
        // state 2 stops it from repeating; Reset returns to state 0 through initConfig.
        if (timeState == 1)
        {
            clock.sprite = clockImgs[1];
            clockPointer.sprite = clockPointerImgs[1];
            progress.sprite = progressImgs[1];
            Color col;
            ColorUtility.TryParseHtmlString("#C1281B", out col);
            digitTime.color = col;

            PlayTimerAnimation();

            timeState = 2;
        }
    }

    public void PlayTimerAnimation()
    {
        warningBg.gameObject.SetActive(true);
        warningBg.SetAlpha(0f);
        // Fades in for 0.5 s, holds 0.3 s, fades out for 0.5 s and holds 0.3 s, a 1.6 s cycle.
        // SetLoops(-1) repeats it until StopTimerAnimation kills it.
        warningBySequence = (DOTween.Sequence()
            .Append(warningBg.DOFade(1f, 0.5f).SetEase(Ease.OutCubic))
            .AppendInterval(0.3f)
            .Append(warningBg.DOFade(0f, 0.5f).SetEase(Ease.OutCubic))
            .AppendInterval(0.3f).SetLoops(-1));
    }

    public void StopTimerAnimation()
    {
        warningBg.gameObject.SetActive(false);
        // Kill(false) stops the tween where it is, without jumping to its end state.
        warningBySequence.Kill(false);
    }

    public void OnTimeout()
    {
        // While isOver is set, UpdateTimer and Wrong do nothing, so the timeout action is not
        // raised again until OnAddTime clears it.
        isOver = true;
        if (OnTimeoutAction != null)
            OnTimeoutAction();
    }

    public void OnWin()
    {
        isPause = true;
    }

    public void OnFail()
    {
        isPause = true;
    }

    public void Pause()
    {
        isPause = true;
    }

    public void Resume()
    {
        isPause = false;
    }

    public void Reset()
    {
        // Restores the time, state and flags from config and brings back the index-0 sprites and
        // the original digit colour saved in Start.
        initConfig();
        StopTimerAnimation();
        clock.sprite = clockImgs[0];
        clockPointer.sprite = clockPointerImgs[0];
        progress.sprite = progressImgs[0];
        digitTime.color = digitTimeColor;
    }

    public void OnAddTime(float extraTime)
    {
        // Adds to whatever remains, which is 0 after a timeout, so 60 extra seconds gives 60.
        // timeState stays 2, so the warning look remains.
        timeLeft += extraTime;
        isOver = false;
        countDownTimer = 1f;
        isPause = false;
    }

    public void OnMoreTimeButtonClick()
    {
        // Only the first click requests a video; later clicks are ignored while isClickVideoBtn is
        // set.
        if (isClickVideoBtn)
        {
            return;
        }
        isClickVideoBtn = true;
        VideoController.Instance.TryLookVideo(AppRewardAd.MoreTime);
        FirebaseAnalyticsUtil.recordUserBehavior("Play_adtime_btn_click");
    }

    public void ShowMoreTimeVideoButton()
    {
        // isShowMoreTime is set even when no ad is loaded, so the button is offered at most once.
        // It is never offered while hearts are infinite.
        if (isShowMoreTime ||
            WalletManager.Instance.IsHeartsInfinite())
            return;

        isShowMoreTime = true;
        if (AppRewardAd.MoreTime.IsLoadedWhenShow())
        {
            moreTime.SetActive(true);
            moreTime.SetGroupAlpha(0f);
            moreTime.DoGroupFade(1f, 0.2f);
            // Waits 1 s, then swings through seven 0.14 s rotations that end at 0 degrees, a 1.98
            // s wobble repeated forever.
            DOTween.Sequence()
                .AppendInterval(1f)
                .Append(moreTime.transform.DOLocalRotate(new Vector3(0, 0, -10), 0.14f))
                .Append(moreTime.transform.DOLocalRotate(new Vector3(0, 0, 15), 0.14f))
                .Append(moreTime.transform.DOLocalRotate(new Vector3(0, 0, -24), 0.14f))
                .Append(moreTime.transform.DOLocalRotate(new Vector3(0, 0, 30), 0.14f))
                .Append(moreTime.transform.DOLocalRotate(new Vector3(0, 0, -18), 0.14f))
                .Append(moreTime.transform.DOLocalRotate(new Vector3(0, 0, 12), 0.14f))
                .Append(moreTime.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.14f))
                .SetLoops(-1);
            FirebaseAnalyticsUtil.recordUserBehavior("Play_adtime_show");
        }
    }

    /// <summary>
    /// The button always fades out. Time is added only when addMoreTime is true, through the
    /// callback that AddTimeAnim.Show is given.
    /// </summary>
    public void PlayAddTimeAnim(bool addMoreTime, float extraTime)
    {
        moreTime.DoGroupFade(0f, 0.2f);
        if (addMoreTime)
        {
            AddTimeAnim.Show(canvas.transform, extraTime, () => OnAddTime(extraTime));
        }
    }

    void RegEvents()
    {
    }

    void UnRegEvents()
    {
    }

    /// <summary>
    /// Records the reward so OnVideoClosed knows whether to grant time.
    /// </summary>
    private void OnVideoReward(AppEvent<string> evt)
    {
        isRewarded = true;
    }

    private void OnVideoLoaded(AppEvent evt)
    {
        // Re-enables the button only while the player has not clicked it and no reward is pending.
        if (!isClickVideoBtn &&
            !isRewarded)
        {
            moreTime.GetComponent<Button>().interactable = true;
        }
    }

    private void OnVideoClosed(AppEvent evt)
    {
        // Grants ADD_TIME_ON_FAIL only when a reward was recorded, then clears the flag so a later
        // close grants nothing.
        PlayAddTimeAnim(isRewarded, BottomBar.ADD_TIME_ON_FAIL);
        isRewarded = false;
    }
}
