/*
 * Offers the player more time when a level's timer runs out. Paying coins or watching a MoreTime
 * rewarded video closes the popup and fires GameAddTimeEvent, while closing or pressing back leads
 * to the failure flow. Show loads the chapter info, starts loading the ad if it is not ready, and
 * subscribes to the ad events that OnDestroy removes.
 */
using UnityEngine;
using static Reg;

public class TimeOutDialogContext : DialogContext
{
    public TimeOutDialogContext(int chapter, bool isStart) : base(null)
    {
        this.Chapter = chapter;
        this.IsStart = isStart;
    }

    /// <summary>
    /// Only this overload sets PlayDelay; the other one leaves it at 0.
    /// </summary>
    public TimeOutDialogContext(int chapter, bool isStart, float playDelay) : base(null)
    {
        this.Chapter = chapter;
        this.IsStart = isStart;
        this.PlayDelay = playDelay;
    }

    public int Chapter
    {
        get;
        private set;
    }

    public bool IsStart
    {
        get;
        private set;
    }

    public float PlayDelay
    {
        get;
        private set;
    }

    /// <summary>
    /// GoToFailDialog reads this to decide whether a loaded hint ad plays before the failure
    /// dialog; it is false unless set.
    /// </summary>
    public bool PlayHintOnFail { get; set; }
}

public class TimeOutDialog : Dialog<TimeOutDialogContext>
{
    public GameObject consumeCoinButton;
    public RewardedVideoButton videoButton;
    ChapterInfo chapterInfo;
    bool isRewarded = false;
    bool isClickVideoBtn = false;

    public override void Show()
    {
        base.Show();
        chapterInfo = LevelManager.Instance.GetChapter(dialogContext.Chapter);
        if (AppRewardAd.MoreTime.IsLoadedWhenShow())
        {
            videoButton.ShowLoading(false);
        }
        else
        {
            videoButton.ShowLoading(true);
            AppRewardAd.MoreTime.LoadAd();
        }
        EventDispatcher.AddEventListener<AppEvent<string>>("moreTimeVideoRewarded", OnVideoRewarded);
        EventDispatcher.AddEventListener<AppEvent>("moreTimeVideoLoaded", OnVideoLoaded);
        EventDispatcher.AddEventListener<AppEvent>("moreTimeVideoClosed", OnVideoClosed);
        FirebaseAnalyticsUtil.recordUserBehavior("Timeout_show");
    }

    void OnDestroy()
    {
        EventDispatcher.RemoveEventListener<AppEvent<string>>("moreTimeVideoRewarded", OnVideoRewarded);
        EventDispatcher.RemoveEventListener<AppEvent>("moreTimeVideoLoaded", OnVideoLoaded);
        EventDispatcher.RemoveEventListener<AppEvent>("moreTimeVideoClosed", OnVideoClosed);
    }

    public void OnCloseClick()
    {
        FirebaseAnalyticsUtil.recordUserBehavior("Timeout_close");
        Close(() =>
        {
            GoToFailDialog();
        });
    }

    public void OnAddTime()
    {
        FirebaseAnalyticsUtil.recordUserBehavior("Timeout_coins");
        // With enough coins, the cost is spent and reported before closing, and time is added only
        // after the close finishes. Otherwise the shop opens on top and this popup stays open.
        if (WalletManager.Instance.Coins >= WalletManager.MoreTimeCoins)
        {
            WalletManager.Instance.ConsumeCoins(WalletManager.MoreTimeCoins);
            PlatformUtils.ReportEvent("spent_coin", "timeout_add_time", WalletManager.MoreTimeCoins.ToString());
            Close(() =>
            {
                GameEvents.GameAddTimeEvent.Invoke(BottomBar.ADD_TIME_ON_FAIL);
            });
        }
        else
        {
            DialogUtil.ShowDialog("ShopDialog");
        }

    }

    public void OnWatchAdClicked()
    {
        if (isClickVideoBtn)
        {
            return;
        }
        if (AppRewardAd.MoreTime.IsLoadedWhenShow())
        {
            AppRewardAd.MoreTime.ShowAd();
            isClickVideoBtn = true;
        }

    }

    /// <summary>
    /// Back goes straight to the failure flow without closing this popup, unlike OnCloseClick,
    /// which closes first.
    /// </summary>
    protected override bool HandleBackEvent()
    {
        GoToFailDialog();
        return true;
    }

    public void GoToFailDialog()
    {
        SoundManager.ClickSound();
        // When hints cost coins, the player sees LoseEnergyDialog. Otherwise a hint ad may play
        // first, and FailureDialog is shown either way.
        if (UserStrategy.ShouldHintCostCoin())
        {
            DialogUtil.ShowDialog("LoseEnergyDialog");
        }
        else
        {
            if (dialogContext.PlayHintOnFail && AppRewardAd.Hint.IsLoadedWhenShow())
            {
                AppRewardAd.Hint.ShowAd();
            }
            DialogUtil.ShowDialog("FailureDialog");
        }
    }

    void OnVideoLoaded(AppEvent evt)
    {
        videoButton.ShowLoading(false);
    }

    void OnVideoRewarded(AppEvent<string> evt)
    {
        isRewarded = true;
    }


    void OnVideoClosed(AppEvent evt)
    {
        isClickVideoBtn = false;
        // Time is added only if the rewarded event arrived before this close. The flag is reset
        // either way, so the next ad starts clean.
        if (isRewarded)
        {
            Close(() =>
            {
                GameEvents.GameAddTimeEvent.Invoke(BottomBar.ADD_TIME_ON_FAIL);
            });
        }
        isRewarded = false;
        videoButton.ShowLoading(!AppRewardAd.MoreTime.IsLoadedWhenShow());
    }

}
