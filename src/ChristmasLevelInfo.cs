/// <summary>
/// A chapter and level pair of the Christmas event, fixed once built.
/// </summary>
public class ChristmasLevelInfo
{
	public ChristmasLevelInfo(int chapter, int level)
	{
		Chapter = chapter;
		Level = level;
	}

	public int Chapter { get; private set; }
	public int Level { get; private set; }
}
