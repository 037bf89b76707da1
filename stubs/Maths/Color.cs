// Stand-in for UnityEngine.Color / Color32 / Rect (Unity engine maths), written for this project's scripts.
namespace UnityEngine
{
	[System.Serializable]
	public struct Color
	{
		internal float r;
		internal float g;
		internal float b;
		public float a;

		internal Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }

		private static byte ToByte(float channel)
		{
			return (byte)System.Math.Round(Mathf.Clamp01(channel) * 255f);
		}

		public static implicit operator Color32(Color c)
		{
			return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
		}
	}

	[System.Serializable]
	public struct Color32
	{
		internal byte r;
		internal byte g;
		internal byte b;
		public byte a;

		internal Color32(byte r, byte g, byte b, byte a)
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
	}
}
