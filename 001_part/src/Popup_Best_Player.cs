using UnityEngine;

public class Popup_Best_Player : MonoBehaviour {

	public UILabel label;

	// Use this for initialization
	void Start () {
	
		//system language 확인
		if(Application.systemLanguage == SystemLanguage.Korean)
		{
			label.text = "축하합니다. 영웅으로 추천을 받았읍니다.";
		}
		else
		{
			label.text = "Best Player";
		}
	}
	
	// Update is called once per frame
	void Update () {
	}


	public void Button_Best_Player()
	{
		// Removes the popup at once rather than at the end of the frame.
		DestroyImmediate(gameObject);
	}
}
