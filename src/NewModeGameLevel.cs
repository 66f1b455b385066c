/*
 * LoadLevel pairs a level's id and info with the picture prefab loaded for that id through
 * StoryAssetsManager.
 */
using UnityEngine;
// The data to run a game level.
public class NewModeGameLevel
{
	public int Id { get; private set; }
	public NewModeLevelInfo LevelInfo { get; private set; }
	public LevelArea PicturePrefab { get; private set; }
	public static NewModeGameLevel LoadLevel(NewModeLevelInfo levelInfo)
	{
		return new NewModeGameLevel()
		{
			Id = levelInfo.Id,
			LevelInfo = levelInfo,
			PicturePrefab = MonoSingleton<StoryAssetsManager>.Instance.GetNewModePictureAreaPrefab(levelInfo.Id)
		};
	}
}
