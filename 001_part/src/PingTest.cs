using UnityEngine;

public class PingTest : MonoBehaviour {

	// Use this for initialization
	void Start () {

		// Prints 123.46: at most two decimals, rounded.
		Debug.Log(string.Format("{0:0.##}", 123.4567));
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
