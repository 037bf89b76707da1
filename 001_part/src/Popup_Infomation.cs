/*
 * Shows a text label, whose text and colour are set by Set_Label and Set_Color messages, then
 * destroys itself once destroy_time seconds have passed.
 */
using UnityEngine;

public class Popup_Infomation : MonoBehaviour {
	
	public UILabel label = null;
	private float check_time = 0f;
	public float destroy_time = 5f;
	
	void Start () {

	}
	
	void Set_Color(Color _color)
	{
		label.color = _color;
	}
	
	void Set_Label(string _text)
	{
		label.text = _text;
	}
	
	void Update () {
		
		check_time+=Time.deltaTime;
		
		if(check_time>=destroy_time)
		{
			Object.DestroyImmediate(gameObject);
		}
	}
}
