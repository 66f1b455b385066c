/// <summary>
/// A plain value type that pairs two integers, level and times.
/// </summary>
public struct AdMultipleInfo
{
	public int level;

	public int times;
}
