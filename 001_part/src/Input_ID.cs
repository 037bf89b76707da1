/*
 * Stores a typed player ID in ObscuredPrefs under two keys suffixed with the current
 * CREATE_PLAYER_SAVE_POSITION slot. Start clears both slot keys and the unsuffixed USER_ID, so
 * nothing earlier survives a new entry; OnSubmit saves only a non-empty result.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Input_ID : MonoBehaviour
{
	UIInput mInput;
	UILabel input_label;

	#region Mono

	String_Replace _String_Replace;

	void Start()
	{
		ObscuredPrefs.SetString("USER_ID", "");

		mInput = GetComponent<UIInput>();
		input_label = GetComponentInChildren<UILabel>();

		int save_position = ObscuredPrefs.GetInt("CREATE_PLAYER_SAVE_POSITION");
		
		ObscuredPrefs.SetString("USER_ID_" + save_position, "");
		ObscuredPrefs.SetString("_USER_ID_" + save_position, "");
		
		_String_Replace = GetComponent<String_Replace>();
	}

	#endregion

	#region UI

	public void OnSubmit()
	{
		Debug.Log("mInput.value: " + mInput.value);
		
		string text = mInput.value;
		string textString = text.ToLower();
		
		// The lowercased copy is used only when String_Replace finds a match; otherwise the
		// original casing is saved.
		if(_String_Replace.Search_String(textString) == true)
		{
			text = _String_Replace.Replace_String(textString);
		}
		
		Debug.Log("text: " + text);

		if (!string.IsNullOrEmpty(text))
		{
			int save_position = ObscuredPrefs.GetInt("CREATE_PLAYER_SAVE_POSITION");
			
			ObscuredPrefs.SetString("USER_ID_" + save_position, text);
			ObscuredPrefs.SetString("_USER_ID_" + save_position, text);
		}
	}

	#endregion
}
