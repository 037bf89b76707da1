/*
 * Toggles a pet spawned over Photon. If a pet exists, the call destroys it; otherwise the call
 * finds and caches the Player-tagged object and spawns the pet slightly above and to the right of
 * it.
 */
using UnityEngine;

public class Player_Pet_On_Off : MonoBehaviour {

	GameObject pet;
	GameObject player;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void Search_Player(){
		if(player){
			return;
		}

		player = GameObject.FindGameObjectWithTag("Player");

	}

	public void Create_Pet_On_Off () {

		if(pet){
			PhotonNetwork.Destroy(pet);
			return;
		}

		Search_Player();

		if(player){
			pet = PhotonNetwork.Instantiate("Pet/Pet_tiranosaurus",player.transform.position + Vector3.up*0.3f + Vector3.right,player.transform.rotation,0);
			
		}
		
	}
}
