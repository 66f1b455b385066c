/// <summary>
/// Level game kinds numbered from 1, so the default value zero matches no member.
/// </summary>
public enum LevelGameType
{
	TwoPicsMemory = 1,
	OnePicSelection,
	FindSomething
}
