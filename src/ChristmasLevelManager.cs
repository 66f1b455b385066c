/// <summary>
/// Progress of the Christmas event levels; starts at its first chapter and level.
/// </summary>
public class ChristmasLevelManager
{
	private static ChristmasLevelManager _instance;

	private ChristmasLevelManager()
	{
		CurrentChapter = 1;
		CurrentLevel = 1;
	}

	public static ChristmasLevelManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ChristmasLevelManager();
			}
			return _instance;
		}
	}

	public int CurrentChapter { get; private set; }
	public int CurrentLevel { get; private set; }

	public ChristmasLevelInfo GetCurrentLevelInfo()
	{
		return new ChristmasLevelInfo(CurrentChapter, CurrentLevel);
	}
}
