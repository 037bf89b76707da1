/*
 * Shows the opening story in Korean or English and hides the next button for three seconds before
 * showing it. Button_Next records INTRO_PLAY = 1 and asks a Move_Scene receiver on this GameObject
 * to load Main.
 */
using UnityEngine;
using System.Collections;

public class Intro_1 : MonoBehaviour 
{
	public GameObject button_next;
	public UILabel label;

	void Start()
	{
		Set_Label();

		StartCoroutine(Enabled_Button_Next());
	}

	void Set_Label()
	{
		string language = PlayerPrefs.GetString("LANGUAGE");
		Debug.Log("language: " + language);

		// The stored value must equal the enum name exactly, such as "Korean"; any other or
		// missing LANGUAGE value falls to the English text.
		if(language == SystemLanguage.Korean.ToString())
		{
			label.text = "[FF0000]운명적인 만남[-]\n\n나는 떠돌이 늑대였다.\n어느 날 사악한 늑대무리에게 쫓기던 나를 구해준\n위대한 늑대무리의 우두머리를 만나기 전까지는…\n\n늑대 무리의 우두머리가 되기 위한 [FFAA00]나의 이야기는\n지금부터 시작[-]된다.\n\n\n\n";
		}
		else
		{
			label.text = "[FF0000]It was an encounter of destiny.[-]\n\nI was a wandering wolf.\nIt was until the day when I came across the head of the wolf pack\nwhich saved me from the evil group of other wolves.\n\n[FFAA00]The story of how I fought to become[-] the head of the wolf pack\nstarts here.\n\n\n\n";
		}
	}

	void Button_Next()
	{
		PlayerPrefs.SetInt("INTRO_PLAY", 1);
		gameObject.SendMessage("Move_Scene", "Main", SendMessageOptions.DontRequireReceiver);
	}

	IEnumerator Enabled_Button_Next()
	{
		button_next.SetActive(false);

		yield return new WaitForSeconds(3);

		button_next.SetActive(true);
	}
}
