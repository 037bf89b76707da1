/*
 * Applies a one-time knockback to the owning client's ragdoll, using a force value stored in
 * ObscuredPrefs before the ragdoll was spawned; Start checks ownership, Set_AddForce reads and
 * clears the value, and AddForce pushes the rigidbody.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class Ragdoll_AddForce_Player:MonoBehaviour	{

public  PhotonView _PhotonView;
//////Start//////////////////////////////
public virtual  void  Start (){
	_PhotonView=(PhotonView)gameObject.GetComponent(typeof(PhotonView));
	
	// Only the owning client reads and applies the stored force.
	if (_PhotonView.isMine)Set_AddForce();
}

//////Set Add Force//////////////////////////////
public virtual  void  Set_AddForce (){
	int DAMAGE_FORCE=ObscuredPrefs.GetInt("DAMAGE_FORCE");
	Debug.Log("Set_AddForce: "+DAMAGE_FORCE+"======================");
	if (DAMAGE_FORCE>0){
		AddForce(DAMAGE_FORCE);
		// Cleared after use, so a later call reads 0 and skips the push.
		ObscuredPrefs.SetInt("DAMAGE_FORCE",0);
	}
	
}

//////Add Force Ragdoll//////////////////////////////
public virtual  void  AddForce ( int DAMAGE_FORCE  ){
	Debug.Log("AddForce: "+DAMAGE_FORCE+"======================");
	// Up and backward in local space, each scaled by force*5: a DAMAGE_FORCE of 100 gives 500 up
	// and 500 back.
	Vector3 dir=transform.TransformDirection(Vector3.up)*(DAMAGE_FORCE*5)+transform.TransformDirection(Vector3.forward)*(-DAMAGE_FORCE*5);
	rigidbody.AddForce(dir);
}

//////Add Force Ragdoll//////////////////////////////
public virtual  void  AddForce_Tonado (){
	Debug.Log("AddForce_Tonado============================================");

	Vector3 dir=transform.TransformDirection(Vector3.up)*5000;
	rigidbody.AddForce(dir);
}

public virtual  void  Main (){
}
}
