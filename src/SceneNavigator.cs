/// <summary>
/// Moves between the game's scenes through the transition overlay.
/// </summary>
public static class SceneNavigator
{
	/// <summary>
	/// Makes the level current, then opens it with the level transition, which shows its title.
	/// </summary>
	public static void GotoLevel(int chapter, int level)
	{
		LevelManager.Instance.SetCurrentLevel(chapter, level);
		TransitionHelper.Instance.DoTransitionForLevel("Level");
	}

	public static void GotoLevelList()
	{
		TransitionHelper.Instance.DoTransition("LevelList");
	}

	public static void GoHome()
	{
		TransitionHelper.Instance.DoTransition("Home");
	}

	/// <summary>
	/// Opens the hidden level that LevelManager has recorded (callers record it first).
	/// </summary>
	public static void GotoHiddenLevel()
	{
		TransitionHelper.Instance.DoTransition("NewModeLevel");
	}

	/// <summary>
	/// The Christmas scenes are not part of this build; the Christmas level manager already holds
	/// the level its caller passes.
	/// </summary>
	public static void GotoChristmasLevel(int chapter, int level)
	{
		TransitionHelper.Instance.DoTransition("ChristmasLevel");
	}

	public static void GoChristmasHome()
	{
		TransitionHelper.Instance.DoTransition("ChristmasHome");
	}
}
