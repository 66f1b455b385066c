using UnityEngine;

/// <summary>
/// AnswerPrefab may be null; the dialog then shows the text only.
/// </summary>
public class NewModeAnswerDialogContext : DialogContext
{
	public NewModeAnswerDialogContext(NewModeLevelInfo levelInfo, GameObject answerPrefab) : base(null)
	{
		LevelInfo = levelInfo;
		AnswerPrefab = answerPrefab;
	}

	public NewModeLevelInfo LevelInfo { get; private set; }
	public GameObject AnswerPrefab { get; private set; }
}
