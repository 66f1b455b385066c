/*
 * Runs the coin store popup: Show subscribes to rewarded-video and payment events, fills the price
 * cells from ShopConfig.DefaultConfig, and hides the remove-ads cell for users who already have no
 * ads or infinite hearts. Purchases start through PaymentController, and coins, hints or layout
 * changes are applied only when the "payment_successed" event returns the SKU. The free-coin video
 * uses two flags: one blocks repeat taps until the ad closes, and one defers the coin grant from
 * the rewarded event to the closed event. Listeners added in Show are removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using static Reg;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Carries whether the game timer should resume when the shop closes; the base context receives
/// null.
/// </summary>
public class ShopDialogContext : DialogContext
{
    public ShopDialogContext(bool resumeTimer) : base(null)
    {
        this.ResumeTimer = resumeTimer;
    }
    public bool ResumeTimer { get; set; }
}

public class ShopDialog : Dialog<ShopDialogContext>
{
    public RewardedAdButton adButton;
    public GameObject coinsGroup;

    private bool isRewarded = false;
    private bool isClickVideoBtn = false;
    private bool isClosing;

    private bool resumeTimer = false;

    [SerializeField]
    private List<Text> coinTextList;

    [SerializeField]
    private List<Text> priceTextList;

    [SerializeField]
    private Text videoCoinText;

    public RectTransform content;

    public RectTransform costGroup;

    public RectTransform removeAdCell;

    public RectTransform beginerCell;

    /// <summary>
    /// Vertical distance the list shrinks by when the remove-ads cell is hidden: the cell height
    /// plus 40, so a 200-unit cell gives 240. It is set in Show, so InitScrollView and
    /// RefreshScrollView depend on Show having run first.
    /// </summary>
    private float moveHeight;
    // Use this for initialization
    public override void Show()
    {
        base.Show();
        moveHeight = removeAdCell.sizeDelta.y + 40;
        EventDispatcher.AddEventListener<AppEvent<string>>("freeCoinVideoRewarded", OnVideoReward);
        EventDispatcher.AddEventListener<AppEvent>("freeCoinVideoLoaded", OnVideoLoaded);
        EventDispatcher.AddEventListener<AppEvent>("freeCoinVideoClosed", OnVideoClosed);
        EventDispatcher.AddEventListener<AppEvent<string>>("payment_successed", OnPurchaseSuccess);
        if (AppRewardAd.FreeCoin.IsLoadedWhenShow())
        {
            adButton.ShowLoading(false);
        }
        else
        {
            adButton.ShowLoading(true);
            AppRewardAd.FreeCoin.LoadAd();
        }
        // Without a context the timer flag keeps its false default, so closing will not resume the
        // game.
        if (dialogContext != null)
        {
            this.resumeTimer = dialogContext.ResumeTimer;
        }
        FirebaseAnalyticsUtil.recordUserBehavior("Store_show");
        videoCoinText.text = string.Format("+ {0}", RewardManager.GetShopVideoCoins());
        SetShopItems();
        if (PlatformUtils.IsAdFreeUser() || WalletManager.Instance.HeartsInfinite)
        {
            InitScrollView();
        }
    }

    void OnDestroy()
    {
        EventDispatcher.RemoveEventListener<AppEvent<string>>("freeCoinVideoRewarded", OnVideoReward);
        EventDispatcher.RemoveEventListener<AppEvent>("freeCoinVideoLoaded", OnVideoLoaded);
        EventDispatcher.RemoveEventListener<AppEvent>("freeCoinVideoClosed", OnVideoClosed);
        EventDispatcher.RemoveEventListener<AppEvent<string>>("payment_successed", OnPurchaseSuccess);
    }
    void SetShopItems()
    {
        // Both text lists are indexed by shop item position, so each list needs at least as many
        // entries as ShopItems, or the indexer throws.
        for (int i = 0; i < ShopConfig.DefaultConfig.ShopItems.Length; i++)
        {
            Text coinText = coinTextList[i];
            Text priceText = priceTextList[i];
            ShopItem shopItem = ShopConfig.DefaultConfig.ShopItems[i];
            coinText.text = string.Format("+{0}", shopItem.Amount);
            priceText.text = string.Format("{0}", shopItem.Price);
        }
    }

    void OnVideoReward(AppEvent<string> evt)
    {
        isRewarded = true;
    }

    void OnVideoLoaded(AppEvent evt)
    {
        adButton.ShowLoading(false);
    }

    void OnVideoClosed(AppEvent evt)
    {
        if (isRewarded)
        {
            isRewarded = false;
            // Coins are granted here rather than in OnVideoReward, so the reward arrives once the
            // ad has closed. The flag is cleared first, so a later close without a reward grants
            // nothing.
            AddCoinsAnimation.AddCoins(RewardManager.GetShopVideoCoins(), adButton.transform.position, true);
        }
        isClickVideoBtn = false;
        adButton.ShowLoading(!AppRewardAd.FreeCoin.IsLoaded());
    }

    public void OnVideoAdClicked()
    {

        // Blocks repeat taps until OnVideoClosed clears the flag. If the ad is not ready, the tap
        // does nothing and the flag stays unset.
        if (isClickVideoBtn)
        {
            return;
        }
        if (!AppRewardAd.FreeCoin.IsLoadedWhenShow())
        {
            return;
        }
        isClickVideoBtn = true;
        AppRewardAd.FreeCoin.ShowAd();
        FirebaseAnalyticsUtil.SendEvent("reward_cash", null);
        FirebaseAnalyticsUtil.recordUserBehavior("Store_200_btn_click");
    }

    public void OnShopItemClicked(int index)
    {
        if (index < 0 || index >= ShopConfig.DefaultConfig.ShopItems.Length)
        {
            return;
        }
        OnShopItemClicked(ShopConfig.DefaultConfig.ShopItems[index].SKU);
    }

    private void OnShopItemClicked(string sku)
    {
        MonoSingleton<PaymentController>.Instance.PurchaseCoins(sku, Vector3.zero);
        string umengEvent = string.Empty;
        // Underscore-prefixed suffixes are tested first, then the bare names. For example,
        // "a_coin_5" gives Store_499, while "coin_5" fails the "_coin_5" test and falls through to
        // Store_499_new. An SKU that matches none of them logs nothing, but the purchase has
        // already been started.
        if (sku.EndsWith("_coin_1"))
        {
            umengEvent = "Store_99";
        }
        else if (sku.EndsWith("_coin_5"))
        {
            umengEvent = "Store_499";
        }
        else if (sku.EndsWith("_coin_10"))
        {
            umengEvent = "Store_999";
        }
        else if (sku.EndsWith("_coin_20"))
        {
            umengEvent = "Store_1999";
        }
        else if (sku.Equals("coin_1"))
        {
            umengEvent = "Store_99_new";
        }
        else if (sku.EndsWith("coin_5"))
        {
            umengEvent = "Store_499_new";
        }
        else if (sku.EndsWith("coin_10"))
        {
            umengEvent = "Store_999_new";
        }
        else if (sku.EndsWith("coin_20"))
        {
            umengEvent = "Store_1999_new";
        }
        if (!String.IsNullOrEmpty(umengEvent))
        {
            FirebaseAnalyticsUtil.recordUserBehavior(umengEvent);
        }
    }

    public void OnRemoveAdAndUnlimitedClicked(string sku)
    {
        MonoSingleton<PaymentController>.Instance.PurchaseItem(sku, Vector3.zero);
        FirebaseAnalyticsUtil.recordUserBehavior("Store_superbundle");
    }

    public void OnBeginerBundleClicked()
    {
        MonoSingleton<PaymentController>.Instance.PurchaseItem("beginner_bundle", Vector3.zero);
        FirebaseAnalyticsUtil.recordUserBehavior("Store_beginerbundle");
    }

    public void OnRemoveAdClicked()
    {
        MonoSingleton<PaymentController>.Instance.PurchaseItem("no_ads", Vector3.zero);
        FirebaseAnalyticsUtil.recordUserBehavior("Store_noads");
    }

    public void OnPurchaseSuccess(AppEvent<string> appEvent)
    {
        var sku = appEvent.data;
        // Known bundle SKUs get their own effects. Any other SKU is treated as a coin pack, and
        // ShopConfig looks up its amount.
        if (sku.Equals("no_ads_unlimited_energy"))
        {
            WalletManager.Instance.SetHeartsInfinite();
            RefreshScrollView();
            DialogUtil.ShowDialogWithContext<GiftRemindDialogContext>("GiftRemindDialog", new GiftRemindDialogContext(false));
        }
        else if (sku.Equals("beginner_bundle"))
        {
            AddCoinsAnimation.AddCoins(3000, Vector3.zero, true);
            UserStrategy.AddFreeHint(20);
        }
        else if (sku.Equals("no_ads"))
        {
            RefreshScrollView();
        }
        else
        {
            AddCoinsAnimation.AddCoins(ShopConfig.DefaultConfig.GetCoins(sku), Vector3.zero, true);
        }
    }

    public void InitScrollView()
    {
        removeAdCell.gameObject.SetActive(false);
        // Shrinks the scroll content by moveHeight and lifts costGroup by the same amount at once,
        // closing the gap left by the hidden cell; the width is set to 0.
        content.sizeDelta = new Vector2(0, content.sizeDelta.y - moveHeight);
        costGroup.anchoredPosition = new Vector2(0, costGroup.anchoredPosition.y + moveHeight);
    }

    public void RefreshScrollView()
    {

        removeAdCell.gameObject.SetActive(false);
        content.sizeDelta = new Vector2(0, content.sizeDelta.y - moveHeight);
        // Makes the same layout change as InitScrollView, but costGroup slides over one second
        // with a DOTween tween. This is used for purchases made while the shop is open.
        costGroup.DOAnchorPos(new Vector2(0, costGroup.anchoredPosition.y + moveHeight), 1f);
    }

    public override void Close()
    {
        // The resume event fires in the close callback, and only when the context requested it.
        base.Close(() =>
        {
            if (resumeTimer)
            {
                GameEvents.GameResumeEvent.Invoke();
            }
        });
        FirebaseAnalyticsUtil.recordUserBehavior("Store_close");
    }

}
