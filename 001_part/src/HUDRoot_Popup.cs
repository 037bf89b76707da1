using UnityEngine;

/// <summary>
/// Root the popups are parented to (NGUITools.AddChild_NoCreateObject).
/// </summary>
public class HUDRoot_Popup : MonoBehaviour {

	public static GameObject go;

	void Awake()
	{
		go = gameObject;
	}
}
