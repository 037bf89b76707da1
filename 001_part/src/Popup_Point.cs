/*
 * Confirmation popup that offers to move to the point shop. Awake sets a localized prompt based on
 * the system language, Yes asks the main camera to load the shop scene only once, and No closes
 * the popup.
 */
using UnityEngine;

public class Popup_Point : MonoBehaviour {

	public UILabel label;
	bool move_scene_flag = false;
	// Use this for initialization
	void Awake () {
		// Any language without its own branch gets the same English prompt as English; Thai and
		// Chinese share one branch.
		if(Application.systemLanguage == SystemLanguage.Korean){
			label.SetText("포인트 구매화면으로 이동하시겠습니까?");
		}else if(Application.systemLanguage == SystemLanguage.English){
			label.SetText("Would you like to move to the point purchase screen?");
		}else if(Application.systemLanguage == SystemLanguage.French){
			label.SetText("Cliquez sur l’onglet achat de points?");
		}else if(Application.systemLanguage == SystemLanguage.Russian){
			label.SetText("перейдете на экран для покупки очка?");
		}else if(Application.systemLanguage == SystemLanguage.Italian){
			label.SetText("Vorresti spostare allo schermo di acquisto?");
		}else if(Application.systemLanguage == SystemLanguage.Spanish){
			label.SetText("Desea ir a la pantalla de compra?");
		}else if(Application.systemLanguage == SystemLanguage.German){
			label.SetText("Wollen Sie Points kaufen?");
		}else if(Application.systemLanguage == SystemLanguage.Portuguese){
			label.SetText("Gostaria de ir para a tela de comprar pontos?");
		}else if(Application.systemLanguage == SystemLanguage.Turkish){
			label.SetText("puan satın almaya geçmek ister misiniz?");
		}else if(Application.systemLanguage == SystemLanguage.Thai || Application.systemLanguage == SystemLanguage.Chinese){
			label.SetText("要不要花錢買一些呢？");
		}else{
			label.SetText("Would you like to move to the point purchase screen?");
		}
	}

	public void Button_Yes(){
		// move_scene_flag stops repeated taps from sending Move_Scene more than once.
		if(move_scene_flag){
			return;
		}

		move_scene_flag = true;
		Camera.main.SendMessage("Move_Scene","4Force Online Shop Point",SendMessageOptions.DontRequireReceiver);
	}
	
	public void Button_No(){

		GameObject popup_info = GameObject.FindWithTag("Popup_Info");
		// While an object tagged Popup_Info exists, the HUD and banner are left unchanged;
		// otherwise closing this popup switches the HUD on and shows the banner.
		if(popup_info == null){
			Camera.main.SendMessage("CharacterHUD_SetOnOff",true,SendMessageOptions.DontRequireReceiver);
			if(Admob.bannerView != null){
				Admob.bannerView.Show();
			}
		}
		// DestroyImmediate removes the popup in the same frame, after the checks above.
		DestroyImmediate(this.gameObject);
	}
	
	void Set_Label(string _text){
		label.text = _text;
	}

}
