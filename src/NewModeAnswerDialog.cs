using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a hidden level's answer: its text, one line per entry, and its answer prefab.
/// </summary>
public class NewModeAnswerDialog : Dialog<NewModeAnswerDialogContext>
{
	public Text answerText;
	public RectTransform answerContainer;
	public Button closeButton;

	void Start()
	{
		closeButton.onClick.AddListener(OnCloseClicked);
	}

	public override void Show()
	{
		base.Show();
		answerText.text = string.Join("\n", dialogContext.LevelInfo.AnswerText);
		// The result dialog hands over null when the level has no answer prefab.
		if (dialogContext.AnswerPrefab != null)
		{
			Instantiate(dialogContext.AnswerPrefab, answerContainer);
		}
	}

	public void OnCloseClicked()
	{
		Close();
	}
}
