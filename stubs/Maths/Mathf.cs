// Stand-in for UnityEngine.Mathf / UnityEngine.Random (Unity engine maths), written for this project's scripts.
namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)System.Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Epsilon = float.Epsilon;
		public const float Deg2Rad = (float)(System.Math.PI / 180.0);
		public const float Rad2Deg = (float)(180.0 / System.Math.PI);

		public static float Abs(float f) { return System.Math.Abs(f); }
		public static int Abs(int value) { return System.Math.Abs(value); }

		public static float Sin(float f) { return (float)System.Math.Sin(f); }
		public static float Cos(float f) { return (float)System.Math.Cos(f); }
		public static float Atan2(float y, float x) { return (float)System.Math.Atan2(y, x); }
		public static float Sqrt(float f) { return (float)System.Math.Sqrt(f); }
		public static float Pow(float f, float p) { return (float)System.Math.Pow(f, p); }

		public static float Floor(float f) { return (float)System.Math.Floor(f); }
		public static int FloorToInt(float f) { return (int)System.Math.Floor(f); }
		public static float Ceil(float f) { return (float)System.Math.Ceiling(f); }
		public static int CeilToInt(float f) { return (int)System.Math.Ceiling(f); }
		// Halves go to the even neighbour, as System.Math.Round does by default.
		public static float Round(float f) { return (float)System.Math.Round(f); }
		public static int RoundToInt(float f) { return (int)System.Math.Round(f); }

		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }

		public static float Clamp(float value, float min, float max)
		{
			if (value < min) return min;
			if (value > max) return max;
			return value;
		}

		public static int Clamp(int value, int min, int max)
		{
			if (value < min) return min;
			if (value > max) return max;
			return value;
		}

		public static float Clamp01(float value)
		{
			if (value < 0f) return 0f;
			if (value > 1f) return 1f;
			return value;
		}

		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * Clamp01(t);
		}

		// Like Lerp, but goes the short way round when the values are angles in degrees.
		public static float LerpAngle(float a, float b, float t)
		{
			return a + DeltaAngle(a, b) * Clamp01(t);
		}

		// Signed shortest difference in degrees from current to target, in -180..180.
		public static float DeltaAngle(float current, float target)
		{
			float delta = WrapTo360(target - current);
			if (delta > 180f)
			{
				delta -= 360f;
			}
			return delta;
		}

		private static float WrapTo360(float value)
		{
			float wrapped = value - Floor(value / 360f) * 360f;
			return Clamp(wrapped, 0f, 360f);
		}

		public static float MoveTowards(float current, float target, float maxDelta)
		{
			if (Abs(target - current) <= maxDelta)
			{
				return target;
			}
			return current + Sign(target - current) * maxDelta;
		}

		public static bool Approximately(float a, float b)
		{
			float scale = Max(Abs(a), Abs(b));
			return Abs(b - a) < Max(1e-6f * scale, Epsilon * 8f);
		}

		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }

		public static float Min(params float[] values)
		{
			if (values == null || values.Length == 0)
			{
				return 0f;
			}
			float best = values[0];
			for (int i = 1; i < values.Length; i++)
			{
				if (values[i] < best) best = values[i];
			}
			return best;
		}

		public static float Max(params float[] values)
		{
			if (values == null || values.Length == 0)
			{
				return 0f;
			}
			float best = values[0];
			for (int i = 1; i < values.Length; i++)
			{
				if (values[i] > best) best = values[i];
			}
			return best;
		}
	}

	public static class Random
	{
		// Steps used for value, so that both 0 and 1 can come out.
		private const int ValueSteps = 1 << 24;

		private static System.Random source = new System.Random(0);

		// Starts the sequence again from the given seed (used by the host's reset).
		internal static void Seed(int seed)
		{
			source = new System.Random(seed);
		}

		// Between 0 and 1, both ends included.
		public static float value
		{
			get { return source.Next(0, ValueSteps + 1) / (float)ValueSteps; }
		}

		// min included, max excluded; gives min when the range is empty.
		public static int Range(int min, int max)
		{
			if (max <= min)
			{
				return min;
			}
			return source.Next(min, max);
		}

		// Both ends included.
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		public static int RandomRange(int min, int max)
		{
			return Range(min, max);
		}

		public static float RandomRange(float min, float max)
		{
			return Range(min, max);
		}

		// A point inside (or on) the sphere of radius 1.
		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (p.sqrMagnitude <= 1f)
					{
						return p;
					}
				}
			}
		}

		// A direction of length 1.
		public static Vector3 onUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 p = insideUnitSphere;
					float length = p.magnitude;
					if (length > 1e-4f)
					{
						return p / length;
					}
				}
			}
		}
	}
}
