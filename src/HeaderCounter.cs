using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A counter on a header button: shows its count, follows the event that changes it, and opens
/// its dialog when the button is clicked.
/// </summary>
[RequireComponent(typeof(Button))]
public abstract class HeaderCounter : MonoBehaviour
{
	[SerializeField]
	private Text countText;

	private string logTag;

	protected abstract UnityIntEvent ChangeEvent { get; }

	protected abstract string DialogName { get; }

	protected abstract string CountText();

	protected void Start()
	{
		GetComponent<Button>().onClick.AddListener(OnClick);
		ChangeEvent.AddListener(UpdateCount);
		UpdateCount(0);
	}

	protected void OnDestroy()
	{
		ChangeEvent.RemoveListener(UpdateCount);
	}

	/// <summary>
	/// The name recorded as user behaviour when the button is clicked; none is recorded until set.
	/// </summary>
	public void SetLogTag(string tag)
	{
		logTag = tag;
	}

	private void UpdateCount(int count)
	{
		countText.text = CountText();
	}

	private void OnClick()
	{
		DialogUtil.ShowDialog(DialogName);
		if (logTag != null)
		{
			FirebaseAnalyticsUtil.recordUserBehavior(logTag);
		}
	}
}
