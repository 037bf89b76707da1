// Stand-in for UnityEngine.Quaternion (Unity engine maths), written for this project's scripts.
using System.Globalization;

namespace UnityEngine
{
	// Left-handed, Y up, Z forward. Euler angles are in degrees and are applied
	// Z first, then X, then Y (q = qY * qX * qZ).
	[System.Serializable]
	public struct Quaternion
	{
		private const double DegToRad = System.Math.PI / 180.0;
		private const double RadToDeg = 180.0 / System.Math.PI;

		internal float x;
		internal float y;
		internal float z;
		internal float w;

		internal Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		internal static Quaternion Euler(float x, float y, float z)
		{
			Quaternion aroundX = AxisRotation(x, 1, 0, 0);
			Quaternion aroundY = AxisRotation(y, 0, 1, 0);
			Quaternion aroundZ = AxisRotation(z, 0, 0, 1);
			return aroundY * aroundX * aroundZ;
		}

		internal static Quaternion Euler(Vector3 euler)
		{
			return Euler(euler.x, euler.y, euler.z);
		}

		private static Quaternion AxisRotation(float degrees, int ax, int ay, int az)
		{
			double half = degrees * DegToRad * 0.5;
			float s = (float)System.Math.Sin(half);
			return new Quaternion(s * ax, s * ay, s * az, (float)System.Math.Cos(half));
		}

		internal Vector3 eulerAngles
		{
			get
			{
				double qx = x, qy = y, qz = z, qw = w;
				double lenSq = qx * qx + qy * qy + qz * qz + qw * qw;
				if (lenSq < 1e-20)
				{
					return Vector3.zero;
				}
				double s = 2.0 / lenSq;
				// Entries of the rotation matrix R = Ry * Rx * Rz that the angles are read from.
				double m00 = 1.0 - s * (qy * qy + qz * qz);
				double m02 = s * (qx * qz + qy * qw);
				double m10 = s * (qx * qy + qz * qw);
				double m11 = 1.0 - s * (qx * qx + qz * qz);
				double m12 = s * (qy * qz - qx * qw);
				double m20 = s * (qx * qz - qy * qw);
				double m22 = 1.0 - s * (qx * qx + qy * qy);

				double sinPitch = -m12;
				if (sinPitch > 1.0) sinPitch = 1.0;
				if (sinPitch < -1.0) sinPitch = -1.0;
				double pitch = System.Math.Asin(sinPitch);
				double yaw;
				double roll;
				if (System.Math.Abs(sinPitch) < 0.999999)
				{
					yaw = System.Math.Atan2(m02, m22);
					roll = System.Math.Atan2(m10, m11);
				}
				else
				{
					// Looking straight up or down: yaw and roll share an axis, put it all in yaw.
					roll = 0.0;
					yaw = System.Math.Atan2(-m20, m00);
				}
				return new Vector3(
					WrapDegrees(pitch * RadToDeg),
					WrapDegrees(yaw * RadToDeg),
					WrapDegrees(roll * RadToDeg));
			}
		}

		private static float WrapDegrees(double degrees)
		{
			double wrapped = degrees % 360.0;
			if (wrapped < 0.0)
			{
				wrapped += 360.0;
			}
			// Adding zero turns a negative zero into a plain zero.
			wrapped += 0.0;
			float result = (float)wrapped;
			if (result >= 360f)
			{
				result = 0f;
			}
			return result;
		}

		internal static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			double length = System.Math.Sqrt((double)axis.x * axis.x + (double)axis.y * axis.y + (double)axis.z * axis.z);
			if (length < 1e-6)
			{
				return identity;
			}
			double half = angle * DegToRad * 0.5;
			double s = System.Math.Sin(half) / length;
			return new Quaternion(
				(float)(axis.x * s),
				(float)(axis.y * s),
				(float)(axis.z * s),
				(float)System.Math.Cos(half));
		}

		public static Quaternion LookRotation(Vector3 forward)
		{
			return LookRotation(forward, Vector3.up);
		}

