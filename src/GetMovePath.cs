using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the curved paths that effects fly along with DOPath.
/// </summary>
public static class GetMovePath
{
	private const int PointCount = 10;

	/// <summary>
	/// Points of a quadratic curve from `from` to `to` whose control point is moved off the
	/// midpoint by the move type. Offsets scale with the distance, so the bend looks the same in
	/// any unit. The start point itself is left out, as DOPath starts from the current position;
	/// the last point is `to`.
	/// </summary>
	public static List<Vector3> GetDiamondMovePath(Vector3 from, Vector3 to, ParticleMoveType type)
	{
		Vector3 control = (from + to) / 2 + GetControlOffset(from, to, type);

		List<Vector3> path = new List<Vector3>();
		for (int i = 1; i <= PointCount; i++)
		{
			float t = (float)i / PointCount;
			float u = 1 - t;
			path.Add(u * u * from + 2 * u * t * control + t * t * to);
		}
		return path;
	}

	private static Vector3 GetControlOffset(Vector3 from, Vector3 to, ParticleMoveType type)
	{
		float distance = Vector2.Distance(from, to);
		switch (type)
		{
			case ParticleMoveType.LeftUp:
				return new Vector3(-0.5f, 0.5f) * distance;
			case ParticleMoveType.LeftUpSmall:
				return new Vector3(-0.2f, 0.2f) * distance;
			case ParticleMoveType.RightUpSmall:
				return new Vector3(0.2f, 0.2f) * distance;
			case ParticleMoveType.Up:
				return new Vector3(0, 0.5f) * distance;
			case ParticleMoveType.Down:
				return new Vector3(0, -0.5f) * distance;
			default:
				// Circle: a wide arc, bent to the left of the travel direction by as much as the
				// distance itself.
				Vector3 direction = to - from;
				return new Vector3(-direction.y, direction.x);
		}
	}
}
