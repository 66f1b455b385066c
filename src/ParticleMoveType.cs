/// <summary>
/// Six particle movement patterns, ranging from diagonal and circular paths to straight up or down.
/// </summary>
public enum ParticleMoveType
{
	LeftUp,
	LeftUpSmall,
	RightUpSmall,
	Circle,
	Up,
	Down
}
