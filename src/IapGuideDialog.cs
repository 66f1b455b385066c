/*
 * Shows a discounted purchase offer for the PayableUnit in the context, filling in price, old
 * price, discount, coin and hint texts and wiring the three buttons. The pay buttons start a
 * purchase of the unit's SKU. A payment_successed event for that same SKU resets the guide timer,
 * runs the context callback, closes the dialog and grants 4000 coins and 20 free hints.
 * FixedUpdate keeps the countdown text current while the guide window is open.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class IapGuideDialog : Dialog<IapGuideDialogContext>
{
    [SerializeField]
    private Text beginGuideSubText;

    [SerializeField]
    private Text timeText;

    [SerializeField]
    private Text coinCntText;

    [SerializeField]
    private Text hintCntText;

    [SerializeField]
    private Text priceText;

    [SerializeField]
    private Text discountText;

    [SerializeField]
    private Text offText;

    [SerializeField]
    private Button continueButton;

    [SerializeField]
    private Button clickButton;

    [SerializeField]
    private Button closeButton;

    public const string IAP_REWARD = "reward";

    public const string IAP_GUIDE = "guide";

    private PayableUnit payableUnit;

    public override void Show()
    {
        base.Show();
        payableUnit = dialogContext.PayableUnit;
        // Close is requested for an empty SKU, but Show does not return here, so the setup below
        // still runs.
        if(string.IsNullOrEmpty(payableUnit.Sku))
        {
            Close();
        }
        continueButton.onClick.AddListener(OnPayClicked);
        clickButton.onClick.AddListener(OnPayClicked);
        closeButton.onClick.AddListener(OnCloseClicked);
        priceText.text = string.Format("{0}", payableUnit.Price);
        discountText.text = string.Format("$ {0}", payableUnit.OldPrice);
        offText.text = string.Format("{0}%", payableUnit.Off);
        coinCntText.text = string.Format("{0} COINS", payableUnit.Credits);
        hintCntText.text = string.Format("{0} HINTS", payableUnit.Hints);
        // The subtitle shows only when IapStrategy reports no earlier purchase.
        beginGuideSubText.gameObject.SetActive(!IapStrategy.GetIsPurchased());
        Reg.EventDispatcher.AddEventListener<AppEvent<string>>("payment_successed", OnPaymentSucceed);

        FirebaseAnalyticsUtil.recordUserBehavior("iap_guide_dialog_show");
        IapEvent.LogGuideDialogShow();

        IapStrategy.RecordIAPGuideShowTimes();
    }

    private void OnDestroy()
    {
        continueButton.onClick.RemoveAllListeners();
        clickButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();
        Reg.EventDispatcher.RemoveEventListener<AppEvent<string>>("payment_successed", OnPaymentSucceed);
    }

    private void OnPayClicked()
    {
        PaymentController.Instance.PurchaseCoins(payableUnit.Sku, Vector3.zero);
        FirebaseAnalyticsUtil.recordUserBehavior("iap_guide_purchase");
        IapEvent.LogGuidePurchase();
    }

    private void OnCloseClicked()
    {
        Close();
        FirebaseAnalyticsUtil.recordUserBehavior("iap_guide_close");
        IapEvent.LogGuideDialogClose();
        // The callback runs on close as well as after a matching purchase.
        if (dialogContext.callback != null)
        {
            dialogContext.callback();
        }
    }

    private void FixedUpdate()
    {
        // This runs on every physics step, so once the guide window has ended the hide event is
        // dispatched again on each step.
        if (IapStrategy.IsInIAPGuideShowTime())
        {
            timeText.text = IapStrategy.GetIAPGuideTimeLeft();
        }
        else
        {
            Reg.EventDispatcher.DispatchEvent("hide_float_iap_guide");
        }
    }

    private void OnPaymentSucceed(AppEvent<string> evt)
    {
        // Null events are ignored, and a payment for any other SKU leaves the dialog open.
        if(evt == null)
        {
            return;
        }
        var payedSku = evt.data;
        if(string.Equals(payedSku, payableUnit.Sku))
        {
            IapEvent.LogGuidePurchaseSuccesss();
            Reg.EventDispatcher.DispatchEvent("hide_float_iap_guide");
            IapStrategy.ResetIAPGuideEndTime();
            if (dialogContext.callback != null)
            {
                dialogContext.callback();
            }
            Close();
            AddCoinsAnimation.AddCoins(4000, Vector3.zero, true);
            UserStrategy.AddFreeHint(20);
        }
    }
}
