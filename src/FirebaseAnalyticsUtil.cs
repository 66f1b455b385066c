/*
 * Forwards analytics events to Firebase through PlatformUtils, either with caller-supplied JSON or
 * with a snapshot of player progress.
 */
using SimpleJSON;

public static class FirebaseAnalyticsUtil
{
    public static void SendEvent(string eventName, string json = null)
    {
        PlatformUtils.ReportEventByFireBase(eventName, json);
    }



    /// <summary>
    /// Skips when platform logging is off; otherwise sends info as level@coins@hearts, with -1
    /// hearts meaning infinite.
    /// </summary>
    public static void recordUserBehavior(string eventName)
    {
        if(!PlatformUtils.IsUserBehaviorLogEnable())
        {
            return;
        }

        JSONObject j = new JSONObject();
        string info = string.Format("{0}@{1}@{2}", LevelManager.Instance.GetPassedDisplayLevel(),
            WalletManager.Instance.Coins,
            WalletManager.Instance.IsHeartsInfinite() ? -1 : WalletManager.Instance.Hearts);
        j.Add("info", info);
        PlatformUtils.ReportEventByFireBase(eventName, j.ToString());
    }
}
