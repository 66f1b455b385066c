/*
 * Shows the lives (hearts) panel in one of three states: permanent unlimited lives, timed
 * unlimited lives with a live countdown, or the normal panel, where hearts can be refilled with
 * coins or one heart earned from a rewarded video. Show picks the state, registers ad and energy
 * listeners and draws the counts, and OnDestroy unregisters them. Update drives the countdown
 * while isInfinteLives is set. The video path runs OnVideoAdClicked, then the rewarded and closed
 * events, and grants a heart and restarts the current level only when the closed event finds the
 * reward flag set.
 */
using UnityEngine;
using UnityEngine.UI;
using Utils;

public class EnergyDialog : Dialog
{

    public RectTransform heartGroup;
    public RectTransform buttonsGroup;
    public RewardedAdButton adButton;
    public Text energyText;
    public Text fillCountText;
    public Text fillCostText;
    public Text tipText;
    public Button coinButton;
    public Button videoButton;
    public Button closeButton;

    /// <summary>
    /// Set by the rewarded event and consumed by the closed event.
    /// </summary>
    private bool isRewarded;
    /// <summary>
    /// Blocks repeated taps while an ad is showing; cleared when the ad closes.
    /// </summary>
    private bool isClickVideoBtn;

    public RectTransform normalPanel;
    public RectTransform normalPanelBg;
    public RectTransform unlimitePanel;
    public Text countDownText;
    public Text descText;

    private bool isInfinteLives;
    /// <summary>
    /// Height removed from the panel background when the buttons are hidden.
    /// </summary>
    private float deltaHeight = 500;
    /// <summary>
    /// Remaining seconds of timed unlimited lives, recomputed every frame.
    /// </summary>
    private float time;

    private void Update()
    {
        if (isInfinteLives)
        {
            Debug.Log(time);
            // End time minus current server time gives the seconds left, shown as minutes and
            // seconds. Once it reaches zero the flag clears and the countdown stops updating, and
            // the panel stays as it is.
            time = UserStrategy.GetInfiniteLifeEndTime() - Utils.TimeUtil.GetCurrentServerUnixTimeStamp();
            countDownText.text = Utils.TimeUtil.TimeFormatInMinSec((int)time);
            if (time <= 0)
            {
                isInfinteLives = false;
            }
        }
    }

    public override void Show()
    {
        base.Show();
        if (WalletManager.Instance.HeartsInfinite)
        {
            normalPanel.gameObject.SetActive(false);
            unlimitePanel.gameObject.SetActive(true);
            countDownText.gameObject.SetActive(false);
            descText.text = "You have unlimited lives";
        }
        else if (UserStrategy.IsInfiniteLifeTime())
        {
            normalPanel.gameObject.SetActive(false);
            unlimitePanel.gameObject.SetActive(true);
            countDownText.gameObject.SetActive(true);
            descText.text = "You have unlimited lives for";
            isInfinteLives = true;
        }
        else
        {
            normalPanel.gameObject.SetActive(true);
            unlimitePanel.gameObject.SetActive(false);
            // With zero hearts the refill buttons show. With some but not all hearts they are
            // hidden and the panel shrinks. At MaxHeartCount neither branch runs, and
            // UpdateEnergyCount hides the buy buttons instead.
            if (WalletManager.Instance.Hearts == 0)
            {
                buttonsGroup.gameObject.SetActive(true);
            }
            else if (WalletManager.Instance.Hearts < WalletManager.MaxHeartCount)
            {
                //隐藏按钮区域
                buttonsGroup.gameObject.SetActive(false);
                SetHeightOnLivesIsFull();
            }
        }
        Reg.EventDispatcher.AddEventListener<AppEvent<string>>("reliveVideoRewarded", OnVideoReward);
        Reg.EventDispatcher.AddEventListener<AppEvent>("reliveVideoLoaded", OnVideoLoaded);
        Reg.EventDispatcher.AddEventListener<AppEvent>("reliveVideoClosed", OnVideoClosed);
        GameEvents.EnergyChangeEvent.AddListener(UpdateEnergyCount);
        UpdateEnergyCount(WalletManager.Instance.Hearts);
        // The button stays in a loading state until reliveVideoLoaded arrives, and a load starts
        // if the ad isn't ready.
        if (AppRewardAd.Relive.IsLoadedWhenShow())
        {
            adButton.ShowLoading(false);
        }
        else
        {
            adButton.ShowLoading(true);
            AppRewardAd.Relive.LoadAd();
        }

        if (WalletManager.Instance.Hearts == 0)
        {
            FirebaseAnalyticsUtil.recordUserBehavior("Live_empty_show");
        }
        else
        {
            FirebaseAnalyticsUtil.recordUserBehavior("Live_status_show");
        }
    }

