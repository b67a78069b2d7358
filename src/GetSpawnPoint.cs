/*
 * Returns a fixed spawn position and a zero rotation, each stored in a one-element static array.
 */
using UnityEngine;

public class GetSpawnPoint
{
	private static Vector3[] points = new Vector3[1]
	{
		new Vector3(-8388.815f, 423.3f, -817.8778f)
	};

	private static Vector3[] rotations = new Vector3[1]
	{
		Vector3.zero
	};

	/// <summary>
	/// Always reads index 0, since each array holds exactly one entry.
	/// </summary>
	public static Vector3 GetPoint()
	{
		return points[0];
	}

	public static Vector3 GetRotation()
	{
		return rotations[0];
	}
}
