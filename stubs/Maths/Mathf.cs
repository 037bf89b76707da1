// Stand-in for UnityEngine.Mathf / UnityEngine.Random (Unity engine maths), written for this project's scripts.
namespace UnityEngine
{
	public static class Mathf
	{
		public const float Deg2Rad = (float)(System.Math.PI / 180.0);
		public const float Rad2Deg = (float)(180.0 / System.Math.PI);

		public static float Abs(float f) { return System.Math.Abs(f); }
		public static float Atan2(float y, float x) { return (float)System.Math.Atan2(y, x); }
		public static float Sqrt(float f) { return (float)System.Math.Sqrt(f); }

		// Halves go to the even neighbour, as System.Math.Round does by default.
		public static int RoundToInt(float f) { return (int)System.Math.Round(f); }

		public static float Clamp(float value, float min, float max)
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

		public static float Min(float a, float b) { return a < b ? a : b; }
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
