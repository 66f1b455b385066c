/*
 * Loads a dialog prefab by name from Resources/Dialogs, instantiates it and shows it, plainly or
 * with a typed context.
 */
using UnityEngine;

/// <summary>
/// Opens dialogs by name from their views under Resources/Dialogs.
/// </summary>
public static class DialogUtil
{
	public static Dialog ShowDialog(string name)
	{
		Dialog dialog = Create(name);
		dialog.Show();
		return dialog;
	}

	public static void ShowDialogWithContext<T>(string name, T context) where T : DialogContext
	{
		// The prefab needs a Dialog<T> of this context type, or GetComponent returns null.
		Create(name).GetComponent<Dialog<T>>().ShowWithContext(context);
	}

	private static Dialog Create(string name)
	{
		GameObject prefab = Resources.Load<GameObject>("Dialogs/" + name);
		return Object.Instantiate(prefab).GetComponent<Dialog>();
	}
}