    private void OnDestroy()
    {
        Reg.EventDispatcher.RemoveEventListener<AppEvent<string>>("reliveVideoRewarded", OnVideoReward);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("reliveVideoLoaded", OnVideoLoaded);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("reliveVideoClosed", OnVideoClosed);
        GameEvents.EnergyChangeEvent.RemoveListener(UpdateEnergyCount);
    }

    /// <summary>
    /// energy comes from the caller, while the fill count and cost read the wallet's current
    /// hearts. With a maximum of 5 and 2 hearts, the label reads +3 and the cost is 3 times
    /// EnergyCost.
    /// </summary>
    private void UpdateEnergyCount(int energy)
    {
        energyText.text = energy.ToString();
        fillCountText.text = string.Format("+{0}", WalletManager.MaxHeartCount - WalletManager.Instance.Hearts);
        fillCostText.text = GetCurrentCost().ToString();
        if (energy == WalletManager.MaxHeartCount)
        {
            tipText.text = "LIVES ARE FULL";
            coinButton.gameObject.SetActive(false);
            videoButton.gameObject.SetActive(false);
            closeButton.gameObject.SetActive(true);
        }
    }

    private int GetCurrentCost()
    {
        return WalletManager.EnergyCost * (WalletManager.MaxHeartCount - WalletManager.Instance.Hearts);
    }

    private void OnVideoReward(AppEvent<string> evt)
    {
        isRewarded = true;

    }
    private void OnVideoLoaded(AppEvent evt)
    {
        adButton.ShowLoading(false);
    }

    /// <summary>
    /// A heart is granted only if the rewarded event came before this closed event; the player is
    /// then sent into the current level. The loading state is refreshed for the next ad either way.
    /// </summary>
    private void OnVideoClosed(AppEvent evt)
    {
        if (isRewarded)
        {
            isRewarded = false;
            WalletManager.Instance.AddHearts(1);
            SceneNavigator.GotoLevel(LevelManager.Instance.CurrentChapter, LevelManager.Instance.CurrentLevel);
            Close();
            FirebaseAnalyticsUtil.SendEvent("game_over_video", null);
        }
        isClickVideoBtn = false;
        adButton.ShowLoading(!AppRewardAd.Relive.IsLoaded());
    }

    /// <summary>
    /// Ignored while a previous tap is pending or when no ad is loaded.
    /// </summary>
    public void OnVideoAdClicked()
    {
        if (isClickVideoBtn)
        {
            return;
        }
        if (!AppRewardAd.Relive.IsLoadedWhenShow())
        {
            return;
        }
        isClickVideoBtn = true;
        AppRewardAd.Relive.ShowAd();
        FirebaseAnalyticsUtil.recordUserBehavior("Live_empty_btn_click");
    }

    /// <summary>
    /// Does nothing at full hearts. With too few coins the shop opens instead; otherwise the coins
    /// for all missing hearts are consumed before the hearts are refilled.
    /// </summary>
    public void OnRefillClicked()
    {
        if (!WalletManager.Instance.IsHeartsFull())
        {
            if (WalletManager.Instance.Coins < GetCurrentCost())
            {
                DialogUtil.ShowDialog("ShopDialog");
                return;
            }
            WalletManager.Instance.ConsumeCoins(GetCurrentCost());
            WalletManager.Instance.RefillHearts();
            FirebaseAnalyticsUtil.SendEvent("game_over_1000", null);

            FirebaseAnalyticsUtil.recordUserBehavior("Live_empty_cost_1000");
        }
    }

    /// <summary>
    /// With deltaHeight 500, the background loses 500 in height and moves up 250, while the panel
    /// moves down 250.
    /// </summary>
    public void SetHeightOnLivesIsFull()
    {
        normalPanelBg.sizeDelta = new Vector2(normalPanelBg.sizeDelta.x, normalPanelBg.sizeDelta.y - deltaHeight);
        var bgPos = normalPanelBg.anchoredPosition;
        normalPanelBg.anchoredPosition = new Vector2(bgPos.x, bgPos.y + deltaHeight / 2);
        var panelPos = normalPanel.anchoredPosition;
        normalPanel.anchoredPosition = new Vector2(panelPos.x, panelPos.y - deltaHeight / 2);
    }

    /// <summary>
    /// Hearts are read after Close, to report whether the player left with none.
    /// </summary>
    public void OnCloseClicked()
    {
        Close();
        if (WalletManager.Instance.Hearts == 0)
        {
            FirebaseAnalyticsUtil.recordUserBehavior("Live_empty_close");
        }
        else
        {
            FirebaseAnalyticsUtil.recordUserBehavior("Live_status_close");
        }
    }
}
