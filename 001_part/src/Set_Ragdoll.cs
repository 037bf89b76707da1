/*
 * Copies the inspector's mass, drag, angular drag and maximum angular velocity onto every
 * Rigidbody in this object and its children, once at Start.
 */
using UnityEngine;

public class Set_Ragdoll : MonoBehaviour {

	public float mass = 1.0f;
	public float drag;
	public float angularDrag = 0.05f;
	public float maxAngularVelocity;

	// Use this for initialization
	void Start () {
		Set_Rigidbody();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void Set_Rigidbody()
	{
		Rigidbody[] rigidbodys = this.GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody rigidbody in rigidbodys )
		{
			rigidbody.mass = mass;
			rigidbody.drag = drag;
			rigidbody.angularDrag = angularDrag;
			rigidbody.maxAngularVelocity = maxAngularVelocity;
		}
	}
}
