/*
 * Geometry helpers: a random unit-length 2D direction, and the arc length between two points
 * measured over a sphere.
 */
using UnityEngine;

public static class MathHelper
{
	public static Vector2 RandomOnUnitCircle
	{
		get
		{
			Vector2 result;
			do
			{
				result = Random.insideUnitCircle;
			} while (result.sqrMagnitude == 0);
			return result.normalized;
		}
	}

	public static float DistanceOnSphere(Vector3 sphereCenter, float radius, Vector3 position1, Vector3 position2)
	{
		var directionToPosition1 = position1 - sphereCenter;
		var directionToPosition2 = position2 - sphereCenter;
		var angle = Vector3.Angle(directionToPosition1, directionToPosition2);
		// Arc length is the circumference times the angle over 360: radius 10 and 90 degrees give
		// about 15.7.
		return 2 * radius * Mathf.PI * angle / 360;
	}
}
