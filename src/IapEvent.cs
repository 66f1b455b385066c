/*
 * Sends real-time analytics events for the floating purchase button and the purchase-guide dialog,
 * each as a category, an action and a shared label describing the player's state.
 */
using UnityEngine;

public static class IapEvent 
{
    public static void LogFloatShow()
    {
        PlatformUtils.ReportRealTimeEvent("iap_float", "show", GetLabel());
    }

    public static void LogFloatClick()
    {
        PlatformUtils.ReportRealTimeEvent("iap_float", "click", GetLabel());
    }

    public static void LogGuideDialogShow()
    {
        PlatformUtils.ReportRealTimeEvent("iap_guide", "show", GetLabel());
    }

    public static void LogGuideDialogClose()
    {
        PlatformUtils.ReportRealTimeEvent("iap_guide", "close", GetLabel());
    }

    public static void LogGuidePurchase()
    {
        PlatformUtils.ReportRealTimeEvent("iap_guide", "purchase", GetLabel());
    }

    public static void LogGuidePurchaseSuccesss()
    {
        PlatformUtils.ReportRealTimeEvent("iap_guide", "purchase_success", GetLabel());
    }

    /// <summary>
    /// Joins display level, coins and hearts with '@', e.g. level 12, 350 coins and 3 hearts give
    /// "12@350@3".
    /// </summary>
    private static string GetLabel()
    {
        return string.Format("{0}@{1}@{2}", LevelManager.Instance.GetDisplayLevel(), 
                        WalletManager.Instance.Coins, WalletManager.Instance.Hearts);
    }
}
