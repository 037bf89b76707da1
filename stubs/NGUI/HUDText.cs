// Stand-in for the HUDText add-on of NGUI: HUDText (a floating label, with the game's additions
// Get_mList_Label/Set_mList_Label), HUDRoot (the HUD's root object) and UIFollowTarget (keeps a
// HUD object on a world target).
using UnityEngine;

public class HUDText : MonoBehaviour
{
	string mListLabel = "";

	public string Get_mList_Label() { return mListLabel; }

	public void Set_mList_Label(string text) { mListLabel = text ?? ""; }
}

public class HUDRoot : MonoBehaviour
{
	public static GameObject go = null;

	void Awake() { go = gameObject; }
}

public class UIFollowTarget : MonoBehaviour
{
	public Transform target;

	void LateUpdate()
	{
		if (target != null) transform.position = target.position;
	}
}
