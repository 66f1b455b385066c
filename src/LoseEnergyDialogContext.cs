/*
 * An empty context: the lose-energy dialog needs no input.
 */
using UnityEngine;

public class LoseEnergyDialogContext : DialogContext
{
	public LoseEnergyDialogContext() : base() {
	}
}
