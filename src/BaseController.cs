using UnityEngine;

/// <summary>
/// Base of the scene controllers. The back key first closes the top dialog; only with none open
/// does the scene handle it.
/// </summary>
public class BaseController : MonoBehaviour
{
	protected void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnBackPressed();
		}
	}

	private void OnBackPressed()
	{
		if (Dialog.TryCloseDialog())
		{
			return;
		}
		HandleBackEvent();
	}

	/// <summary>
	/// Returns true when the scene used the back key.
	/// </summary>
	protected virtual bool HandleBackEvent()
	{
		return false;
	}
}
