// Stand-in for UnityEngine.Color / Color32 / Rect (Unity engine maths), written for this project's scripts.
using System.Globalization;

namespace UnityEngine
{
	[System.Serializable]
	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = 1f;
		}

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
		// The engine's yellow is slightly warm rather than pure (1, 1, 0).
		public static Color yellow { get { return new Color(1f, 0.921568632f, 0.0156862754f, 1f); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }

		private static byte ToByte(float channel)
		{
			return (byte)System.Math.Round(Mathf.Clamp01(channel) * 255f);
		}

		public static implicit operator Color32(Color c)
		{
			return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
		}

		public static implicit operator Color(Color32 c)
		{
			return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}

	[System.Serializable]
	public struct Color32
	{
		public byte r;
		public byte g;
		public byte b;
		public byte a;

		public Color32(byte r, byte g, byte b, byte a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	[System.Serializable]
	public struct Rect
	{
		private float left;
		private float top;
		private float w;
		private float h;

		public Rect(float x, float y, float width, float height)
		{
			left = x;
			top = y;
			w = width;
			h = height;
		}

		public float x { get { return left; } set { left = value; } }
		public float y { get { return top; } set { top = value; } }
		public float width { get { return w; } set { w = value; } }
		public float height { get { return h; } set { h = value; } }

		// Moving a min edge keeps the opposite edge where it was.
		public float xMin
		{
			get { return left; }
			set { float right = xMax; left = value; w = right - left; }
		}

		public float yMin
		{
			get { return top; }
			set { float bottom = yMax; top = value; h = bottom - top; }
		}

		public float xMax
		{
			get { return left + w; }
			set { w = value - left; }
		}

		public float yMax
		{
			get { return top + h; }
			set { h = value - top; }
		}

		// Min edges are inside, max edges are not.
		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}
	}
}
