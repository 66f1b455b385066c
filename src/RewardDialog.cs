/*
 * Shows a "+N" coin reward while freezing game time. ShowReward opens the dialog with a context
 * holding the coin count. Close plays the coin animation once, waits one real second, then
 * restores the time scale and closes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RewardDialogContext : DialogContext
{
    public RewardDialogContext() : base(null)
    {
    }

    public int Coins { get; set; }
}

public class RewardDialog : Dialog<RewardDialogContext>
{
    public Text coinText;
    public Transform coinsIconTransform;
    private bool isClosing;

    public static void ShowReward(int coins)
    {
        DialogUtil.ShowDialogWithContext<RewardDialogContext>("RewardDialog", new RewardDialogContext()
        {
            Coins = coins
        });
    }

    public override void Show()
    {
        base.Show();
        coinText.text = string.Format("+{0}", dialogContext.Coins);
        // A time scale of 0 freezes scaled time, which is why Close schedules with a realtime
        // timer.
        Time.timeScale = 0f;
    }

    public override void Close()
    {
        // Guards against repeat Close calls during the one second delay, so coins are animated
        // once.
        if (isClosing)
            return;
        isClosing = true;
        AddCoinsAnimation.AddCoins(dialogContext.Coins, coinsIconTransform.position, true);
        // Scheduled against this object; time scale is restored just before the base close.
        Timer.ScheduleRealtime(1f, delegate
        {
            Time.timeScale = 1f;
            base.Close();
        }, this);
    }
}
