/*
 * Runs a networked animal carcass that players can carry and eat. The owner, or the master client
 * for a scene object, holds the authoritative state, and other clients route hunter, eat and
 * destroy requests to it by RPC. OnPhotonSerializeView streams pose, timers, food left, hunter and
 * destroy state back to the other clients. Set_Hunter(int) turns a hunter view ID into a
 * hinge-joint link. Once the carcass is eaten up or has been idle for destroy_time, it dissolves
 * and the owner destroys it over the network.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using Boo.Lang.Runtime;

[System.Serializable]
public class Ragdoll_Animals:MonoBehaviour	{

/// <summary>
/// Sets the audio minDistance (size_grade*2, at least 10) and is streamed to other clients.
/// </summary>
public new float size_grade=1;
/// <summary>
/// Idle seconds, counted only by the owner while no hunter holds the body; eating or a new hunter
/// resets it.
/// </summary>
public float check_time;
public float destroy_time=30;
public float eat;
public float eat_max=100;

public GameObject hunter;
/// <summary>
/// View ID of the holding player, or -1 for none; the stream carries this ID, not the hunter
/// reference.
/// </summary>
private int hunter_ID=-1;

private  bool destroy_flag;
	
	public ExtraShaders_Dissolve[] dissolve;

private PhotonView _PhotonView;
private bool first_flag;

private Vector3 correctPlayerPos=Vector3.zero;			// We lerp towards this
private Quaternion correctPlayerRot=Quaternion.identity;	// We lerp towards this
private bool isMaster;
private new object character_Info;//CHARACTER CONTROLLLER
public bool sound_flag;

/// <summary>
/// Set once the owner has called PhotonNetwork.Destroy, so Update returns early instead of issuing
/// it again.
/// </summary>
private bool destroy_completed_flag;
public float velocity_magnitude=2;
/// <summary>
/// Last destroy_flag applied on a remote client, so the remote dissolve starts only when the
/// streamed value changes.
/// </summary>
private bool destroy_flag_temp=false;

//////START//////////////////////
public virtual  void  Start (){

	Set_Ragdoll();
	
	
	if (audio){
		audio.playOnAwake=false;
		// Example: a size_grade of 3 gives 6, which is raised to 10; a size_grade of 8 gives 16.
		audio.minDistance=size_grade*2;
		if(10 > audio.minDistance) audio.minDistance=10;
	}	
	_PhotonView=(PhotonView)GetComponent(typeof(PhotonView));
	
	// Ragdoll bodies pass through one another.
	Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Ragdoll"), LayerMask.NameToLayer("Ragdoll"));	
	Set_ExtraShaders_Dissolve(false);

	eat=eat_max;
	
	// The owner plays the sound once here; sound_flag goes out in the next stream write and is
	// cleared there.
	if (_PhotonView.isMine){
		isMaster=true;
		sound_flag=true;//사운드도 전달
		if (audio){
			audio.Play();
		}
	}	
}

//////Set Size Grade//////////////////////////////////
public virtual  void  Set_Size_Grade ( float _size_grade  ){
	size_grade=_size_grade;
}

//////UPDATE//////////////////////////////////
public virtual  void  Update (){
	//////////////DESTROY////////////////////////// 
	if (destroy_completed_flag)return;
	
	if (destroy_flag){
		// Waits until a dissolve shader is nearly finished; only the owner may destroy the
		// networked object.
		if (Get_ExtraShaders_Dissolve()){
			if (_PhotonView.isMine){
				PhotonNetwork.Destroy(gameObject);
				destroy_completed_flag=true;
			}		
		}

	}else {
		if (hunter==null){
			if (_PhotonView && _PhotonView.isMine)check_time+=Time.deltaTime;
			if (LayerMask.LayerToName(gameObject.layer)=="Ragdoll_No_Eat")Set_GameObject_Layer("Ragdoll");//모델러의 레그돌 충돌 없음표시를 감지함	
		}
		// On non-owners check_time comes from the stream, so they can also start the dissolve
		// here.
		if (check_time>=destroy_time){
			Start_Destroy();//파괴
		}
	}
	/////////////////////////////////////////
		
	if (_PhotonView.isMine){
		if (!isMaster){
			isMaster=true;
		}
		// The owner leaves motion to its own physics; the rest of Update is only for remote
		// copies.
		return;
	}
	
	if (first_flag && hunter==null){
		// Remote copies ease toward the streamed pose only while moving faster than
		// velocity_magnitude and not held; slower bodies are left to local physics.
		if (rigidbody.velocity.magnitude>velocity_magnitude){
			transform.position=Vector3.Lerp(transform.position,correctPlayerPos,Time.deltaTime*5);
			transform.rotation=Quaternion.Lerp(transform.rotation,correctPlayerRot,Time.deltaTime*5);		
		}
	}

}

///////Start Destroy//////////////////////////
public virtual  void  Start_Destroy (){

	Set_GameObject_Layer("Ragdoll_No_Eat");
	Set_ExtraShaders_Dissolve(true);
		
	destroy_flag=true;
}

//////Set Dissolve///////////////////
public virtual  bool  Get_ExtraShaders_Dissolve (){
	// Finished when there is no dissolve shader, or when any one has an m_fTime at or past 0.9;
	// waiting continues only while all are below 0.9.
	if(dissolve.Length==0)return true;
	
	for (int i=0;i<dissolve.Length;i++){
		if(!(dissolve[i].m_fTime < 0.9f))return true;
	}
	
	return false;
}

public virtual  void  Set_ExtraShaders_Dissolve ( bool flag  ){
	for (int i=0;i<dissolve.Length;i++){
	
		// Null entries are skipped.
		if(dissolve[i])dissolve[i].enabled=flag;
	}	
}

//////Set Hunter////////////////////////
public virtual  void  Set_Hunter ( GameObject _hunter  ){
	// The caller's view ID is taken before the ownership check so every branch sends or keeps the
	// same ID. Only the owner keeps it at once; elsewhere it arrives with the owner's stream, which
	// then attaches the joint.
	int _hunter_ID=((PhotonView)_hunter.GetComponent(typeof(PhotonView))).viewID;
	
	if (_PhotonView.isMine){
		hunter_ID=_hunter_ID;
		hunter=_hunter;
		check_time=0;
	}else if (_PhotonView.isSceneView){
		_PhotonView.RPC("Net_Set_Hunter", PhotonTargets.MasterClient, _hunter_ID);
	}
	else {
		_PhotonView.RPC("Net_Set_Hunter", _PhotonView.owner, _hunter_ID);
	}
	
}

/// <summary>
/// A destroy request is routed like Set_Hunter: it runs locally on the owner, and otherwise goes to
/// the master client for a scene object or to the owner.
/// </summary>
public virtual  void  Set_Destroy (){

	if (_PhotonView.isMine){
		Net_Destroy();
	}else if (_PhotonView.isSceneView){
		_PhotonView.RPC("Net_Destroy", PhotonTargets.MasterClient);
	}
	else {
		_PhotonView.RPC("Net_Destroy", _PhotonView.owner);
	}
}

//////Reset Hunter///////////////////////////////////////////
public virtual  void  Reset_Hunter (){

	// -1 means no hunter; Set_Hunter() reads it to detach the hinge joint. As in Set_Hunter, only
	// the owner keeps it at once.
	if (_PhotonView.isMine){
		hunter_ID=-1;
		hunter=null;
	}else if (_PhotonView.isSceneView){
		_PhotonView.RPC("Net_Set_Hunter", PhotonTargets.MasterClient, -1);
	}else {
		_PhotonView.RPC("Net_Set_Hunter", _PhotonView.owner, -1);
	}
}

//////Send Eat/////////////////
public virtual  void  Send_Eat ( float _eat  ){
	// This always goes by RPC, so the owner's Set_Eat applies the bite and the new eat value
	// reaches the others through the stream.
	if (_PhotonView.isSceneView){
		_PhotonView.RPC("Net_Set_Eat", PhotonTargets.MasterClient, _eat);
	}
	else {
		_PhotonView.RPC("Net_Set_Eat", _PhotonView.owner, _eat);
	}
}

//////Set Eat///////////////
public virtual  void  Set_Eat ( float _eat  ){
	// Bites that arrive after the dissolve has begun are ignored.
	if (destroy_flag)return;
		
	eat-=_eat;
	
	check_time=0;
	
	// Example: with an eat_max of 100 and bites of 30, eat drops to 70, 40, 10, then -20, so the
	// fourth bite starts the destroy.
	if (eat<=0){
		Debug.Log("Set_Eat=====================");
		Start_Destroy();
	}									
}

//네트워트 상 동기화////////////////////
public  void  OnPhotonSerializeView ( PhotonStream  stream , PhotonMessageInfo  info  ){
	// Write and read order must match exactly: position, rotation, velocity, check_time, eat,
	// hunter_ID, sound_flag, destroy_flag, size_grade.
	if (stream.isWriting){
		//플레이어측에서 보냄	
		stream.SendNext(transform.position);
		stream.SendNext(transform.rotation);
		stream.SendNext(rigidbody.velocity);
		
		stream.SendNext(check_time);
		stream.SendNext(eat);

		stream.SendNext(hunter_ID);
		stream.SendNext(sound_flag);

		stream.SendNext(destroy_flag);
		stream.SendNext(size_grade);
		
		// Cleared after one write, so only that write carries the play request.
		sound_flag=false;
		
	}else	{
		
		//받음
		correctPlayerPos =(Vector3)stream.ReceiveNext();
		correctPlayerRot = (Quaternion)stream.ReceiveNext();
		Vector3 velocity_temp=(Vector3)stream.ReceiveNext();

		// The streamed velocity is taken only for a free body moving faster than
		// velocity_magnitude.
		if (hunter==null && velocity_temp.magnitude>velocity_magnitude){
			rigidbody.velocity=velocity_temp;
		}

		check_time =System.Convert.ToSingle(stream.ReceiveNext());
		eat =System.Convert.ToSingle(stream.ReceiveNext());
		
		int other_hunter_ID=System.Convert.ToInt32(stream.ReceiveNext());
		sound_flag=System.Convert.ToBoolean(stream.ReceiveNext());
		destroy_flag=System.Convert.ToBoolean(stream.ReceiveNext());
		
		// The joint is rebuilt only when the streamed hunter ID changes.
		if (hunter_ID!=other_hunter_ID){
			hunter_ID=other_hunter_ID;
			Set_Hunter();
		}
		
		size_grade =System.Convert.ToSingle(stream.ReceiveNext());
		
		// On the first packet, the body snaps to the owner's pose instead of lerping, and the
		// audio range is set from the received size_grade.
		if(!first_flag){
			first_flag=true;
			transform.position=correctPlayerPos;
			transform.rotation = correctPlayerRot;

			if (audio){
				audio.minDistance=size_grade*2;
				if(10 > audio.minDistance) audio.minDistance=10;
			}
			
			if (sound_flag && audio){
				audio.Play();
			}
				
		}
		
		// Starts the remote dissolve when destroy_flag changes; Update then waits for it to
		// finish, though only the owner destroys the object.
		if (destroy_flag!=destroy_flag_temp){
			destroy_flag_temp=destroy_flag;
			Set_GameObject_Layer("Ragdoll_No_Eat");
			Set_ExtraShaders_Dissolve(true);
		}
		
	}
}

//////Set Hunter///////////
public virtual  void  Set_Hunter (){
	HingeJoint hj;
	
	// With -1, the previous hunter's hinge joint is detached and the Ragdoll layer is restored.
	if(hunter_ID==-1){
		if (hunter){
			hj=(HingeJoint)hunter.GetComponentInChildren(typeof(HingeJoint));
			hj.connectedBody=null;
			hunter=null;
		
			Set_GameObject_Layer("Ragdoll");
		}
		
	}else {
		hunter=Find_Player(hunter_ID);
		// If the hunter's view is not found on this client, nothing is attached.
		if (hunter==null)return;
		
		CatchPoint CCP=(CatchPoint)gameObject.GetComponentInChildren(typeof(CatchPoint));

		Set_GameObject_Layer("Ragdoll_No_Eat");
		
		hj=(HingeJoint)hunter.GetComponentInChildren(typeof(HingeJoint));
		// The hunter's hinge joint takes the rigidbody of this body's CatchPoint child, which ties
		// the carcass to the hunter.
		hj.connectedBody=(Rigidbody)CCP.gameObject.GetComponent(typeof(Rigidbody));
	}
}

//////Find Player///////////////
public virtual  GameObject  Find_Player ( int _hunter_ID  ){
	PhotonView PV=PhotonView.Find(_hunter_ID);
	if (PV!=null){
		return PV.gameObject;
	}
	
	return null;
}

//////Set GameObject Layer/////////////
public virtual  void  Set_GameObject_Layer ( String name  ){

	// Only children that carry a Rigidbody get the new layer.
	Component[] bodies = gameObject.GetComponentsInChildren(typeof(Rigidbody));
	for (int index = 0;index < bodies.Length;index++) 
	{
		Rigidbody rb = (Rigidbody) bodies[index];
		rb.gameObject.layer = LayerMask.NameToLayer(name);
	}
}

//////Set Ragdoll/////////////
public virtual  void  Set_Ragdoll (){

	Component[] bodies = gameObject.GetComponentsInChildren(typeof(Rigidbody));
	for (int index = 0;index < bodies.Length;index++) 
	{
		Rigidbody rb = (Rigidbody) bodies[index];
		rb.drag = 0.01f;
		rb.angularDrag = 0.05f;
		// These values are applied to every child Rigidbody once, from Start.
		rb.maxAngularVelocity = 0;
	}
}

[PunRPC]
public virtual  void  Net_Set_Hunter ( int _hunter_ID  ){
	Debug.Log("hunter========================="+_hunter_ID);
	hunter_ID=_hunter_ID;
	check_time=0;
	Set_Hunter();
}

[PunRPC]
public virtual  void  Net_Set_Eat ( float _eat  )
{
	Set_Eat(_eat);
}

[PunRPC]
public virtual  void  Net_Destroy (  )
{
	Debug.Log("Net_Destroy==============");
	Start_Destroy();
		
}

public virtual  void  Main (){
}

}
