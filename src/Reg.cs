/*
 * Holds process-wide static state: one shared AppEventDispatcher created at type initialization,
 * plus boolean flags that all start false except isNewModePlayFirstFail.
 */
using UnityEngine;

public static class Reg {
	public static readonly AppEventDispatcher EventDispatcher = new AppEventDispatcher();
    public static bool isHintNotifyHandled = false;
    public static bool isUnlimitedEnergyNotifyHandled = false;
    public static bool isNewChapterNotifyHandled = false;
    public static bool isClueNotifyHandled = false;
    public static bool isWelcomRewardClaimed = false;
	public static bool isNewModePlayFirstFail = true;
}
