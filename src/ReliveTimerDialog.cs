/*
 * Countdown that offers to continue a level, either through a rewarded Relive video or by spending
 * MoreTimeCoins coins. Update drains the progress bar over TIME_OUT seconds, then closes. Video
 * events from Reg.EventDispatcher update the button and the isRewarded flag. Every close path ends
 * in OnClose. It reports through ReliveTimerDialogResume whether coins were spent or a reward
 * arrived.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReliveTimerDialogContext : DialogContext
{
    public ReliveTimerDialogContext() : base(null)
    {
    }
}

public class ReliveTimerDialog : Dialog<ReliveTimerDialogContext>
{
    [SerializeField]
    public Image progress;
    [SerializeField]
    public RewardedVideoButton continueButton;
    [SerializeField]
    public Button consumeButton;

    [SerializeField]
    public Text energyCostText;
    [SerializeField]
    public Text timerText;

    /// <summary>
    /// Countdown length in seconds.
    /// </summary>
    public const float TIME_OUT = 10;
    
    private float time;
    private bool isOver = false;
    private bool isClickVideoBtn = false;
    private bool isRewarded = false;
    private bool isConsume = false;

    private void Start()
    {
        RegEvents();
        // The MoreTimeCoins cost is checked here, shown in the text, and spent in OnConsumeClick.
        if(WalletManager.Instance.Coins < WalletManager.MoreTimeCoins)
        {
            consumeButton.interactable = false;
        }

        energyCostText.text = WalletManager.MoreTimeCoins.ToString();
        int levelTime = ConfigController.GetLevelTime();
        // Whole minutes show as minutes, for example 120 gives "+2MIN"; otherwise seconds, for
        // example 90 gives "+90s".
        if (levelTime % 60 == 0)
        {
            timerText.text = string.Format("+{0}MIN", levelTime / 60);
        }
        else
        {
            timerText.text = string.Format("+{0}s", levelTime);
        }
    }

    private void Update()
    {
        if (isOver)
        {
            // isOver stops the countdown so OnTimerEnd runs only once.
            return;
        }
        time += Time.deltaTime;
        if (time < TIME_OUT)
        {
            // For example, 2.5 seconds elapsed gives a fill of 1 - 2.5/10 = 0.75.
            progress.fillAmount = 1f - time / TIME_OUT;
        }
        else
        {
            progress.fillAmount = 0f;
            isOver = true;
            OnTimerEnd();
        }
    }

    void OnDestroy()
    {
        UnregEvents();
    }

    protected override bool HandleBackEvent()
    {
        return true;
    }

    public override void Show()
    {
        base.Show();
        OnSetContent();
    }

    private void OnSetContent()
    {
        // When the Relive ad isn't ready, a spinner is shown and a load is requested;
        // OnVideoLoaded later hides the spinner.
        var loaded = VideoController.Instance.IsLoaded(AppRewardAd.Relive);
        continueButton.ShowLoading(!loaded);
        if (!loaded)
        {
            VideoController.Instance.LoadAd(AppRewardAd.Relive);
        }
    }

    private void RegEvents()
    {
        // Registered in Start and removed in OnDestroy with the same names and handlers.
        Reg.EventDispatcher.AddEventListener<AppEvent<string>>("reliveVideoRewarded", OnVideoReward);
        Reg.EventDispatcher.AddEventListener<AppEvent>("reliveVideoLoaded", OnVideoLoaded);
        Reg.EventDispatcher.AddEventListener<AppEvent>("reliveVideoClosed", OnVideoClosed);
    }

    private void UnregEvents()
    {
        Reg.EventDispatcher.RemoveEventListener<AppEvent<string>>("reliveVideoRewarded", OnVideoReward);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("reliveVideoLoaded", OnVideoLoaded);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("reliveVideoClosed", OnVideoClosed);
    }

    public void OnContinueClick()
    {
        // Stops OnVideoLoaded from re-enabling the button once a video has been requested.
        isClickVideoBtn = true;
        VideoController.Instance.TryLookVideo(AppRewardAd.Relive);
    }

    public void OnConsumeClick()
    {
        // Coins are checked again here because the button's interactable state was set only once
        // in Start.
        if (WalletManager.Instance.Coins >= WalletManager.MoreTimeCoins)
        {
            // Set before Close so OnClose reports false.
            isConsume = true;
            WalletManager.Instance.ConsumeCoins(WalletManager.MoreTimeCoins);
            Close(Relive);
        }
        else
        {
            PlatformUtils.ShowToast("Not enough money!");
        }

    }
    
    private void Relive()
    {
        OnClose();
    }

    public void OnTimerEnd()
    {
        Close(delegate
        {
            OnClose();
        });
    }

    public void OnCloseClick()
    {
        Close(delegate
        {
            OnClose();
        });
    }

    private void OnVideoReward(AppEvent<string> evt)
    {
        // Only records the reward; the close happens when the video closes.
        isRewarded = true;
    }

    private void OnVideoLoaded(AppEvent evt)
    {
        if (!isClickVideoBtn && isRewarded == false){
            continueButton.Button.interactable = true;
            continueButton.ShowLoading(false);
        }
    }

    private void OnVideoClosed(AppEvent evt)
    {
        // With a reward the button is hidden and the dialog closes; without one the button is
        // disabled.
        if (isRewarded)
        {
            continueButton.gameObject.SetActive(false);
            Close(Relive);
        }
        else
        {
            continueButton.Button.interactable = false;
        }
    }

    protected void OnClose()
    {
        // Passes true only when neither coins were spent nor a video reward arrived, such as on
        // timeout or the close button.
        GameEvents.ReliveTimerDialogResume.Invoke(!isConsume && !isRewarded);
    }
}
