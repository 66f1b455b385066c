/*
 * Parses a level's id and clues from JSON; Order is written later when ChapterInfo places the
 * level in a chapter.
 */
using SimpleJSON;

public class LevelInfo
{
    public int Id { get; private set; }
    public int Order { get; set; }
    public Clue[] Clues { get; private set; }
    public AuthorInfo Author { get; set; }

    public static LevelInfo Parse(JSONNode node)
    {
        var id = node["id"].AsInt;
        var cluesNode = node["clues"].AsArray;
        // Clues keep the JSON array order, not their own order field.
        var clues = new Clue[cluesNode.Count];
        for (int i = 0; i < cluesNode.Count; i++)
        {
            var item = cluesNode[i];
            clues[i] = Clue.ParseClue(item);
        }

        return new LevelInfo
        {
            Id = id,
            Clues = clues,
        };
    }
}
