/*
 * Confirms leaving a level at the cost of one heart. PauseDialog opens it with a TargetAction
 * choosing home or the level list. Confirming spends the heart and navigates. Cancel and close log
 * their event, and then Close raises GameResumeEvent.
 */
using UnityEngine;

public class QuitGameDialogContext : DialogContext
{
    /// <summary>
    /// GoToList leads to the level list; any other value leads home.
    /// </summary>
    public QuitGameTargetType TargetAction { get; set; }
    public QuitGameDialogContext() : base(null)
    {
    }
}

public class QuitGameDialog : Dialog<QuitGameDialogContext>
{
    public void OnQuitGameClick()
    {
        // The heart is spent only on this confirm path, before navigation; this path does not call
        // Close, so no resume event is raised.
        WalletManager.Instance.ConsumeHeart();
        if (dialogContext.TargetAction == QuitGameTargetType.GoToList)
        {
            SceneNavigator.GotoLevelList();
        }
        else
        {
            SceneNavigator.GoHome();
        }
        FirebaseAnalyticsUtil.recordUserBehavior("Lose_live_quit");
    }

    public override void Close()
    {
        base.Close(delegate
        {
            GameEvents.GameResumeEvent.Invoke();
        });
    }

    public void OnCancleClicked()
    {
        FirebaseAnalyticsUtil.recordUserBehavior("Lose_live_cancel");
        Close();
    }

    public void OnCloseClicked()
    {
        FirebaseAnalyticsUtil.recordUserBehavior("Lose_live_close");
        Close();
    }
}
