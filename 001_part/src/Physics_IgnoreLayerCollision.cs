using UnityEngine;

public class Physics_IgnoreLayerCollision : MonoBehaviour {

	// Use this for initialization
	void Start () {

		// Objects on this layer stop colliding with anything on the BG layer.
		Physics.IgnoreLayerCollision (gameObject.layer, LayerMask.NameToLayer ("BG"));

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
