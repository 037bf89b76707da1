// Stand-in for asset-store scripts: Swift Shadows (SwiftShadow, SS_ColorHSV, SS_CameraFade), the
// GrayscaleEffect image effect and the ExtraShaders_Dissolve shader driver. Nothing is drawn; the
// fade and the dissolve keep their timing.
using System;
using StandIns;
using UnityEngine;

public class SwiftShadow : MonoBehaviour
{
	public Transform LightSourceObject;
	public Color32 Color32 = new Color32(0, 0, 0, 255);
}

// A colour by hue (degrees, 0..360), saturation and value (0..1).
public class SS_ColorHSV
{
	float h, s, v;

	public SS_ColorHSV(float h, float s, float v) { this.h = h; this.s = s; this.v = v; }

	public Color ToColor()
	{
		float hue = ((h % 360f) + 360f) % 360f / 60f;
		float c = v * s, x = c * (1f - Math.Abs(hue % 2f - 1f)), m = v - c;
		float r = 0f, g = 0f, b = 0f;
		switch ((int)hue)
		{
			case 0: r = c; g = x; break;
			case 1: r = x; g = c; break;
			case 2: g = c; b = x; break;
			case 3: g = x; b = c; break;
			case 4: r = x; b = c; break;
			default: r = c; b = x; break;
		}
		return new Color(r + m, g + m, b + m, 1f);
	}
}

// A full-screen fade: recorded, and onFinish is called once delay + duration of game time passed,
// by a fader object that then removes itself.
public class SS_CameraFade : MonoBehaviour
{
	double end;
	Action onFinish;

	public static void StartAlphaFade(Color color, bool isFadeIn, float duration, float delay)
	{
		StartAlphaFade(color, isFadeIn, duration, delay, null);
	}

	public static void StartAlphaFade(Color color, bool isFadeIn, float duration, float delay, Action onFinish)
	{
		Host.Record("SS_CameraFade.StartAlphaFade", color, isFadeIn, duration, delay);
		var fade = new GameObject("SS_CameraFade").AddComponent<SS_CameraFade>();
		fade.end = Engine.time + delay + duration;
		fade.onFinish = onFinish;
	}

	void Update()
	{
		if (Engine.time < end - 1e-6) return;
		Destroy(gameObject);
		enabled = false;
		onFinish?.Invoke();
	}
}

public class GrayscaleEffect : MonoBehaviour
{
}

// While enabled, m_fTime (the dissolve's progress) rises with game time up to 1.
public class ExtraShaders_Dissolve : MonoBehaviour
{
	public float m_fTime;

	void Update() { m_fTime = Mathf.Min(1f, m_fTime + Time.deltaTime); }
}
