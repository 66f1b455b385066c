/*
 * Builds one chapter from a JSON node. Id is the 1-based position of the node. Each entry in
 * "levels" is a level id, which is looked up in the shared level dictionary, and that level gets
 * its 1-based Order within the chapter.
 */
using SimpleJSON;
using System.Collections.Generic;

public class NewModeChapterInfo
{
	public int Id { get; set; }
	public string Title { get; set; }
	public string Description { get; set; }
	public int StoryId { get; set; }
	public NewModeLevelInfo[] LevelList { get; set; }

	public static NewModeChapterInfo ParseChapterInfo(Dictionary<int, NewModeLevelInfo> levelInfos, JSONNode jsonNode, int index)
	{
		var id = index + 1;
		var title = (string)jsonNode["title"];
		var description = (string)jsonNode["description"];

		// storyId stays 0 when "story" is missing or not a number.
		int storyId = 0;
		if (jsonNode["story"].IsNumber)
		{
			storyId = jsonNode["story"].AsInt;
		}

		var levels = jsonNode["levels"].AsArray;
		NewModeLevelInfo[] levelList = null;
		// When "levels" is not an array, LevelList stays null.
		if (levels != null)
		{
			levelList = new NewModeLevelInfo[levels.Count];
			for (int j = 0; j < levels.Count; j++)
			{
				int levelId = levels[j].AsInt;
				// Throws KeyNotFoundException for an id not in levelInfos; the stored object
				// itself is modified, so Order reflects the last chapter that listed it.
				levelList[j] = levelInfos[levelId];
				levelList[j].Order = j + 1;
			}
		}
		return new NewModeChapterInfo()
		{
			Id = id,
			Title = title,
			Description = description,
			StoryId = storyId,
			LevelList = levelList
		};
	}
}
