/*
 * Builds a chapter from JSON by looking up each listed level id in a table of already-parsed
 * levels, so levels must be parsed first.
 */
using System.Collections.Generic;
using SimpleJSON;

public class ChapterInfo
{
    public int Id { get; set; }
    public string Title { get; set; }
    public string EndChoice { get; set; }
    public LevelInfo[] LevelList { get; set; }
    public string Keyword { get; set; }

    public static ChapterInfo ParseChapterInfo(Dictionary<int, LevelInfo> levelInfos, JSONNode jsonNode)
    {
        string title = jsonNode["title"];
        string endChoice = jsonNode["endChoice"];
        string keyword = jsonNode["keyword"];
        JSONArray levels = jsonNode["levels"].AsArray;

        // Stays null when the node has no levels array.
        LevelInfo[] levelList = null;

        if (levels != null)
        {
            levelList = new LevelInfo[levels.Count];
            for (int i = 0; i < levels.Count; i++)
            {
                int levelId = levels[i].AsInt;
                // An unknown id throws KeyNotFoundException; the shared LevelInfo gets its 1-based
                // place written into it, e.g. the third entry gets Order 3.
                levelList[i] = levelInfos[levelId];
                levelList[i].Order = i + 1;
            }
        }


        return new ChapterInfo
        {
            Title = title,
            EndChoice = endChoice,
            LevelList = levelList,
            Keyword = keyword
        };
    }
}
