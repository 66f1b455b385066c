/*
 * Starts coin or item purchases through the platform layer behind a loading indicator and
 * remembers the screen position they came from. The success, failure and cheating handlers end
 * loading and dispatch payment_successed or payment_failed, and success also marks the purchase in
 * IapStrategy.
 */
using UnityEngine;
using static Reg;

public class PaymentController : MonoSingleton<PaymentController>
{
    Vector3 fromPosition;

    public void PurchaseCoins(string sku, Vector3 fromPosition)
    {
        LoadingDialog.StartLoading();
        // Each call overwrites this, so only the latest purchase's position is kept.
        this.fromPosition = fromPosition;
        PlatformUtils.PurchaseCoins(sku);
    }

    public void PurchaseItem(string sku, Vector3 fromPosition)
    {
        LoadingDialog.StartLoading();
        this.fromPosition = fromPosition;
        PlatformUtils.PurchaseItem(sku);
    }

    private void PaymentSuccess(string sku)
    {
        LoadingDialog.EndLoading();
        EventDispatcher.DispatchEventWith<string>("payment_successed", sku);
        IapStrategy.SetPurchased();
    }

    private void PaymentFailure(string msg)
    {
        AndroidAdBridge.Instance.logMsg("PaymentFailure msg:" + msg);
        LoadingDialog.EndLoading();
        EventDispatcher.DispatchEvent("payment_failed");
    }

    private void PaymentCheating(string msg)
    {
        AndroidAdBridge.Instance.logMsg("PaymentCheating msg:" + msg);
        LoadingDialog.EndLoading();
        EventDispatcher.DispatchEvent("payment_failed");
    }

}
