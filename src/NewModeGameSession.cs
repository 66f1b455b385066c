using System;
// Running data of the current game
public class NewModeGameSession
{

	/// <summary>
	/// Throws if the level has no picture prefab; Answers stays null when the prefab has no
	/// choices.
	/// </summary>
	public NewModeGameSession(NewModeGameLevel level)
	{
		RawLevel = level;


		if (level.PicturePrefab.choices != null)
		{
			Answers = Array.ConvertAll(level.PicturePrefab.choices, x => new NewModePictureAnswer(x));
		}
	}

	// Raw data of this game
	public NewModeGameLevel RawLevel { get; private set; }
	public NewModePictureAnswer[] Answers { get; private set; }
}
