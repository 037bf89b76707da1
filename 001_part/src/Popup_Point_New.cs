/*
 * Yes/no popup for the point shop with its own localized message. Awake picks the text by system
 * language, Yes requests the shop scene only once, and No closes the popup.
 */
using UnityEngine;

public class Popup_Point_New : MonoBehaviour {

	public UILabel label;
	bool move_scene_flag = false;
	// Use this for initialization
	void Awake () {

		// Text is assigned directly to the label instead of through SetText; any language not
		// listed, including English, falls to the final branch.
		if(Application.systemLanguage == SystemLanguage.Korean){
			label.text = "강해지고 싶다면 나의 손을 잡아라.";
		}else if(Application.systemLanguage == SystemLanguage.French){
			label.text = "Tiens ma main si tu veux être fort.";
		}else if(Application.systemLanguage == SystemLanguage.Russian){
			label.text = "Возьми меня за руку, если хочешь стать сильным.";
		}else if(Application.systemLanguage == SystemLanguage.Italian){
			label.text = "Tieni la mia mano se vuoi essere forte.";
		}else if(Application.systemLanguage == SystemLanguage.Spanish){
			label.text = "Agarra mi mano si quieres ser fuerte.";
		}else if(Application.systemLanguage == SystemLanguage.German){
			label.text = "Halte meine Hand wenn du stark sein möchtest.";
		}else if(Application.systemLanguage == SystemLanguage.Portuguese){
			label.text = "Segura a minha mão se queres ficar mais forte.";
		}else if(Application.systemLanguage == SystemLanguage.Turkish){
			label.text = "Eğer güçlü olmak istiyorsan, elimi tut.";
		}else if(Application.systemLanguage == SystemLanguage.Japanese){
			label.text = "あなたが強いようにしたい場合は、私の手を握ります。";
		}else if(Application.systemLanguage == SystemLanguage.Chinese){
			label.text = "如果你想要更強壯，請牽我的手";
		}else{
			label.text = "Hold my hand if you want to be strong.";
		}
	}
	
	public void Button_Yes(){
		// This guard ensures Move_Scene is sent at most once per popup instance, even if the
		// button is tapped repeatedly before the scene changes.
		if(move_scene_flag){
			return;
		}
		
		move_scene_flag = true;
		Camera.main.SendMessage("Move_Scene","4Force Online Shop Point",SendMessageOptions.DontRequireReceiver);
	}
	
	public void Button_No(){
		
		GameObject popup_info = GameObject.FindWithTag("Popup_Info");
		// The HUD and banner are restored only when no Popup_Info-tagged object is present;
		// otherwise they are left unchanged.
		if(popup_info == null){
			Camera.main.SendMessage("CharacterHUD_SetOnOff",true,SendMessageOptions.DontRequireReceiver);
			if(Admob.bannerView != null){
				Admob.bannerView.Show();
			}
		}
		DestroyImmediate(this.gameObject);
	}
	
	void Set_Label(string _text){
		label.text = _text;
	}
	
}
