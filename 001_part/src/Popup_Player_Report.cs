/*
 * Report popup in which two toggles set select_focus. Send messages the Player_Report-tagged
 * object with the matching request, resets it with Set_Init, then closes the popup.
 */
using UnityEngine;

public class Popup_Player_Report : MonoBehaviour {

	public int select_focus = 0;
	public UILabel label;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void Set_Label(string _text){
		label.text = _text;
	}

	public void UIToggle_0(){
		select_focus = 0;
	}
	
	public void UIToggle_1(){
		select_focus = 1;
	}

	public void Button_Send(){
		GameObject player_report = GameObject.FindWithTag("Player_Report");

		if(player_report){
			// Focus 0 requests Send_Report_Hack and focus 1 requests Send_Report_Kind; any other
			// value sends only Set_Init.
			if(select_focus == 0){
				player_report.SendMessage("Send_Report_Hack",SendMessageOptions.DontRequireReceiver);
			}else if(select_focus == 1){
				player_report.SendMessage("Send_Report_Kind",SendMessageOptions.DontRequireReceiver);
			}
			
			player_report.SendMessage("Set_Init",SendMessageOptions.DontRequireReceiver);
		}
		
		Button_Close();
	}

	public void Button_Close(){
		Camera.main.SendMessage("CharacterHUD_SetOnOff",true,SendMessageOptions.DontRequireReceiver);
		if(Admob.bannerView != null){
			Admob.bannerView.Show();
		}
		// The popup is destroyed last, after the HUD and any banner ad have been restored.
		DestroyImmediate(this.gameObject);
	}
}
