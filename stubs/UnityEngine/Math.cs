// Stands in for Unity's math types: Vector2, Vector3, Color, Bounds, Mathf and Random.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 one => new Vector2(1, 1);

		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => a + (b - a) * Mathf.Clamp01(t);

		public static float Distance(Vector2 a, Vector2 b) => (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));

		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);

		// As in Unity: equal within a tiny distance.
		public static bool operator ==(Vector2 a, Vector2 b) => (a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) < 1e-10f;
		public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
		public override bool Equals(object other) => other is Vector2 v && x == v.x && y == v.y;
		public override int GetHashCode() => HashCode.Combine(x, y);

		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) { this.x = x; this.y = y; z = 0; }

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 down => new Vector3(0, -1, 0);

		/// <summary>
		/// Internal here, while Unity's sqrMagnitude and magnitude are public, so scripts outside
		/// this assembly cannot read them.
		/// </summary>
		internal float sqrMagnitude => x * x + y * y + z * z;
		internal float magnitude => (float)Math.Sqrt(sqrMagnitude);

		/// <summary>
		/// Internal here, unlike Unity's public Vector3.Scale.
		/// </summary>
		internal static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

		/// <summary>Turns the direction by the angle between them and blends the lengths.</summary>
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			float ma = a.magnitude, mb = b.magnitude;
			if (ma < 1e-6f || mb < 1e-6f) return a + (b - a) * t;
			Vector3 na = a / ma, nb = b / mb;
			float dot = Mathf.Clamp(na.x * nb.x + na.y * nb.y + na.z * nb.z, -1, 1);
			Vector3 across = nb - na * dot;
			float length = ma + (mb - ma) * t;
			if (across.magnitude < 1e-6f) return na * length;
			float angle = (float)Math.Acos(dot) * t;
			Vector3 dir = na * (float)Math.Cos(angle) + across / across.magnitude * (float)Math.Sin(angle);
			return dir * length;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

		// As in Unity: equal within a tiny distance.
		public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public override bool Equals(object other) => other is Vector3 v && x == v.x && y == v.y && z == v.z;
		public override int GetHashCode() => HashCode.Combine(x, y, z);

		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color white => new Color(1, 1, 1, 1);
		public static Color clear => new Color(0, 0, 0, 0);
		public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1);
		public static Color red => new Color(1, 0, 0, 1);

		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}
	}

	public struct Bounds
	{
		public Vector3 min { get; }
		public Vector3 max { get; }

		/// <summary>
		/// Internal here, unlike Unity's public Bounds constructor, so scripts cannot build a
		/// Bounds themselves.
		/// </summary>
		internal Bounds(Vector3 center, Vector3 size) { min = center - size / 2; max = center + size / 2; }
	}

	public static class Mathf
	{
		public static float Abs(float f) => Math.Abs(f);
		public static float Round(float f) => (float)Math.Round(f, MidpointRounding.ToEven);
		/// <summary>
		/// Clamp and Clamp01 are internal here, while Unity's are public.
		/// </summary>
		internal static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
		internal static float Clamp01(float value) => Clamp(value, 0, 1);

		/// <summary>Eases current toward target like a critically damped spring over about smoothTime seconds.</summary>
		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
		{
			float dt = Time.deltaTime;
			smoothTime = Math.Max(0.0001f, smoothTime);
			float omega = 2f / smoothTime;
			float x = omega * dt;
			float decay = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			float change = current - target;
			float temp = (currentVelocity + omega * change) * dt;
			currentVelocity = (currentVelocity - omega * temp) * decay;
			float output = target + (change + temp) * decay;
			if (target - current > 0 == output > target)
			{
				output = target;
				currentVelocity = (output - target) / dt;
			}
			return output;
		}
	}

	public static class Random
	{
		static readonly System.Random source = new System.Random();

		/// <summary>Between min and max, both included.</summary>
		public static float Range(float min, float max) => min + (float)source.NextDouble() * (max - min);

		/// <summary>From min up to, not including, max.</summary>
		public static int Range(int min, int max) => min < max ? source.Next(min, max) : min;
	}
}
