// Stand-in for UnityEngine.Vector3 / Vector2 (Unity engine maths), written for this project's scripts.
using System.Globalization;

namespace UnityEngine
{
	[System.Serializable]
	public struct Vector3
	{
		// Tolerance below which a vector counts as having no length.
		private const float LengthTolerance = 1e-5f;
		// Squared distance below which two vectors compare equal.
		private const float EqualityTolerance = 9.99999944E-11f;

		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		internal static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }

		public float sqrMagnitude
		{
			get { return x * x + y * y + z * z; }
		}

		public float magnitude
		{
			get { return (float)System.Math.Sqrt(x * x + y * y + z * z); }
		}

		public Vector3 normalized
		{
			get
			{
				float length = magnitude;
				if (length > LengthTolerance)
				{
					return this / length;
				}
				return zero;
			}
		}

		internal static float Dot(Vector3 a, Vector3 b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}

		internal static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(
				a.y * b.z - a.z * b.y,
				a.z * b.x - a.x * b.z,
				a.x * b.y - a.y * b.x);
		}

		public static float Distance(Vector3 a, Vector3 b)
		{
			return (a - b).magnitude;
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Vector3(
				a.x + (b.x - a.x) * t,
				a.y + (b.y - a.y) * t,
				a.z + (b.z - a.z) * t);
		}

		// Turns the direction of current towards target by at most maxRadiansDelta,
		// and moves its length towards target's length by at most maxMagnitudeDelta.
		public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
		{
			float currentLength = current.magnitude;
			float targetLength = target.magnitude;

			if (currentLength <= LengthTolerance || targetLength <= LengthTolerance)
			{
				// No meaningful direction on one side: just slide the point.
				return StepTowards(current, target, maxMagnitudeDelta);
			}

			Vector3 fromDir = current / currentLength;
			Vector3 toDir = target / targetLength;
			float newLength = StepScalar(currentLength, targetLength, maxMagnitudeDelta);

			float cos = Dot(fromDir, toDir);
			if (cos > 1f - LengthTolerance)
			{
				// Already pointing the same way.
				return StepTowards(current, target, maxMagnitudeDelta);
			}

			Vector3 axis;
			float between;
			if (cos < -1f + LengthTolerance)
			{
				// Opposite directions: any axis at right angles will do.
				axis = Cross(fromDir, right);
				if (axis.sqrMagnitude < 1e-6f)
				{
					axis = Cross(fromDir, up);
				}
				axis = axis.normalized;
				between = (float)System.Math.PI;
			}
			else
			{
				axis = Cross(fromDir, toDir).normalized;
				between = (float)System.Math.Acos(cos);
			}

			float turn = maxRadiansDelta < between ? maxRadiansDelta : between;
			Vector3 turned = Quaternion.AngleAxis(turn * Mathf.Rad2Deg, axis) * fromDir;
			return turned * newLength;
		}

		private static float StepScalar(float from, float to, float maxStep)
		{
			float gap = to - from;
			if (gap > 0f)
			{
				return from + (gap < maxStep ? gap : maxStep);
			}
			return from - (-gap < maxStep ? -gap : maxStep);
		}

		private static Vector3 StepTowards(Vector3 from, Vector3 to, float maxStep)
		{
			Vector3 gap = to - from;
			float length = gap.magnitude;
			if (length <= maxStep || length == 0f)
			{
				return to;
			}
			return from + gap / length * maxStep;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(Vector3 a, float d)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public static Vector3 operator *(float d, Vector3 a)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public static Vector3 operator /(Vector3 a, float d)
		{
			return new Vector3(a.x / d, a.y / d, a.z / d);
		}

		public static bool operator ==(Vector3 a, Vector3 b)
		{
			return (a - b).sqrMagnitude < EqualityTolerance;
		}

		public static bool operator !=(Vector3 a, Vector3 b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			if (!(other is Vector3))
			{
				return false;
			}
			Vector3 v = (Vector3)other;
			return x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
		}

		public override int GetHashCode()
		{
			return System.HashCode.Combine(x, y, z);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	[System.Serializable]
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		internal static Vector2 zero { get { return new Vector2(0f, 0f); } }

		public override bool Equals(object other)
		{
			if (!(other is Vector2))
			{
				return false;
			}
			Vector2 v = (Vector2)other;
			return x.Equals(v.x) && y.Equals(v.y);
		}

		public override int GetHashCode()
		{
			return System.HashCode.Combine(x, y);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
		}
	}
}
