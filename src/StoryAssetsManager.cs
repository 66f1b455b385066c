using UnityEngine;

public class StoryAssetsManager : MonoSingleton<StoryAssetsManager>
{
	public Texture2D[] storyCovers;

	// Find picture area prefab from Resources/Levels folder.
	public PictureArea GetPictureAreaPrefab(int levelId)
	{
		var path = string.Format("Levels/Level_{0:000}", levelId);
		return Resources.Load<PictureArea>(path);
	}

	// Find new mode picture area prefab from Resources/NewModeLevels folder.
	public NewModePictureArea GetNewModePictureAreaPrefab(int levelId)
	{
		var path = string.Format("NewModeLevels/Level_{0:000}", levelId);
		return Resources.Load<NewModePictureArea>(path);
	}

	// Find level picture from Resources/Pictures folder.
	public Texture2D GetLevelPicture(int levelId)
	{
		var path = string.Format("Pictures/Pic_{0:000}", levelId);
		return LoadTexture2D(path, false);
	}

	// Find story cover image from the storyCovers array
	public Texture2D GetStoryCover(int storyId)
	{
		var index = storyId - 1;
		if (index < storyCovers.Length && index >= 0)
		{
			return storyCovers[index];
		}
		else
		{
			return null;
		}
	}

	// Find clue character image from Resources/StoryUI
	public Texture2D GetStoryClueCharacter(int storyId)
	{
		var path = string.Format("StoryUI/clue_{0:000}", storyId);
		return LoadTexture2D(path);
	}

	// Find fail character image from Resources/StoryUI
	public Texture2D GetStoryFailCharacter(int storyId)
	{
		var path = string.Format("StoryUI/fail_{0:000}", storyId);
		return LoadTexture2D(path);
	}

	// Find win character image from Resources/Characters
	public Texture2D GetStoryWinCharacter(int storyId, bool isEndingLevel)
	{
		// Ending levels use the _w variant of the same padded path.
		string path = null;
		if (isEndingLevel)
		{
			path = string.Format("Characters/Ending_{0:000}_w", storyId);
		}
		else {
			path = string.Format("Characters/Ending_{0:000}", storyId);
		}
		return LoadTexture2D(path);
	}

	/// <summary>
	/// The texture is stored as a TextAsset holding encoded image bytes; LoadImage resizes the 2x2
	/// placeholder to the real size. A missing asset makes textAsset null and throws.
	/// </summary>
	private Texture2D LoadTexture2D(string path, bool hasAlpha = true)
	{
		var textAsset = Resources.Load<TextAsset>(path);
		var texture2D = new Texture2D(2, 2, hasAlpha ? TextureFormat.RGBA32 : TextureFormat.RGB24, false);
		texture2D.LoadImage(textAsset.bytes);
		return texture2D;
	}

	public GameObject GetAnswerPrefab(int levelId) {
		string path = string.Format("NewModeAnswers/Answer_{0:000}", levelId);
		return Resources.Load<GameObject>(path);
	}

	public Texture2D GetQuestionPicture(int levelId)
	{
		var path = string.Format("Pictures/{0:000}_question", levelId);
		return Resources.Load<Texture2D>(path);
	}
}
