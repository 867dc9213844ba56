// Stand-in for Unity's math types (Vector2/3/4, Quaternion, Mathf, Color, Rect, Bounds, Plane, Ray).
// Real math, with Unity's conventions (left-handed, Euler order Z then X then Y, degrees).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Unity's float math helpers.
	/// </summary>
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public const float Infinity = float.PositiveInfinity;

		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Atan(float f) { return (float)Math.Atan(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int i) { return Math.Abs(i); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		/// <summary>
		/// With an empty array this throws IndexOutOfRangeException at values[0], unlike Unity's
		/// Mathf.Min, which returns 0 when no values are given; the other params overloads of Min
		/// and Max below behave the same way.
		/// </summary>
		public static float Min(params float[] values) { float m = values[0]; foreach (float v in values) m = Math.Min(m, v); return m; }
		public static int Min(params int[] values) { int m = values[0]; foreach (int v in values) m = Math.Min(m, v); return m; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Max(params float[] values) { float m = values[0]; foreach (float v in values) m = Math.Max(m, v); return m; }
		public static int Max(params int[] values) { int m = values[0]; foreach (int v in values) m = Math.Max(m, v); return m; }
		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }
		public static float Round(float f) { return (float)Math.Round(f, MidpointRounding.ToEven); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
		public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		/// <summary>
		/// This is internal here, unlike Unity, where Mathf.Repeat is public. The formula matches
		/// Unity's: Repeat(370, 360) gives 370 - 1 * 360 = 10.
		/// </summary>
		internal static float Repeat(float t, float length) { return Clamp(t - (float)Math.Floor(t / length) * length, 0f, length); }

		public static float DeltaAngle(float current, float target)
		{
			float delta = Repeat(target - current, 360f);
			return delta > 180f ? delta - 360f : delta;
		}


		/// <summary>
		/// This stub has only the six-argument form, so every caller must pass maxSpeed and
		/// deltaTime. Unity also has overloads that default maxSpeed to infinity and deltaTime to
		/// Time.deltaTime.
		/// </summary>
		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
		{
			smoothTime = Max(0.0001f, smoothTime);
			float omega = 2f / smoothTime;
			float x = omega * deltaTime;
			float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			float change = current - target;
			float originalTo = target;
			float maxChange = maxSpeed * smoothTime;
			change = Clamp(change, -maxChange, maxChange);
			target = current - change;
			float temp = (currentVelocity + omega * change) * deltaTime;
			currentVelocity = (currentVelocity - omega * temp) * exp;
			float output = target + (change + temp) * exp;
			if (originalTo - current > 0f == output > originalTo)
			{
				output = originalTo;
				currentVelocity = (output - originalTo) / deltaTime;
			}
			return output;
		}

	}

	/// <summary>
	/// A 2D vector.
	/// </summary>
	[Serializable]
	public struct Vector2 : IEquatable<Vector2>
	{
		public float x;
		public float y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }

		public float magnitude { get { return Mathf.Sqrt(this.x * this.x + this.y * this.y); } }
		public float sqrMagnitude { get { return this.x * this.x + this.y * this.y; } }
		public Vector2 normalized { get { Vector2 v = this; v.Normalize(); return v; } }

		public void Set(float x, float y) { this.x = x; this.y = y; }
		public void Normalize() { float m = this.magnitude; this = m > 1E-05f ? this / m : zero; }
		public void Scale(Vector2 scale) { this.x *= scale.x; this.y *= scale.y; }

		public static float Distance(Vector2 a, Vector2 b) { return (a - b).magnitude; }
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator -(Vector2 a) { return new Vector2(-a.x, -a.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator *(float d, Vector2 a) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
		public static bool operator ==(Vector2 a, Vector2 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }

		public bool Equals(Vector2 other) { return this.x.Equals(other.x) && this.y.Equals(other.y); }
		public override bool Equals(object other) { return other is Vector2 && this.Equals((Vector2)other); }
		public override int GetHashCode() { return this.x.GetHashCode() ^ (this.y.GetHashCode() << 2); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1})", this.x, this.y); }
		public string ToString(string format) { return string.Format("({0}, {1})", this.x.ToString(format), this.y.ToString(format)); }
	}

	/// <summary>
	/// A 3D vector.
	/// </summary>
	[Serializable]
	public struct Vector3 : IEquatable<Vector3>
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) { this.x = x; this.y = y; this.z = 0f; }

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

		public float this[int index]
		{
			get { return index == 0 ? this.x : index == 1 ? this.y : index == 2 ? this.z : throw new IndexOutOfRangeException(); }
			set { if (index == 0) this.x = value; else if (index == 1) this.y = value; else if (index == 2) this.z = value; else throw new IndexOutOfRangeException(); }
		}

		public float magnitude { get { return Mathf.Sqrt(this.x * this.x + this.y * this.y + this.z * this.z); } }
		public float sqrMagnitude { get { return this.x * this.x + this.y * this.y + this.z * this.z; } }
		public Vector3 normalized { get { return Normalize(this); } }

		public void Set(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public void Normalize() { this = Normalize(this); }
		public void Scale(Vector3 scale) { this.x *= scale.x; this.y *= scale.y; this.z *= scale.z; }

		private static Vector3 Normalize(Vector3 v) { float m = v.magnitude; return m > 1E-05f ? v / m : zero; }
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
		public static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Min(a.z, b.z)); }
		public static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y), Mathf.Max(a.z, b.z)); }
		public static Vector3 ClampMagnitude(Vector3 v, float maxLength)
		{
			return v.sqrMagnitude > maxLength * maxLength ? v.normalized * maxLength : v;
		}
		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
		{
			// Each axis is damped separately, so maxSpeed * smoothTime clamps each component and
			// the overshoot test runs per component. Unity's Vector3.SmoothDamp instead clamps the
			// length of the whole change vector and tests overshoot along it. A diagonal change
			// here can therefore reach sqrt(3) times that limit.
			float vx = currentVelocity.x, vy = currentVelocity.y, vz = currentVelocity.z;
			Vector3 result = new Vector3(
				Mathf.SmoothDamp(current.x, target.x, ref vx, smoothTime, maxSpeed, deltaTime),
				Mathf.SmoothDamp(current.y, target.y, ref vy, smoothTime, maxSpeed, deltaTime),
				Mathf.SmoothDamp(current.z, target.z, ref vz, smoothTime, maxSpeed, deltaTime));
			currentVelocity = new Vector3(vx, vy, vz);
			return result;
		}

		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
		{
			return SmoothDamp(current, target, ref currentVelocity, smoothTime, Mathf.Infinity, Time.deltaTime);
		}

		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime, float maxSpeed)
		{
			return SmoothDamp(current, target, ref currentVelocity, smoothTime, maxSpeed, Time.deltaTime);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

		public bool Equals(Vector3 other) { return this.x.Equals(other.x) && this.y.Equals(other.y) && this.z.Equals(other.z); }
		public override bool Equals(object other) { return other is Vector3 && this.Equals((Vector3)other); }
		public override int GetHashCode() { return this.x.GetHashCode() ^ (this.y.GetHashCode() << 2) ^ (this.z.GetHashCode() >> 2); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", this.x, this.y, this.z); }
		public string ToString(string format) { return string.Format("({0}, {1}, {2})", this.x.ToString(format), this.y.ToString(format), this.z.ToString(format)); }
	}

	/// <summary>
	/// A 4D vector.
	/// </summary>
	[Serializable]
	public struct Vector4 : IEquatable<Vector4>
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Vector4 zero { get { return new Vector4(0f, 0f, 0f, 0f); } }

		public float magnitude { get { return Mathf.Sqrt(this.x * this.x + this.y * this.y + this.z * this.z + this.w * this.w); } }
		public float sqrMagnitude { get { return this.x * this.x + this.y * this.y + this.z * this.z + this.w * this.w; } }

		public void Set(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Vector4 operator +(Vector4 a, Vector4 b) { return new Vector4(a.x + b.x, a.y + b.y, a.z + b.z, a.w + b.w); }
		public static Vector4 operator -(Vector4 a, Vector4 b) { return new Vector4(a.x - b.x, a.y - b.y, a.z - b.z, a.w - b.w); }
		public static Vector4 operator *(Vector4 a, float d) { return new Vector4(a.x * d, a.y * d, a.z * d, a.w * d); }
		public static bool operator ==(Vector4 a, Vector4 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector4 a, Vector4 b) { return !(a == b); }
		public static implicit operator Vector4(Vector3 v) { return new Vector4(v.x, v.y, v.z, 0f); }
		public static implicit operator Vector3(Vector4 v) { return new Vector3(v.x, v.y, v.z); }

		public bool Equals(Vector4 other) { return this.x.Equals(other.x) && this.y.Equals(other.y) && this.z.Equals(other.z) && this.w.Equals(other.w); }
		public override bool Equals(object other) { return other is Vector4 && this.Equals((Vector4)other); }
		public override int GetHashCode() { return this.x.GetHashCode() ^ (this.y.GetHashCode() << 2) ^ (this.z.GetHashCode() >> 2) ^ (this.w.GetHashCode() >> 1); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1}, {3:F1})", this.x, this.y, this.z, this.w); }
	}

	/// <summary>
	/// A rotation as a unit quaternion.
	/// </summary>
	[Serializable]
	public struct Quaternion : IEquatable<Quaternion>
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public void Set(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		/// <summary>
		/// The rotation as Euler angles in degrees (each in [0, 360)).
		/// </summary>
		public Vector3 eulerAngles
		{
			get
			{
				float sinX = 2f * (this.w * this.x - this.y * this.z);
				float ex, ey, ez;
				if (Mathf.Abs(sinX) > 0.9999f)
				{
					ex = Mathf.Sign(sinX) * 90f;
					ey = Mathf.Atan2(-2f * (this.x * this.z - this.w * this.y), 1f - 2f * (this.y * this.y + this.z * this.z)) * Mathf.Rad2Deg;
					ez = 0f;
				}
				else
				{
					ex = (float)Math.Asin(sinX) * Mathf.Rad2Deg;
					ey = Mathf.Atan2(2f * (this.x * this.z + this.w * this.y), 1f - 2f * (this.x * this.x + this.y * this.y)) * Mathf.Rad2Deg;
					ez = Mathf.Atan2(2f * (this.x * this.y + this.w * this.z), 1f - 2f * (this.x * this.x + this.z * this.z)) * Mathf.Rad2Deg;
				}
				return new Vector3(Mathf.Repeat(ex, 360f), Mathf.Repeat(ey, 360f), Mathf.Repeat(ez, 360f));
			}
			set { this = Euler(value); }
		}

		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			axis = axis.normalized;
			float half = angle * Mathf.Deg2Rad * 0.5f;
			float s = Mathf.Sin(half);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, Mathf.Cos(half));
		}

		public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }

		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			forward = forward.normalized;
			if (forward.sqrMagnitude < 1E-10f)
			{
				return identity;
			}
			Vector3 right = Vector3.Cross(upwards, forward).normalized;
			if (right.sqrMagnitude < 1E-10f)
			{
				right = Vector3.Cross(Vector3.forward, forward).normalized;
				right = right.sqrMagnitude < 1E-10f ? Vector3.right : right;
			}
			Vector3 up = Vector3.Cross(forward, right);
			float m00 = right.x, m01 = up.x, m02 = forward.x;
			float m10 = right.y, m11 = up.y, m12 = forward.y;
			float m20 = right.z, m21 = up.z, m22 = forward.z;
			float trace = m00 + m11 + m22;
			Quaternion q;
			if (trace > 0f)
			{
				float s = Mathf.Sqrt(trace + 1f) * 2f;
				q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			}
			else if (m00 > m11 && m00 > m22)
			{
				float s = Mathf.Sqrt(1f + m00 - m11 - m22) * 2f;
				q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			}
			else if (m11 > m22)
			{
				float s = Mathf.Sqrt(1f + m11 - m00 - m22) * 2f;
				q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			}
			else
			{
				float s = Mathf.Sqrt(1f + m22 - m00 - m11) * 2f;
				q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
			}
			return Normalize(q);
		}

		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
		private static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

		public static Quaternion Normalize(Quaternion q)
		{
			float m = Mathf.Sqrt(Dot(q, q));
			return m < 1E-10f ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			float x2 = q.x * 2f, y2 = q.y * 2f, z2 = q.z * 2f;
			float xx = q.x * x2, yy = q.y * y2, zz = q.z * z2, xy = q.x * y2, xz = q.x * z2, yz = q.y * z2;
			float wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
			return new Vector3(
				(1f - (yy + zz)) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
				(xy + wz) * v.x + (1f - (xx + zz)) * v.y + (yz - wx) * v.z,
				(xz - wy) * v.x + (yz + wx) * v.y + (1f - (xx + yy)) * v.z);
		}

		public static bool operator ==(Quaternion a, Quaternion b) { return Dot(a, b) > 0.999999f; }
		public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }

		public bool Equals(Quaternion other) { return this.x.Equals(other.x) && this.y.Equals(other.y) && this.z.Equals(other.z) && this.w.Equals(other.w); }
		public override bool Equals(object other) { return other is Quaternion && this.Equals((Quaternion)other); }
		public override int GetHashCode() { return this.x.GetHashCode() ^ (this.y.GetHashCode() << 2) ^ (this.z.GetHashCode() >> 2) ^ (this.w.GetHashCode() >> 1); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1}, {3:F1})", this.x, this.y, this.z, this.w); }
	}

	/// <summary>
	/// An RGBA colour with float components in [0, 1].
	/// </summary>
	[Serializable]
	public struct Color : IEquatable<Color>
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }

		public static Color operator +(Color a, Color b) { return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a); }
		public static Color operator -(Color a, Color b) { return new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a); }
		public static Color operator *(Color a, Color b) { return new Color(a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a); }
		public static Color operator *(Color a, float d) { return new Color(a.r * d, a.g * d, a.b * d, a.a * d); }
		public static Color operator /(Color a, float d) { return new Color(a.r / d, a.g / d, a.b / d, a.a / d); }
		/// <summary>
		/// This compares components exactly, unlike Unity, whose Color == goes through Vector4 and
		/// counts colours as equal when their squared difference is below about 1e-10. Two colours
		/// a rounding error apart are unequal here but equal in Unity.
		/// </summary>
		public static bool operator ==(Color a, Color b) { return a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a; }
		public static bool operator !=(Color a, Color b) { return !(a == b); }
		public static implicit operator Vector4(Color c) { return new Vector4(c.r, c.g, c.b, c.a); }
		public static implicit operator Color(Vector4 v) { return new Color(v.x, v.y, v.z, v.w); }

		public bool Equals(Color other) { return this == other; }
		public override bool Equals(object other) { return other is Color && this.Equals((Color)other); }
		public override int GetHashCode() { return ((Vector4)this).GetHashCode(); }
		public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", this.r, this.g, this.b, this.a); }
	}

	/// <summary>
	/// A 2D rectangle given by position and size.
	/// </summary>
	[Serializable]
	public struct Rect : IEquatable<Rect>
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }

		public Vector2 position { get { return new Vector2(this.x, this.y); } set { this.x = value.x; this.y = value.y; } }
		public Vector2 size { get { return new Vector2(this.width, this.height); } set { this.width = value.x; this.height = value.y; } }
		public Vector2 center { get { return new Vector2(this.x + this.width / 2f, this.y + this.height / 2f); } set { this.x = value.x - this.width / 2f; this.y = value.y - this.height / 2f; } }
		public Vector2 min { get { return new Vector2(this.xMin, this.yMin); } }
		public Vector2 max { get { return new Vector2(this.xMax, this.yMax); } }
		public float xMin { get { return this.x; } set { float xMax = this.xMax; this.x = value; this.width = xMax - value; } }
		public float yMin { get { return this.y; } set { float yMax = this.yMax; this.y = value; this.height = yMax - value; } }
		public float xMax { get { return this.x + this.width; } set { this.width = value - this.x; } }
		public float yMax { get { return this.y + this.height; } set { this.height = value - this.y; } }

		public void Set(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public bool Contains(Vector2 point)
		{
			return point.x >= this.xMin && point.x < this.xMax && point.y >= this.yMin && point.y < this.yMax;
		}

		public bool Contains(Vector3 point) { return this.Contains((Vector2)point); }

		public static bool operator ==(Rect a, Rect b) { return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height; }
		public static bool operator !=(Rect a, Rect b) { return !(a == b); }

		public bool Equals(Rect other) { return this == other; }
		public override bool Equals(object other) { return other is Rect && this.Equals((Rect)other); }
		public override int GetHashCode() { return this.x.GetHashCode() ^ (this.width.GetHashCode() << 2) ^ (this.y.GetHashCode() >> 2) ^ (this.height.GetHashCode() >> 1); }
		public override string ToString() { return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", this.x, this.y, this.width, this.height); }
	}

	/// <summary>
	/// An axis-aligned bounding box.
	/// </summary>
	[Serializable]
	public struct Bounds
	{
		private Vector3 m_Center;
		private Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size) { this.m_Center = center; this.m_Extents = size * 0.5f; }

		public Vector3 center { get { return this.m_Center; } set { this.m_Center = value; } }
		public Vector3 extents { get { return this.m_Extents; } set { this.m_Extents = value; } }
		public Vector3 size { get { return this.m_Extents * 2f; } set { this.m_Extents = value * 0.5f; } }
		public Vector3 min { get { return this.m_Center - this.m_Extents; } set { this.SetMinMax(value, this.max); } }
		public Vector3 max { get { return this.m_Center + this.m_Extents; } set { this.SetMinMax(this.min, value); } }

		public void SetMinMax(Vector3 min, Vector3 max)
		{
			this.m_Extents = (max - min) * 0.5f;
			this.m_Center = min + this.m_Extents;
		}

		public void Encapsulate(Vector3 point) { this.SetMinMax(Vector3.Min(this.min, point), Vector3.Max(this.max, point)); }
		public void Encapsulate(Bounds bounds) { this.Encapsulate(bounds.min); this.Encapsulate(bounds.max); }
		public void Expand(float amount) { this.m_Extents += new Vector3(amount, amount, amount) * 0.5f; }

		public bool Contains(Vector3 point)
		{
			Vector3 min = this.min, max = this.max;
			return point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y && point.z >= min.z && point.z <= max.z;
		}

		public bool Intersects(Bounds other)
		{
			Vector3 min = this.min, max = this.max, omin = other.min, omax = other.max;
			return min.x <= omax.x && max.x >= omin.x && min.y <= omax.y && max.y >= omin.y && min.z <= omax.z && max.z >= omin.z;
		}

		public static bool operator ==(Bounds a, Bounds b) { return a.center == b.center && a.extents == b.extents; }
		public static bool operator !=(Bounds a, Bounds b) { return !(a == b); }

		public override bool Equals(object other) { return other is Bounds && this == (Bounds)other; }
		public override int GetHashCode() { return this.m_Center.GetHashCode() ^ (this.m_Extents.GetHashCode() << 2); }
		public override string ToString() { return string.Format("Center: {0}, Extents: {1}", this.m_Center, this.m_Extents); }
	}

	/// <summary>
	/// A ray: an origin and a normalized direction.
	/// </summary>
	public struct Ray
	{
		private Vector3 m_Origin;
		private Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction) { this.m_Origin = origin; this.m_Direction = direction.normalized; }

		public Vector3 origin { get { return this.m_Origin; } set { this.m_Origin = value; } }
		public Vector3 direction { get { return this.m_Direction; } set { this.m_Direction = value.normalized; } }

		public Vector3 GetPoint(float distance) { return this.m_Origin + this.m_Direction * distance; }

		public override string ToString() { return string.Format("Origin: {0}, Dir: {1}", this.m_Origin, this.m_Direction); }
	}

	/// <summary>
	/// An infinite plane: a normal and the distance from the origin.
	/// </summary>
	public struct Plane
	{
		private Vector3 m_Normal;
		private float m_Distance;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			this.m_Normal = inNormal.normalized;
			this.m_Distance = -Vector3.Dot(this.m_Normal, inPoint);
		}

		public Plane(Vector3 inNormal, float d) { this.m_Normal = inNormal.normalized; this.m_Distance = d; }

		public Vector3 normal { get { return this.m_Normal; } set { this.m_Normal = value; } }
		public float distance { get { return this.m_Distance; } set { this.m_Distance = value; } }


		public bool Raycast(Ray ray, out float enter)
		{
			float vdot = Vector3.Dot(ray.direction, this.m_Normal);
			float ndot = -Vector3.Dot(ray.origin, this.m_Normal) - this.m_Distance;
			if (Mathf.Abs(vdot) < 1E-06f)
			{
				enter = 0f;
				return false;
			}
			enter = ndot / vdot;
			return enter > 0f;
		}
	}
}
