// Stand-in for UnityEngine's value types and maths (Vector2, Vector3, Color, Mathf, Random).
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero => new Vector2();

		/// <summary>
		/// Any index but 0 gives y; Unity throws for indexes other than 0 and 1.
		/// </summary>
		public float this[int index] => index == 0 ? x : y;

		public float magnitude => (float)Math.Sqrt(x * x + y * y);

		/// <summary>
		/// Only an exact zero length gives zero; Unity also returns zero for lengths at or below
		/// 1e-5.
		/// </summary>
		public Vector2 normalized => magnitude > 0 ? this * (1 / magnitude) : new Vector2();

		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);

		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);

		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);

		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

		public override string ToString() => $"({x:F2}, {y:F2})";
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color white => new Color(1, 1, 1);

		public static Color blue => new Color(0, 0, 1);

		public static Color green => new Color(0, 1, 0);

		public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
	}

	public static class Mathf
	{
		public const float Rad2Deg = (float)(180 / Math.PI);

		public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);

		public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);

		public static float Clamp01(float value) => Clamp(value, 0, 1);
	}

	public static class Random
	{
		static readonly System.Random s_Random = new System.Random();

		/// <summary>The int overload excludes max, as Unity's does.</summary>
		public static int Range(int minInclusive, int maxExclusive) => s_Random.Next(minInclusive, maxExclusive);
	}
}
