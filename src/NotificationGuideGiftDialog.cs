/*
 * Asks the platform for notification permission when OK is pressed, then closes.
 */
using UnityEngine;

public class NotificationGuideGiftDialog : Dialog
{
    public void OnOKButtonClicked()
    {
        PlatformUtils.RequestNotification();
        Close();
    }
}
