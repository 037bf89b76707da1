/*
 * Exchanges player reports over Photon RPCs. The send methods, reached by SendMessage, target one
 * PhotonPlayer, and the receiving side increments an obscured-prefs counter. A hero report also
 * carries the sender's user id, shows a popup naming that sender and refills the local player's
 * HP. Net_Get_Player_ID answers a request by sending back this user's id.
 */
using UnityEngine;

public class Player_Report : MonoBehaviour {

	PhotonView _PhotonView;
	public GameObject player;
	float check_time = 0f;
	float check_time_destroy = 80f;
	public int REPORT_COUNT = 0;
	// Use this for initialization
	void Start () {
		_PhotonView = gameObject.GetComponent<PhotonView>();
	}

	void Set_Init(){

	}

	void Send_Report_Hack(PhotonPlayer send_player){
		Debug.Log("Send_Report_Hack: " + send_player);
		_PhotonView.RPC("Rcv_Report_Hack", send_player);
	}

	void Send_Report_Hero(PhotonPlayer send_player){
		Debug.Log("Send_Report_Hero: " + send_player);
		// The saved START_CHARACTER is one-based, so subtracting one picks the USER_ID_ key; for
		// example, START_CHARACTER 2 reads USER_ID_1.
		int start_character = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("START_CHARACTER")-1;
		string user_id = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("USER_ID_"+start_character);
		_PhotonView.RPC("Rcv_Report_Hero", send_player, user_id);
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

	[PunRPC]
	private void Rcv_Report_Hack(){
		Debug.Log("Rcv_Report_Hack============================");
		
		// The count is stored as a float and raised by one for each report received.
		float report_hack = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat("REPORT_HACK");
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetFloat("REPORT_HACK",report_hack +1);
	}

	[PunRPC]
	private void Rcv_Report_Hero(string id){
		Debug.Log("Rcv_Report_Hero============================");

		float report_hero = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat("REPORT_HERO");
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetFloat("REPORT_HERO",report_hero +1);

		GameObject obj = Instantiate(Resources.Load("Notice/Popup_Message_Hero"), Vector3.zero, Quaternion.identity) as GameObject;
		obj.SendMessage("Set_Sender",id,SendMessageOptions.DontRequireReceiver);

		Search_Player();
		if(player){
			player.SendMessage("Set_HP_Full",SendMessageOptions.DontRequireReceiver);
		}
	}

	[PunRPC]
	private void Net_Get_Player_ID(PhotonPlayer sender){
		Debug.Log("sender: " + sender);

		string user_id = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("USER_ID_" + (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("START_CHARACTER")-1));

		Debug.Log("Net_Get_Player_ID user_id: " + user_id);
		// The reply goes only to the requesting player, to a Net_Set_Player_ID handler on their
		// side.
		_PhotonView.RPC("Net_Set_Player_ID",sender,user_id);
		
	}
}
