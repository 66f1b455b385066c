/*
 * The pause dialog's context, whose only data is a settable flag for whether quitting costs a
 * heart.
 */
using UnityEngine;

public class PauseDialogContext : DialogContext
{
	public PauseDialogContext() : base() {
	}

	public bool ConsumesHeartIfQuit {
		get; set;
	}
}
