using UnityEngine;

public class Howl_String : MonoBehaviour {

	public string[] characters;

	// Use this for initialization
	void Start () {
		// The same status message in two languages. Callers choose the language by index.
		characters = new string[]{ "동료들을 부르고 있습니다.", "呼喚同伴中" };
	}
}
