using UnityEngine;

/// <summary>
/// Raid outcome popup (Notice/Popup_Raid), filled by Raid_manager.
/// </summary>
public class Popup_Raid_Result : MonoBehaviour {

	public UILabel label_title;
	public UILabel label_message;

	public void Set_Init(bool win, string message = null)
	{
		Debug.Log("Popup_Raid_Result: " + win + " " + message);

		label_title.text = win ? "VICTORY" : "DEFEAT";

		if(message != null)
		{
			label_message.text = message;
		}
	}
}
