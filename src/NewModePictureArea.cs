using UnityEngine;

/// <summary>
/// A hidden level's picture: the story part plays first, then the question part replaces it.
/// </summary>
public class NewModePictureArea : LevelArea
{
	[SerializeField]
	private GameObject story;
	[SerializeField]
	private GameObject question;

	public void SwitchToQuestion()
	{
		story.SetActive(false);
		question.SetActive(true);
	}
}
