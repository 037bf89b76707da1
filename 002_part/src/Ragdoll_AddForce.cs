/*
 * Pushes a ragdoll once when it starts, but only on the client whose PhotonView reports isMine, so
 * the push is not repeated on the other clients. AddForce builds a force from the object's local
 * directions and applies it to the first Rigidbody found on it or its children.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;



[Serializable]
public class Ragdoll_AddForce : MonoBehaviour
{
	public bool	fish_flag = false;
    PhotonView _PhotonView;
	void Start () {
        _PhotonView = GetComponent<PhotonView>();
        if (_PhotonView.isMine) AddForce();
    }
    public void AddForce()
    {
		Vector3 force=Vector3.zero;
		int	rnd=UnityEngine.Random.Range(0, 3);
		if(fish_flag)	rnd=3;
		rnd=1;
		if(rnd==0)
		{
			force=transform.TransformDirection(Vector3.forward)*-8000;
		}
		else if (rnd == 1)
		    force = transform.TransformDirection(Vector3.up) * 5000 + transform.TransformDirection(Vector3.forward) * 5000;
        else
				force=transform.TransformDirection(Vector3.up)*5000;

		Rigidbody _Rigidbody=(Rigidbody)GetComponentInChildren(typeof(Rigidbody));
		if(_Rigidbody) _Rigidbody.AddForce(force);
	}
}
