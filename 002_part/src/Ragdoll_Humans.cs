/*
 * Runs a local, non-networked human ragdoll that dissolves and removes its whole root object after
 * time_destroy_max seconds. This is skipped when dontDestroy is set or while the player is eating
 * or holding it. Start_Destroy also heals the tagged Player by heal through a Set_HP message.
 */
using UnityEngine;

[System.Serializable]
public class Ragdoll_Humans:MonoBehaviour	{

public float heal=10;
public float time_destroy_max=30;
/// <summary>
/// Holds the Time.time at spawn; Set_Time_Destroy restarts the countdown from the current time.
/// </summary>
private float time_destroy_start;
public float distance_destroy=30;

private Transform player;
	
	public ExtraShaders_Dissolve[] dissolve;
private bool destroy_flag;
public  bool dontDestroy;
private ThirdPersonController player_controller;

//////Start////////////
public virtual  void  Start (){
	Set_ExtraShaders_Dissolve(false);
	
	time_destroy_start=Time.time;
	
	// Without a Player tag, player and player_controller stay null, and Update then applies the
	// timer alone.
	player=((Transform)GameObject.FindWithTag("Player")?.GetComponent(typeof(Transform)));
	
	if (player) player_controller=(ThirdPersonController)player.GetComponent(typeof(ThirdPersonController));
}

//////Update////////////
public virtual  void  Update (){
	/////////Destroy//////
	if (destroy_flag){
		 // The root is destroyed, so the whole ragdoll hierarchy goes, not just this object.
		 if (Get_ExtraShaders_Dissolve())UnityEngine.Object.Destroy(transform.root.gameObject);
	}else{
		//사라지게 하기
		if(dontDestroy)return;
			
		// A body is not removed while the player is eating or holding it, even after
		// time_destroy_max. Without a player controller nothing holds it.
		if (Time.time>=time_destroy_max+time_destroy_start 
		&& (!player_controller || (player_controller._characterState != CharacterState.Eating //트랜스폼쓰면 안됨
		&& player_controller.catch_animal!=gameObject))
		){
			Init_Start_Destroy();
		}
	}
}

//////Init_Start_Destroy////////////////
public  void Init_Start_Destroy (){
	// Only this object's layer changes, not the layers of its children.
	gameObject.layer=LayerMask.NameToLayer("Ragdoll_No_Eat");

	Set_ExtraShaders_Dissolve(true);
	
	destroy_flag=true;
}

public virtual  void  Start_Destroy (){
	Init_Start_Destroy();
	
	GameObject.FindWithTag("Player").SendMessage("Set_HP",heal, SendMessageOptions.DontRequireReceiver);
}

public virtual  void  Set_ExtraShaders_Dissolve ( bool flag  ){
	for (int i=0;i<dissolve.Length;i++){
		dissolve[i].enabled=flag;
	}
}

public virtual  bool  Get_ExtraShaders_Dissolve (){
	if(dissolve.Length==0)return true;
	
	for (int i=0;i<dissolve.Length;i++){
		if(!(dissolve[i].m_fTime < 0.9f))return true;
	}
	
	return false;
}

public virtual  void  Set_Time_Destroy (){
	time_destroy_start=Time.time;
}

public virtual  void  Main (){
}
}
