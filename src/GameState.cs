/// <summary>
/// Three game states. Ready is zero, so it is the default.
/// </summary>
public enum GameState
{
	Ready,
	Pause,
	GameOver
}
