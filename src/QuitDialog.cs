/*
 * Exit confirmation dialog. Button listeners are added in Show and removed in OnDestroy. Quit
 * calls Application.Quit. Back sets a flag so Close logs "Exit_close" only when the dialog is
 * closed some other way.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class QuitDialog : Dialog
{
    public Button btnQuit;
    public Button btnBack;

    private bool isBackClicked = false;

    public override void Show()
    {
        base.Show();
        btnQuit.onClick.AddListener(OnQuitClick);
        btnBack.onClick.AddListener(OnBackClick);
    }

    private void OnDestroy()
    {
        btnQuit.onClick.RemoveListener(OnQuitClick);
        btnBack.onClick.RemoveListener(OnBackClick);
    }

    void OnQuitClick()
    {
        Application.Quit();
        FirebaseAnalyticsUtil.recordUserBehavior("Exit_yes");
    }

    void OnBackClick()
    {
        // Set before Close so the check in Close skips "Exit_close" and only "Exit_no" is logged.
        isBackClicked = true;
        Close();
        FirebaseAnalyticsUtil.recordUserBehavior("Exit_no");
    }

    public override void Close()
    {
        base.Close();
        // Any close that does not come through the back button logs "Exit_close".
        if (!isBackClicked)
        {
            FirebaseAnalyticsUtil.recordUserBehavior("Exit_close");
        }
    }
}
