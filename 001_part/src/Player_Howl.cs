/*
 * Drives a two-sprite howl call between players over Photon. The Sender sprite means a howl may be
 * sent, and the Receiver sprite means a call arrived and pressing it teleports the local player
 * there. Button_Howl sends an RPC carrying the player's position to the owner of every object
 * tagged OurWolf, and Net_Call_ON on those clients stores the position and shows Receiver. Update
 * uses check_time as a shared timer: an unanswered Receiver reverts to Sender after receiver_time,
 * and when both sprites are hidden after a howl, Sender returns after send_time.
 */
using UnityEngine;

public class Player_Howl : MonoBehaviour {

	PhotonView _PhotonView;
	private GameObject sprite_Call_Receiver;
	private GameObject sprite_Call_Sender;
	public float receiver_time = 10f;
	public float send_time = 10f;
	private float check_time = 0f;
	private Vector3 receiver_position;
	// Use this for initialization
	void Start () {
		_PhotonView = GetComponent<PhotonView>();
		sprite_Call_Receiver = gameObject.transform.Find("Call Receiver").gameObject;
		sprite_Call_Sender = gameObject.transform.Find("Call Sender").gameObject;
		
		sprite_Call_Sender.SetActive(true);
		sprite_Call_Receiver.SetActive(false);
	}
	// Update is called once per frame
	void Update () {
		// For example, with receiver_time 10, a call that is ignored for ten seconds of
		// accumulated frame time is dropped and Sender is shown again.
		if(sprite_Call_Receiver.activeSelf){
			check_time += Time.deltaTime;
			if(check_time >= receiver_time){
				check_time = 0;
				sprite_Call_Sender.SetActive(true);
				sprite_Call_Receiver.SetActive(false);
			}
		}else if(!sprite_Call_Receiver.activeSelf &&  !sprite_Call_Sender.activeSelf){
			check_time += Time.deltaTime;
			if(check_time >= send_time){
				check_time = 0;
				sprite_Call_Sender.SetActive(true);
				sprite_Call_Receiver.SetActive(false);
			}
		}

	}

	void Set_Init(){
		check_time = 0f;
		if(sprite_Call_Sender){
			sprite_Call_Sender.SetActive(true);
		}
		
		if(sprite_Call_Receiver){
			sprite_Call_Receiver.SetActive(false);
		}
	}


	public void Button_Howl(){

		

		// Sending hides both sprites, which is the state that starts the send_time cooldown in
		// Update.
		if(sprite_Call_Sender.activeSelf){
			GameObject player = GameObject.FindWithTag("Player");

			if(player){
				sprite_Call_Sender.SetActive(false);
				sprite_Call_Receiver.SetActive(false);
				check_time = 0f;

				Debug.Log("player: " + player);
				player.SendMessage("PlayHowl",SendMessageOptions.DontRequireReceiver);

				Search_Family();
			}
		}else if(sprite_Call_Receiver.activeSelf){
			sprite_Call_Sender.SetActive(true);
			sprite_Call_Receiver.SetActive(false);

			GameObject player = GameObject.FindWithTag("Player");
			Debug.Log("==============================receiver_position: " + receiver_position+" Player: " + player);
			if(player){
				// The player is placed 1.3 units above the caller's recorded position and then
				// told to reset its position state, and a network effect is spawned at the new
				// spot.
				player.transform.position = receiver_position + Vector3.up*1.3f;
				player.gameObject.SendMessage("Set_Position_Reset",true,SendMessageOptions.DontRequireReceiver);
				
				PhotonNetwork.Instantiate("Particles/Call_Receiver_Effect",player.transform.position,Quaternion.identity,0);
			}
		}
	}

	void Search_Family(){
		GameObject[] objects = GameObject.FindGameObjectsWithTag("OurWolf");
		Debug.Log("Search_Family========================================== " + objects.Length);
		
		GameObject player = GameObject.FindWithTag("Player");
		if(player){
			GameObject _chat = GameObject.Find("Chat Input");
			foreach (GameObject _gameObject in objects) {
				
				PhotonView wolf_PhotonView = _gameObject.GetComponent<PhotonView>();
				// The RPC targets each wolf's owner alone rather than the whole room, so one
				// message is sent per tagged object.
				this._PhotonView.RPC("Net_Call_ON", wolf_PhotonView.owner,player.gameObject.transform.position);  

				if(_chat){
					PhotonPlayer p = PhotonPlayer.Find(wolf_PhotonView.ownerId);
					_chat.SendMessage("Send_Howl_Message",p,SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		
	}

	void SetTarget(GameObject _gameObject){

	}

	[PunRPC]
	private void Net_Call_ON(Vector3 call_position){

		GameObject player = GameObject.FindWithTag("Player");

		// A player on the Ragdoll layer ignores incoming calls and keeps its current sprite state.
		if(player && LayerMask.LayerToName(player.gameObject.layer) != "Ragdoll"){
			receiver_position = call_position;
			
			check_time = 0f;
			sprite_Call_Sender.SetActive(false);
			sprite_Call_Receiver.SetActive(true);
		}
	}

}
