/*
 * Loads a level's picture prefab from Resources and copies its id and in-chapter order from the
 * LevelInfo.
 */
using UnityEngine;

public class GameLevel
{
    public int Id { get; private set; }
    public int LevelOrder { get; private set; }
    public PictureArea PicturePrefab { get; private set; }

    public static GameLevel LoadLevel(ChapterInfo chapterInfo, LevelInfo levelInfo)
    {
        // Id 7 gives Levels/Picture_007.
        string path = string.Format("Levels/Picture_{0:000}", levelInfo.Id);

        var level = new GameLevel();
        level.Id = levelInfo.Id;
        level.LevelOrder = levelInfo.Order;
        level.PicturePrefab = Resources.Load<PictureArea>(path);

        // Hides the answer objects on the loaded prefab asset, so instances made from it start
        // hidden.
        foreach (var item in level.PicturePrefab.answerTransforms)
        {
            item.gameObject.SetActive(false);
        }
        return level;
    }
}