		static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 ahead = forward.normalized;
			// A zero forward gives identity with no message. Unity also gives identity but logs
			// that the look rotation viewing vector is zero.
			if (ahead.sqrMagnitude < 1e-10f)
			{
				return identity;
			}
			Vector3 side = Vector3.Cross(upwards, ahead);
			float sideLength = side.magnitude;
			if (sideLength < 1e-6f)
			{
				// Up is parallel to forward: take the smallest turn from +Z instead.
				return TurnFromForward(ahead);
			}
			side = side / sideLength;
			Vector3 top = Vector3.Cross(ahead, side);
			return FromBasis(side, top, ahead);
		}

		// Smallest rotation that carries +Z onto the given unit direction.
		private static Quaternion TurnFromForward(Vector3 dir)
		{
			Vector3 ahead = Vector3.forward;
			float cos = Vector3.Dot(ahead, dir);
			if (cos > 0.999999f)
			{
				return identity;
			}
			if (cos < -0.999999f)
			{
				return new Quaternion(0f, 1f, 0f, 0f);
			}
			Vector3 axis = Vector3.Cross(ahead, dir);
			return Normalised(new Quaternion(axis.x, axis.y, axis.z, 1f + cos));
		}

		// Quaternion for the rotation whose matrix has the given columns.
		private static Quaternion FromBasis(Vector3 c0, Vector3 c1, Vector3 c2)
		{
			double m00 = c0.x, m10 = c0.y, m20 = c0.z;
			double m01 = c1.x, m11 = c1.y, m21 = c1.z;
			double m02 = c2.x, m12 = c2.y, m22 = c2.z;
			double trace = m00 + m11 + m22;
			double qx, qy, qz, qw;
			if (trace > 0.0)
			{
				double k = System.Math.Sqrt(trace + 1.0) * 2.0;
				qw = 0.25 * k;
				qx = (m21 - m12) / k;
				qy = (m02 - m20) / k;
				qz = (m10 - m01) / k;
			}
			else if (m00 > m11 && m00 > m22)
			{
				double k = System.Math.Sqrt(1.0 + m00 - m11 - m22) * 2.0;
				qw = (m21 - m12) / k;
				qx = 0.25 * k;
				qy = (m01 + m10) / k;
				qz = (m02 + m20) / k;
			}
			else if (m11 > m22)
			{
				double k = System.Math.Sqrt(1.0 + m11 - m00 - m22) * 2.0;
				qw = (m02 - m20) / k;
				qx = (m01 + m10) / k;
				qy = 0.25 * k;
				qz = (m12 + m21) / k;
			}
			else
			{
				double k = System.Math.Sqrt(1.0 + m22 - m00 - m11) * 2.0;
				qw = (m10 - m01) / k;
				qx = (m02 + m20) / k;
				qy = (m12 + m21) / k;
				qz = 0.25 * k;
			}
			return Normalised(new Quaternion((float)qx, (float)qy, (float)qz, (float)qw));
		}

		private static Quaternion Normalised(Quaternion q)
		{
			double length = System.Math.Sqrt(Dot(q, q));
			if (length < 1e-10)
			{
				return identity;
			}
			return new Quaternion(
				(float)(q.x / length),
				(float)(q.y / length),
				(float)(q.z / length),
				(float)(q.w / length));
		}

		private static double Dot(Quaternion a, Quaternion b)
		{
			return (double)a.x * b.x + (double)a.y * b.y + (double)a.z * b.z + (double)a.w * b.w;
		}

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			if (Dot(a, b) < 0.0)
			{
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			}
			return Normalised(new Quaternion(
				a.x + (b.x - a.x) * t,
				a.y + (b.y - a.y) * t,
				a.z + (b.z - a.z) * t,
				a.w + (b.w - a.w) * t));
		}

		internal static Quaternion Inverse(Quaternion q)
		{
			double lenSq = Dot(q, q);
			if (lenSq < 1e-20)
			{
				return identity;
			}
			return new Quaternion(
				(float)(-q.x / lenSq),
				(float)(-q.y / lenSq),
				(float)(-q.z / lenSq),
				(float)(q.w / lenSq));
		}

		// Composition: (a * b) applies b first, then a.
		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			// v' = v + w*t + u x t, where u is the vector part and t = 2 (u x v).
			float tx = 2f * (q.y * v.z - q.z * v.y);
			float ty = 2f * (q.z * v.x - q.x * v.z);
			float tz = 2f * (q.x * v.y - q.y * v.x);
			return new Vector3(
				v.x + q.w * tx + (q.y * tz - q.z * ty),
				v.y + q.w * ty + (q.z * tx - q.x * tz),
				v.z + q.w * tz + (q.x * ty - q.y * tx));
		}

		public override bool Equals(object other)
		{
			if (!(other is Quaternion))
			{
				return false;
			}
			Quaternion q = (Quaternion)other;
			return x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w);
		}

		public override int GetHashCode()
		{
			return System.HashCode.Combine(x, y, z, w);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
		}
	}
}
