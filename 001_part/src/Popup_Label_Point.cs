using UnityEngine;

/// <summary>
/// Points its tween's target at the object tagged Label_Point, so the popup flies toward the point
/// display.
/// </summary>
public class Popup_Label_Point : MonoBehaviour {

	public UILabel label;
	public TweenTransform _TweenTransform;
	// Use this for initialization
	void Start () {
		GameObject obj = GameObject.FindWithTag("Label_Point");
		if(obj){
			_TweenTransform.to = obj.GetComponent<Transform>();
		}
	}

	public void Set_Text(string text){
		label.SetText(text);
	}

	public void _Destroy(){
		Destroy(this.gameObject);
	}

	
	// Update is called once per frame
	void Update () {
	
	}
}
