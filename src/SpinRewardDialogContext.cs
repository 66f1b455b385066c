using UnityEngine;

/// <summary>
/// Carries the spin reward dialog's three options and passes null as the base argument.
/// </summary>
public class SpinRewardDialogContext : DialogContext
{
    public bool IsGuideSpin;
    public bool DisableSpinAgain;
    public bool PopupWithAnimation;

    public SpinRewardDialogContext() : base(null)
    {
    }
}
