/// <summary>
/// Game play modes. Normal is the only member and has the value zero.
/// </summary>
public enum GamePlayMode
{
	Normal
}
