// Stand-in for the NGUI widgets the game uses (UILabel, UISprite, UISlider, UIToggle, UIInput,
// UIPopupList, TweenTransform, NGUITools), with the game's own additions UILabel.SetText and
// NGUITools.AddChild_NoCreateObject. Plain state holders: nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UILabel : MonoBehaviour
{
	string mText = "";

	public Color color = Color.white;

	public string text { get { return mText; } set { mText = value ?? ""; } }

	public void SetText(string value) { text = value; }
}

public class UISprite : MonoBehaviour
{
	public string spriteName = "";
	public Color color = Color.white;

	public float alpha { get { return color.a; } set { color.a = Mathf.Clamp01(value); } }
}

// value and sliderValue (the older name) are one value, kept within 0..1.
public class UISlider : MonoBehaviour
{
	float mValue = 1f;

	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
	public float sliderValue { set { this.value = value; } }
}

// A toggle not set by its start takes startsActive as its value then.
public class UIToggle : MonoBehaviour
{
	public bool startsActive;
	bool mValue;
	[NonSerialized] bool valueSet;

	public bool value { get { return mValue; } set { mValue = value; valueSet = true; } }

	void Start()
	{
		if (!valueSet) mValue = startsActive;
	}
}

public class UIInput : MonoBehaviour
{
	string mValue = "";

	public string value { get { return mValue; } set { mValue = value ?? ""; } }
}

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	string mValue = "";

	public string value { get { return mValue; } set { mValue = value; } }
}

public class TweenTransform : MonoBehaviour
{
	public Transform to;
}

public static class NGUITools
{
	// The game's addition: puts an existing object under parent at the parent's origin, on the
	// parent's layer, and returns it.
	public static GameObject AddChild_NoCreateObject(GameObject parent, GameObject child)
	{
		if (child == null) return null;
		var t = child.transform;
		t.SetParent(parent == null ? null : parent.transform, false);
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		if (parent != null) child.layer = parent.layer;
		return child;
	}
}
