/*
 * Shows the new-version notice. Start hides the scene object named "Buttons", finds the content
 * label and sets a message chosen by system language. Button_Yes opens the app's store page on
 * Android.
 */
using UnityEngine;

public class Popup_Server : MonoBehaviour {
	private GameObject Buttons;
	private UILabel label;

	// Use this for initialization
	void Start () {
		// GameObject.Find searches the whole scene by name and returns only active objects, so
		// this hides a "Buttons" object anywhere, not only under this popup.
		Buttons = GameObject.Find("Buttons");
		if(Buttons)
		{
			Buttons.SetActive(false);	
		}
		label = transform.Find("Label Content").GetComponent<UILabel>(); 
		
		// Thai shares the Chinese text, and any language not listed falls back to English.
		if (Application.systemLanguage == SystemLanguage.Korean)
		{
			label.SetText("새로운 버전이 등록되었습니다. 업데이트 하시기 바랍니다.");
		}
		else if (Application.systemLanguage == SystemLanguage.English)
		{
			label.SetText("A new version is available now. Please update your application.");
		}
		else if (Application.systemLanguage == SystemLanguage.French)
		{
			label.SetText("Une nouvelle version est désormais disponible. Merci de faire cette mise à jour.");
		}
		else if (Application.systemLanguage == SystemLanguage.Russian)
		{
			label.SetText("Новая версия зарегистрирована.Обновите,пожалуста.");
		}
		else if (Application.systemLanguage == SystemLanguage.Italian)
		{
			label.SetText("Una versione nuova del gioco è adesso disponibile. Vi preghiamo di aggiornare la vostra applicazione.");
		}
		else if (Application.systemLanguage == SystemLanguage.Spanish)
		{
			label.SetText("Nueva version ha sido registrada. Favor de actualizar.");
		}
		else if (Application.systemLanguage == SystemLanguage.German)
		{
			label.SetText("Neue Version erstellt. Bitte machen Sie Update.");
		}
		else if (Application.systemLanguage == SystemLanguage.Portuguese)
		{
			label.SetText("Uma nova versão já está disponível. Por favor, atualize seu aplicativo.");
		}
		else if (Application.systemLanguage == SystemLanguage.Turkish)
		{
			label.SetText("Yeni sürüm yüklenmiştir. Lütfen güncelleyiniz");
		}
		else if (Application.systemLanguage == SystemLanguage.Thai || Application.systemLanguage == SystemLanguage.Chinese)
		{
			label.SetText("熱呼呼的新版已經上架囉! 請更新遊戲吧");
		}
		else //기본값으로 영어
		{
			label.SetText("A new version is available now. Please update your application.");
		}
	
		
	
	}
	
	// Update is called once per frame
	void Update () {


	}
	
	public void Button_Yes()
	{
		// On Android the store's market scheme opens the app's page directly.
		if( Application.platform == RuntimePlatform.Android )
		{
			Application.OpenURL("market://details?id=com.lanmeVan.DinosOnline");
		}
		else if( Application.platform == RuntimePlatform.IPhonePlayer )
		{
		}
		
	}

}
