/// <summary>
/// Where quitting the game leads: to the list or to home.
/// </summary>
public enum QuitGameTargetType
{
	GoToList,
	GoHome
}
