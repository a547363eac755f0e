// Stand-in for the Unity engine: Mathf, vectors, Quaternion, Matrix4x4 and colours with Unity's semantics.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int i) { return Math.Abs(i); }
		public static int Min(int a, int b) { return a < b ? a : b; }
		// Half to even, as Unity's Round.
		public static float Round(float f) { return (float)Math.Round(f); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static bool Approximately(float a, float b)
		{
			return Math.Abs(b - a) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8f);
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public void Set(float newX, float newY) { x = newX; y = newY; }
		// t is clamped to 0..1, so t >= 1 gives b exactly.
		public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
		{
			t = t < 0f ? 0f : t > 1f ? 1f : t;
			return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	}

	public struct Quaternion
	{
		/// <summary>
		/// Internal here, so only this assembly sees the components, unlike Unity, whose Quaternion
		/// exposes x, y, z and w as public fields.
		/// </summary>
		internal float x, y, z, w;

		public static Quaternion identity { get { return new Quaternion { w = 1f }; } }
	}

	public struct Matrix4x4
	{
		internal float m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33;

		public static Matrix4x4 identity { get { return new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f, m33 = 1f }; } }

		public void SetTRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			float xx = q.x * q.x, yy = q.y * q.y, zz = q.z * q.z, xy = q.x * q.y, xz = q.x * q.z, yz = q.y * q.z, wx = q.w * q.x, wy = q.w * q.y, wz = q.w * q.z;
			m00 = (1f - 2f * (yy + zz)) * s.x; m01 = 2f * (xy - wz) * s.y; m02 = 2f * (xz + wy) * s.z; m03 = pos.x;
			m10 = 2f * (xy + wz) * s.x; m11 = (1f - 2f * (xx + zz)) * s.y; m12 = 2f * (yz - wx) * s.z; m13 = pos.y;
			m20 = 2f * (xz - wy) * s.x; m21 = 2f * (yz + wx) * s.y; m22 = (1f - 2f * (xx + yy)) * s.z; m23 = pos.z;
			m30 = 0f; m31 = 0f; m32 = 0f; m33 = 1f;
		}
	}

	public struct Color
	{
		public float r, g, b;
		/// <summary>
		/// Alpha is internal here, unlike Unity, where Color.a is public like r, g and b.
		/// </summary>
		internal float a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
	}

	public struct Color32
	{
		/// <summary>
		/// Internal here; Unity's Color32 fields are public.
		/// </summary>
		internal byte r, g, b, a;

		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}
}
