// Stand-in for the Unity engine: vectors, rotations, colours and the maths helpers.
// Written from what the game's scripts and the example host call; it is not the engine itself.
using System;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0f, 0f, 0f);
		public float magnitude => (float)Math.Sqrt(Dot(this, this));
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0f, 1f);
		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

		/// <summary>A turn of angle degrees about axis.</summary>
		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			double half = angle * Math.PI / 360.0;
			Vector3 v = axis * (float)(Math.Sin(half) / axis.magnitude);
			return new Quaternion(v.x, v.y, v.z, (float)Math.Cos(half));
		}

		public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Quaternion turned = q * new Quaternion(v.x, v.y, v.z, 0f) * Inverse(q);
			return new Vector3(turned.x, turned.y, turned.z);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1f)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color red => new Color(1f, 0f, 0f);
		public static Color green => new Color(0f, 1f, 0f);
		public static Color blue => new Color(0f, 0f, 1f);
		public override string ToString() => $"RGBA({r:F2}, {g:F2}, {b:F2}, {a:F2})";
	}

	public static class Mathf
	{
		public const float Epsilon = float.Epsilon;
		public static float Clamp(float value, float min, float max) => Math.Max(min, Math.Min(max, value));
		public static int FloorToInt(float f) => (int)Math.Floor(f);
		/// <summary>
		/// Unity's Mathf.Repeat clamps its result to the range 0 to length, but this stub returns
		/// the raw t - floor(t / length) * length, which float rounding can leave just outside that
		/// range.
		/// </summary>
		public static float Repeat(float t, float length) => t - (float)Math.Floor(t / length) * length;
	}

	public static class Random
	{
		static System.Random generator = new System.Random();

		/// <summary>A float from min to max, both ends included.</summary>
		public static float Range(float min, float max) => min + (max - min) * (float)(generator.Next(int.MaxValue) / (double)(int.MaxValue - 1));

		/// <summary>An int from min up to max, max left out.</summary>
		public static int Range(int min, int max) => generator.Next(min, max);
	}
}
