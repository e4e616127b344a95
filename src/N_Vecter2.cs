using UnityEngine;

public static class N_Vecter2
{
	/// <summary>
	/// Direction from from to to in radians, -PI to PI: 0 is right, PI/2 is up.
	/// </summary>
	public static float GetRad(Vector2 from, Vector2 to)
	{
		return Mathf.Atan2(to.y - from.y, to.x - from.x);
	}
}
