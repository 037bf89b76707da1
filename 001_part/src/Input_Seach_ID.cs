/*
 * On submit, lowercases the typed search ID and passes it through the sibling String_Replace when
 * Search_String reports a match, as Input_ID does.
 */
using UnityEngine;

public class Input_Seach_ID : MonoBehaviour
{
	UIInput mInput;
	UILabel input_label;

	#region Mono

	String_Replace _String_Replace;

	void Start()
	{
		mInput = GetComponent<UIInput>();
		input_label = GetComponentInChildren<UILabel>();

		_String_Replace = GetComponent<String_Replace>();
	}

	#endregion

	#region UI

	public void OnSubmit()
	{
		Debug.Log("mInput.value: " + mInput.value);
		
		string text = mInput.value;
		string textString = text.ToLower();
		
		if(_String_Replace.Search_String(textString) == true)
		{
			text = _String_Replace.Replace_String(textString);
		}
	}

	#endregion
}
