/*
 * Reads one level definition from JSON, including its clues, options, answer texts, answer index,
 * game type and keyword.
 */
using SimpleJSON;

// Json data for new mode level
public class NewModeLevelInfo
{
	public int Id { get; private set; }
	/// <summary>
	/// Parse does not set Order; chapter parsing assigns it.
	/// </summary>
	public int Order { get; set; }
	public Clue[] Clues { get; private set; }
	public string Tip { get; private set; }
	public string Question { get; private set; }
	public string KeyWord { get; private set; }
	public int Answer { get; private set; }
	public string[] AnswerText { get; private set; }
	public string[] Options { get; private set; }
	public LevelGameType GameType { get; private set; }
	public int StoryDuration { get; private set; }
	/// <summary>
	/// Parse does not set Author.
	/// </summary>
	public AuthorInfo Author { get; set; }

	public static NewModeLevelInfo Parse(JSONNode node)
	{
		int id = node["id"].AsInt;
		var gameType = (LevelGameType)node["type"].AsInt;
		// storyDuration defaults to 10 when missing or not a number.
		var storyDuration = node["storyDuration"].IsNumber ? node["storyDuration"].AsInt : 10;

		var clueNodes = node["clues"].AsArray;
		// Clue array sizes follow the JSON arrays, and each clue is parsed by Clue.ParseClue.
		var clues = new Clue[clueNodes.Count];
		for (int i = 0; i < clueNodes.Count; i++)
		{
			clues[i] = Clue.ParseClue(clueNodes[i]);
		}
		var options = node["options"].AsArray;
		var answerOptions = new string[options.Count];
		for (int i = 0; i < options.Count; i++)
		{
			// Each JSON element converts implicitly to its string value.
			answerOptions[i] = options[i];
		}
		var answerText = node["answerText"].AsArray;
		var answerStringArray = new string[answerText.Count];
		for(int i = 0; i < answerText.Count; i++)
		{
			answerStringArray[i] = answerText[i];
		}
		// Value returns the node's text rather than its JSON form.
		var keyword = node["keyword"].Value;
		return new NewModeLevelInfo()
		{
			Id = id,
			Clues = clues,
			Tip = node["tip"],
			Question = node["question"],
			Answer = node["answer"].AsInt,
			AnswerText = answerStringArray,
			Options = answerOptions,
			GameType = gameType,
			StoryDuration = storyDuration,
			KeyWord = keyword,
		};
	}
}
