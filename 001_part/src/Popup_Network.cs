/*
 * Shows a lost-connection dialog. On Start it closes the map, info and notice popups and any web
 * view, hides the HUD and ad banner, and sets a localized message. Yes reloads the current scene
 * and No returns to the start scene, both through a Move_Scene message to the camera. Each frame
 * the popup destroys itself once Photon reports a connection again.
 */
using UnityEngine;
 
public class Popup_Network : MonoBehaviour {

	public UILabel label = null;

	void Start () {
		//관련 창 닫기
		Destroy_Popup("Popup_Map");
		Destroy_Popup("Popup_Info");
		Destroy_Popup("Popup_Notice");
		// A web view object gets a Close message before it is destroyed.
		GameObject go_webview = GameObject.FindWithTag("WebView");
		if( go_webview )
		{
			go_webview.SendMessage("Close" , SendMessageOptions.DontRequireReceiver);
			Object.Destroy(go_webview);
			
		}
		Camera.main.SendMessage("CharacterHUD_SetOnOff", false, SendMessageOptions.DontRequireReceiver);
		if (Admob.bannerView != null)
			Admob.bannerView.Destroy();
		
		// The message is chosen by system language. Thai shares the Chinese text, and any other
		// language falls back to English.
		if (Application.systemLanguage == SystemLanguage.Korean)
		{
			label.SetText("네트워크 연결이 끊어졌습니다. 다시 연결하시겠습니까?");
		}
		else if (Application.systemLanguage == SystemLanguage.English)
		{
			label.SetText("The network connection has been lost. Would you like to reconnect?");
		}
		else if (Application.systemLanguage == SystemLanguage.French)
		{
			label.SetText("Vous avez perdu votre connexion réseau. Souhaitez-vous vous connecter à nouveau?");
		}
		else if (Application.systemLanguage == SystemLanguage.Russian)
		{
			label.SetText("Сеть отключена.Ещё раз подключите?");
		}
		else if (Application.systemLanguage == SystemLanguage.Italian)
		{
			label.SetText("La connessione del network è stata persa. Vorresti riconnettere?");
		}
		else if (Application.systemLanguage == SystemLanguage.Spanish)
		{
			label.SetText("Se desconecto la red. Desea volver a conectar?");
		}
		else if (Application.systemLanguage == SystemLanguage.German)
		{
			label.SetText("Verbindung ausgesetzt. Wollen Sie wider verbinden?");
		}
		else if (Application.systemLanguage == SystemLanguage.Portuguese)
		{
			label.SetText("A conexão de rede foi perdida. Você gostaria de se reconectar?");
		}
		else if (Application.systemLanguage == SystemLanguage.Turkish)
		{
			label.SetText("Ağ bağlantısı kesildi. Yeniden bağlanmak ister misiniz?");
		}
		else if (Application.systemLanguage == SystemLanguage.Thai || Application.systemLanguage == SystemLanguage.Chinese)
		{
			label.SetText("失去網路訊號，你希望重新連線嗎?");
		}
		else //기본값으로 영어
		{
			label.SetText("The network connection has been lost. Would you like to reconnect?");
		}
	}
	
	
	/// <summary>
	/// Removes the object with the given tag immediately, so it is gone before the rest of Start
	/// runs; nothing happens when none is found.
	/// </summary>
	void Destroy_Popup(string popup_name)
	{
		GameObject go_popup = GameObject.FindWithTag(popup_name);

		if( go_popup != null )
		{
			Object.DestroyImmediate(go_popup);
		}
	}

	public void Button_Yes()
	{
		Camera.mainCamera.SendMessage("Move_Scene", Application.loadedLevelName, SendMessageOptions.DontRequireReceiver);
	}
	
	public void Button_No()
	{
		// This flag is stored before leaving for the start scene, as Popup_Map does on Home.
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("ADMOB_INTERTITIAL" , 1);
		Camera.mainCamera.SendMessage("Move_Scene", "4Force Online Start Game", SendMessageOptions.DontRequireReceiver);
	}
	
	public void Update()
	{
		// Once the connection is back, the dialog removes itself without any button being pressed.
		if( PhotonNetwork.connectionState == ConnectionState.Connected)
		{
			Object.Destroy(gameObject);
		}
	}
	
}
