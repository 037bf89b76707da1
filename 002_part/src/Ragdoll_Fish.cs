/*
 * Spawns a splash for a ragdoll fish: the fish ignores collisions with the Ragdoll layer and
 * creates the particle prefab when it enters the WaterBlue trigger.
 */
using UnityEngine;

[System.Serializable]
public class Ragdoll_Fish:MonoBehaviour	{

public GameObject particle;
//////START////////////
public virtual  void  Start (){
	Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Ragdoll"));	
}

//////Update////////////
public virtual  void  Update (){
		
}
		
/////충돌///////////////////////		
public virtual  void  OnTriggerEnter ( Collider other  ){
	if (other.gameObject.name=="WaterBlue"){
		Vector3 pos=transform.position;
		// Keeps the fish's x and z but uses a fixed height of 0.8.
		pos.y=0.8f;
			
		Instantiate(particle,pos, Quaternion.identity);
	}
}

public virtual  void  Main (){
}
}
