/*
 * Connects to a Photon master server, gets the player into a room and spawns their character
 * there. Start builds the appVersion string from the scene name, raid-boss choices, a
 * friend-follow target, the stored server version and a pass marker, then connects; PUN keeps
 * clients with different version strings apart. After the lobby is joined, OnJoinedLobby picks a
 * random join, a friend's room by name or JoinOrCreateRoom, and a failed random join or an empty
 * room list also lead to JoinOrCreateRoom. OnJoinedRoom spawns the player, lets the master client
 * create shared scene objects, and clears the one-shot friend-follow and single-boss prefs.
 * Connection and room-creation failures all end in Set_Notice_Network.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using CodeStage.AntiCheat.ObscuredTypes;

public class Master_Join : MonoBehaviour
{
	public string appVersion = "1.0";
	private string appID;
	public int port = 5055;
	private PhotonView ScenePhotonView;
	public UILabel label;
	/// <summary>
	/// Room capacity passed as maxPlayers when this client creates a room; JoinOrCreateRoom resets
	/// zero or negative values to 16 before the byte cast.
	/// </summary>
	public int room_count = 16;
	
	/// <summary>
	/// Indexed by camp number in Create_Position; the child transforms of each entry are the spawn
	/// points.
	/// </summary>
	public GameObject[] respawn_positions; 
	/// <summary>
	/// Indexed 0 to 3 by grade band in Create_Position_Level, which is used only on the PVP map.
	/// </summary>
	public GameObject[] respawn_positions_level; 

	// 분리된 raid boss 방 이동 //
	public bool raid_boss;

	/// <summary>
	/// Set by OnReceivedRoomListUpdate; JoinOrCreateRoom waits up to two seconds for it so the room
	/// count it reads is current.
	/// </summary>
	private bool receivedRoomList;

	// Set once a CreateRoom is under way, so the second caller of JoinOrCreateRoom does not create again.
	private bool createRoom;

	private bool set_terrain_flag;
	void Start()
	{
		// Drops any connection left over from a previous scene so that ConnectToMaster below
		// starts from a clean state.
		if (PhotonNetwork.connectionState != ConnectionState.Disconnected) 	PhotonNetwork.Disconnect ();

		// Every later suffix is appended to the scene name, e.g. scene Arena in hard mode,
		// private, raid procedure X and server version 1.2 gives Arena_hard_private_X_1.2.
		appVersion = Application.loadedLevelName;
		appID = "YOUR_PHOTON_APP_ID";

		// START_CHARACTER is treated as 1-based; subtracting one gives the slot index used in the
		// USER_ID_, PLAYER_GRADE_ and DATA_ keys.
		int start_character =  ObscuredPrefs.GetInt ("START_CHARACTER") - 1;
		PhotonNetwork.playerName = ObscuredPrefs.GetString ("USER_ID_" + start_character);
		PhotonNetwork.AuthValues = new AuthenticationValues{UserId = PhotonNetwork.playerName};

		ObscuredPrefs.SetInt ("MOVE_SCENE_FLAG", 0);

		ScenePhotonView = GetComponent<PhotonView> ();

		// Raid scenes split players further by difficulty, privacy and raid procedure, so only
		// clients with matching choices share a version string.
		if(raid_boss)
		{
			int boss_mode = ObscuredPrefs.GetInt ("BOSS_MODE");
			if(boss_mode == 0)
			{
				appVersion = appVersion + "_normal";
			}
			else 
			{
				appVersion = appVersion + "_hard";
			}
			
			int single_flag = ObscuredPrefs.GetInt ("BOSS_SINGLE_FLAG");
			if(single_flag > 0)
			{
				appVersion = appVersion + "_private";
			}

			string raid_procedure = ObscuredPrefs.GetString ("LOAD_RAID_BOSS");
			appVersion = appVersion + "_" + raid_procedure;
		}

		ObscuredPrefs.SetInt ("MOVE_SCENE_PREV_FLAG", 0);
		// When following a friend, the version saved for that friend replaces everything built so
		// far; the server-version and pass suffixes below are still appended to it.
		int search_move_flag = ObscuredPrefs.GetInt ("SEARHC_FRIEND_MOVE_SCENE");
		if(search_move_flag >= 1)
		{
			appVersion = ObscuredPrefs.GetString ("SEARHC_FRIEND_MOVE_SCENE_appVersion");
			if(raid_boss)
			{
				ObscuredPrefs.SetInt ("MOVE_SCENE_PREV_FLAG", 1);
			}
		}

		// Stays 0 on platforms other than the three checked, which gives a _0 suffix.
		float server_version = 0;
		if(Application.platform == RuntimePlatform.OSXEditor)
		{
			server_version = ObscuredPrefs.GetFloat ("SERVER_VERSION_ANDROID");
		}
		else if(Application.platform == RuntimePlatform.Android)
		{
			server_version = ObscuredPrefs.GetFloat ("SERVER_VERSION_ANDROID");
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			server_version = ObscuredPrefs.GetFloat ("SERVER_VERSION_IOS");
		}
		appVersion = appVersion + "_" + server_version;

		int player_grade = ObscuredPrefs.GetInt ("PLAYER_GRADE_" + start_character);
		
		// A grade above 75 or below 0 sets the PASS marker, which later adds _pass to appVersion.
		if (player_grade > 75 || player_grade < 0) {
			ObscuredPrefs.SetInt ("PASS", 1);
		}

		// For grade 70 and up, a start time less than two whole days ago also sets PASS:
		// TimeSpan.Days truncates, so 1 day 23 hours gives 1.
		if(player_grade >= 70)
		{
			string start_date = ObscuredPrefs.GetString("PLAYER_START_TIME");
			Debug.Log("PLAYER_START_TIME: " + start_date);
		
			System.DateTime now_date = System.DateTime.Now;
			string now_date_str = now_date.ToString();
			System.DateTime _start_date = System.DateTime.Parse(start_date);
			System.DateTime _now_date = System.DateTime.Parse(now_date_str);
			System.TimeSpan subTime = _now_date - _start_date;
			int diffDay = subTime.Days;
			Debug.Log("diffDay: " + diffDay);
			
			if(diffDay <= 1)
			{
				Debug.Log("++++++++++++++++++++++++++++++++++++++++++++HACKER PLAYER_START_TIME AND 75 LEVEL");
				Debug.Log("++++++++++++++++++++++++++++++++++++++++++++HACKER PLAYER_START_TIME AND 75 LEVEL");
				ObscuredPrefs.SetInt ("PASS", 1);
			}	
		}


		int pass = ObscuredPrefs.GetInt ("PASS");
		int anti_cheat = ObscuredPrefs.GetInt ("ANTI_CHEAT");
		// PASS or a positive ANTI_CHEAT value adds _pass, putting this client in matchmaking apart
		// from clients without that suffix.
		if (pass != 0 || anti_cheat > 0) {
			appVersion = appVersion + "_pass";
		}

		string server = "app-us.exitgamescloud.com";
		// appVersion is final here; the flow continues in the Photon callbacks below, starting
		// with OnJoinedLobby.
		PhotonNetwork.ConnectToMaster (server, port, appID, appVersion);

		
		Debug.Log ("server: " + server);
		Debug.Log ("port: " + port);
		
		Debug.Log ("appVersion: " + appVersion);

		if(raid_boss)
		{
			ObscuredPrefs.SetInt("RAID_BOSS_FLAG", 1);
		}
		else
		{
			ObscuredPrefs.SetInt("RAID_BOSS_FLAG", 0);
		}

		ObscuredPrefs.SetInt ("RAID_BOSS_FLAG", raid_boss==true ? 1 : 0);

	}
   
	/// <summary>
	/// A SEARHC_FRIEND_MOVE_SCENE value of 0 or 2 means no room to follow: private raid games go
	/// straight to JoinOrCreateRoom and all others try a random join; any other value joins the
	/// stored friend room by name.
	/// </summary>
	private void OnJoinedLobby()
	{
		Debug.Log ("OnJoinedLobby");

		int search_move_flag = ObscuredPrefs.GetInt ("SEARHC_FRIEND_MOVE_SCENE");
		Debug.Log ("SEARHC_FRIEND_MOVE_SCENE: " + search_move_flag);

		if (search_move_flag == 0 || search_move_flag == 2) {
			if (raid_boss) {
				int single_flag = ObscuredPrefs.GetInt ("BOSS_SINGLE_FLAG");
				Debug.Log ("single_flag: " + single_flag);
				if (single_flag > 0) {
					StartCoroutine (JoinOrCreateRoom ());
				} else {
					PhotonNetwork.JoinRandomRoom ();
				}
			} else {
				PhotonNetwork.JoinRandomRoom ();
			}
		} else {
			string moveRoom = ObscuredPrefs.GetString ("SEARHC_FRIEND_MOVE_SCENE_room");
			Debug.Log ("SEARHC_FRIEND_MOVE_SCENE_room: " + moveRoom);
			PhotonNetwork.JoinRoom (moveRoom);
		}
	}
    
	/// <summary>
	/// With a friend value set, a failed random join shows the friend-join error popup instead of
	/// creating a room.
	/// </summary>
	void OnPhotonRandomJoinFailed()
	{
		Debug.Log ("OnPhotonRandomJoinFailed=====================");

		int search_move_flag = ObscuredPrefs.GetInt ("SEARHC_FRIEND_MOVE_SCENE");
		if (search_move_flag > 0) {
			
			Object.Instantiate (Resources.Load ("Notice/Popup_Error_Friend_Join", typeof(GameObject)));

		} else { 
			StartCoroutine (JoinOrCreateRoom ());
		}
	}

	/// <summary>
	/// Called when the lobby room list changes; setting the flag ends the wait loop in
	/// JoinOrCreateRoom.
	/// </summary>
	private void OnReceivedRoomListUpdate() 
	{
		receivedRoomList = true;

		RoomInfo[] roomInfo = PhotonNetwork.GetRoomList();

		Debug.Log ("=================================");
		Debug.Log ("OnReceivedRoomListUpdate=================================");
		Debug.Log ("=================================");
		Debug.Log ("roomInfo.Length: " + roomInfo.Length);
		foreach(RoomInfo game in roomInfo)
		{
			Debug.Log ("game: " + game.name);
		}

		
		// An empty room list takes the same path as a failed random join, so JoinOrCreateRoom can
		// start from either callback; only the first of them creates the room.
		if (roomInfo.Length == 0)
		{
			OnPhotonRandomJoinFailed();
		}

	}

	/// <summary>
	/// Creates a room named from the scene name, the current room count and the local time, e.g.
	/// TestRoom plus scene, 3 and the time, so names differ between calls.
	/// </summary>
	IEnumerator JoinOrCreateRoom()
	{
		float timeOut = Time.time + 2.0f;
		// yield return 0 resumes next frame; the loop ends on a received list or on timeout, so a
		// room is still created if no list arrives.
		while (Time.time < timeOut && !receivedRoomList)
		{
			yield return 0;
		}

		if (room_count <= 0) {
			room_count = 16;
		}

		int roomCount = 0;
		foreach (RoomInfo roomInfo in PhotonNetwork.GetRoomList())
		{
			roomCount++;
		}

		string roomName = "TestRoom" + Application.loadedLevelName + roomCount + System.DateTime.Now;
        // CreateRoom's return value is kept, so if the request could not be sent createRoom stays
        // false and a later call may try again.
        if (!createRoom) createRoom = PhotonNetwork.CreateRoom(roomName, new RoomOptions() {maxPlayers = (byte) room_count}, null);
	}

	/// <summary>
	/// Each client spawns its own player on joining; the rest depends on whether this client is the
	/// master client.
	/// </summary>
	void OnJoinedRoom()
	{
		Debug.Log ("OnJoinedRoom");

        Create_Player();
		
		// InstantiateSceneObject makes objects owned by the room, so only the master client
		// creates them and each exists once per room.
		if (PhotonNetwork.isMasterClient) {
			LoadSceneObject[] loadObjs = FindObjectsOfType(typeof(LoadSceneObject)) as LoadSceneObject[];

			foreach (LoadSceneObject loadObj in loadObjs) {
				loadObj.Create_SceneObject();
			}


			int server_performance = ObscuredPrefs.GetInt ("SERVER_PERFORMANCE");
			if (server_performance == 0) {
				PhotonNetwork.InstantiateSceneObject("Server_Performance", Vector3.zero, Quaternion.identity, 0, null);
			}
			
			PhotonNetwork.InstantiateSceneObject("HackSearch", Vector3.zero, Quaternion.identity, 0, null);  

			if(Admob.bannerView!=null)
			{
				Admob.bannerView.Destroy();
			}
		} else {
			// A non-master client announces its join through the Chat Input object if the scene
			// has one.
			GameObject _chat = GameObject.Find ("Chat Input");
			
			if (_chat) {
				int start_character =  ObscuredPrefs.GetInt ("START_CHARACTER") - 1;
				string _playerName = ObscuredPrefs.GetString ("USER_ID_" + start_character);
				_chat.SendMessage ("Send_Join_Message", _playerName, SendMessageOptions.DontRequireReceiver);
			}
		}
		

		Debug.Log ("PhotonNetwork.room.maxPlayers===================== " + PhotonNetwork.room.maxPlayers);

		// 초기화 //
		ObscuredPrefs.SetInt ("BOSS_SINGLE_FLAG", 0);

		ObscuredPrefs.SetString ("SEARHC_FRIEND_MOVE_SCENE_appVersion", string.Empty);
		ObscuredPrefs.SetInt ("SEARHC_FRIEND_MOVE_SCENE", 0);
		ObscuredPrefs.SetString ("SEARHC_FRIEND_MOVE_SCENE_room", string.Empty);
	}

	
	public void Test_Create_Player() {
		Create_Player ();
	}

	/// <summary>
	/// Builds a Resources path from the camp prefix and character number, e.g. camp 1 and character
	/// 2 give Players/velociraptor_2; GORILLA_FLAG and then TRICERATOPS_FLAG override it, so the
	/// latter wins for camps 0 to 3 when both are set.
	/// </summary>
	private void Create_Player()
	{
		int start_character = ObscuredPrefs.GetInt ("START_CHARACTER") - 1;
		
		Debug.Log ("start_character: " + start_character);
		
		int player_camp = ObscuredPrefs.GetInt ("DATA_CAMP_" + start_character);
		int character = ObscuredPrefs.GetInt ("DATA_CHARACTER_" + start_character);
		
		Debug.Log ("player_camp: " + player_camp);
		Debug.Log ("character: " + character);

		Debug.Log ("player_camp: " + Get_Character (player_camp));
		
		string load_object = "Players/" + Get_Character (player_camp) + character;
		
		Transform _transform = null;
		if (Application.loadedLevelName == "Dinos Online Map PVP") {
			_transform = Create_Position_Level ();
		} else {
			_transform = Create_Position (player_camp);
		}
		
		int gorilla_flag = ObscuredPrefs.GetInt ("GORILLA_FLAG");
		if (gorilla_flag == 1) {
			load_object = "Players/Gorilla";
		} 
		
		int triceratops_flag = ObscuredPrefs.GetInt ("TRICERATOPS_FLAG");
		if (triceratops_flag == 1) {
			if (player_camp == 0) {
				load_object = "Players/Triceratops_Player_0";
			} else if (player_camp == 1) {
				load_object = "Players/Ankylosaurus_Player_1";
			} else if (player_camp == 2) {
				load_object = "Players/stegosaurus_Player_2";
			} else if (player_camp == 3) {
				load_object = "Players/carnotaurus_Player_3";
			} 
		} 
		StartCoroutine(Create_Object(load_object, _transform));
		
		// Turns off the grayscale that Network_Create_Ragdoll turns on when it replaces the player
		// with a ragdoll.
		GrayscaleEffect grayComponent = Camera.main.GetComponent<GrayscaleEffect> ();
		grayComponent.enabled = false;
	}

	private void Create_Gorilla(Transform _trans)
	{
		string load_object = "Players/Gorilla";
		StartCoroutine (Create_Object (load_object, _trans));
		
		// Setting GORILLA_FLAG makes later Create_Player calls spawn the gorilla as well.
		ObscuredPrefs.SetInt ("GORILLA_FLAG", 1);
	}

	private void Create_Hellrot(Transform _trans)
	{
		string load_object = "Players/HELLROT";
		StartCoroutine (Create_Object (load_object, _trans));
	}
	
	/// <summary>
	/// Camps 0 to 3 map to prefab prefixes ending in an underscore, which Create_Player follows
	/// with the character number.
	/// </summary>
	private string Get_Character(int camp_focus)
	{
		if (camp_focus == 0) {
			return "Compsognathus_";
		} else if (camp_focus == 1) {
			return "velociraptor_";
		} else if (camp_focus == 2) {
			return "Oviraptor_";
		} else if (camp_focus == 3) {
			return "Dilophosaurus_";
		} 
		return "Compsognathus_0";
	}

	void OnPhotonPlayerConnected(PhotonPlayer player)
	{
	}
		
	public static void TagPlayer(int playerID)
	{
	}
	
	/// <summary>
	/// PhotonNetwork.Instantiate loads the prefab from a Resources folder and creates it on this
	/// client and its copies on the others in the room.
	/// </summary>
	public IEnumerator Create_Object(string load_object, Transform _transform) {
		GameObject player = PhotonNetwork.Instantiate(load_object, _transform.position, _transform.rotation, 0);

		yield return null;
	}
	
	// OwnerId, username
	[PunRPC]
	void Master_Join_Set_User_ID(int target, string ID)
	{
		Debug.Log ("Master_Join_Set_User_ID");
		// Finds the first PhotonView owned by the given player id and looks up its
		// ChatParticipant, which is only logged.
		PhotonView[] photonViews = FindObjectsOfType(typeof(PhotonView)) as PhotonView[];

		foreach (PhotonView photonView in photonViews) {
			if(photonView.ownerId == target)
			{
				Debug.Log("Master_Join_Set_User_ID: " + photonView.gameObject.name);
				ChatParticipant chatParticipant = photonView.gameObject.GetComponentInChildren<ChatParticipant> ();
				Debug.Log ("chatParticipant==========" + chatParticipant);
				break;
			}
		}
	}

    void OnPhotonPlayerDisconnected(PhotonPlayer player)
	{
		Debug.Log("Disconnected: " + player + " : " + player.name);
	}

    void OnMasterClientSwitched()
	{
		Debug.Log("OnMasterClientSwitched");

		// A client that becomes master client removes the banner, as the first master client does
		// in OnJoinedRoom.
		if(PhotonNetwork.isMasterClient)
		{
			if(Admob.bannerView!=null)
			{
				Admob.bannerView.Destroy();
			}
		}
	}

    void OnGUI()
	{

	}

	/// <summary>
	/// The ragdoll prefab is named by RAGDOLL_NAME; a coroutine runs up to its first yield at once,
	/// so it is instantiated within this call.
	/// </summary>
	private void Network_Create_Ragdoll(GameObject player)
	{
		string ragdoll_name = ObscuredPrefs.GetString ("RAGDOLL_NAME");

		GrayscaleEffect grayComponent = Camera.main.GetComponent<GrayscaleEffect> ();
		grayComponent.enabled = true;
		
		Transform _transform = player.GetComponent<Transform> ();

		PhotonNetwork.Destroy (player);
	  
		StartCoroutine(Create_Object(ragdoll_name, _transform));
	}

	/// <summary>
	/// Random.Range with int bounds excludes the upper bound, and starting at 1 skips index 0,
	/// which holds the group's own transform; a group with 5 spawn children gives an array of 6 and
	/// picks 1 to 5.
	/// </summary>
	public Transform Create_Position(int position_type)
	{
		Transform[] _trans = respawn_positions [position_type].GetComponentsInChildren<Transform> ();
		int rand_num = Random.Range (1, _trans.Length);

		Vector2 _originRotation = new Vector2 (_trans[rand_num].eulerAngles.y, 20);
		// Sends the spawn point's yaw with a pitch of 20 so the camera starts facing the way the
		// spawn point does.
		Camera.main.SendMessage ("Set_originRotation", _originRotation, SendMessageOptions.DontRequireReceiver);
		
		return _trans [rand_num];
	}

	public Transform Create_Position_Level()
	{
		int player_level_type = 0;
		
		int start_character = ObscuredPrefs.GetInt ("START_CHARACTER") - 1;
		int player_grade = ObscuredPrefs.GetInt ("PLAYER_GRADE_" + start_character);
		Debug.Log ("Create_Position_Level: " + player_grade);
		// Grades up to 10 use group 0, 11 to 40 group 1, 41 to 65 group 2 and higher group 3;
		// grade 50 uses respawn_positions_level[2].
		if (player_grade <= 10) {
			player_level_type = 0; 
		} else if (player_grade <= 40) {
			player_level_type = 1; 
		} else if (player_grade <= 65) {
			player_level_type = 2; 
		} else {
			player_level_type = 3; 
		} 

		Transform[] _trans = respawn_positions_level [player_level_type].GetComponentsInChildren<Transform> ();
		int rand_num = Random.Range (1, _trans.Length);
		
		Vector2 _originRotation = new Vector2 (_trans[rand_num].eulerAngles.y, 20);
		Camera.main.SendMessage ("Set_originRotation", _originRotation, SendMessageOptions.DontRequireReceiver);

		return _trans [rand_num];
	}

	/// <summary>
	/// Losing the connection, failing to connect, disconnecting and failing to create a room all
	/// lead to Set_Notice_Network.
	/// </summary>
	void OnConnectionFail(DisconnectCause cause) {
		Set_Notice_Network ();
	}
	
	void OnFailedToConnectToPhoton(DisconnectCause cause) {
		Set_Notice_Network ();
	}
	
	void OnDisconnectedFromPhoton() {
		Set_Notice_Network ();
	}
	
	void OnPhotonCreateRoomFailed() {	
		Set_Notice_Network ();
	}

	void OnPhotonJoinRoomFailed() {	
	}

	void OnApplicationQuit() {
		
		Debug.Log("OnApplicationQuit");
		
		if (PhotonNetwork.connected) {
			PhotonNetwork.Disconnect();
		}
	}

	void OnApplicationPause(bool pauseStatus)
	{
		Debug.Log("OnApplicationPause: " + pauseStatus);
		Debug.Log ("PhotonNetwork.connectionState: " + PhotonNetwork.connectionState);
		
		// Pausing disconnects, which in turn triggers OnDisconnectedFromPhoton and so
		// Set_Notice_Network.
		if (pauseStatus && PhotonNetwork.connectionState != ConnectionState.Disconnected) PhotonNetwork.Disconnect();
	}
	
	private void Set_Notice_Network()
	{
		// Sets ADMOB_INTERTITIAL before sending Move_Scene to the main camera; with
		// DontRequireReceiver nothing happens if no script there handles it.
		ObscuredPrefs.SetInt ("ADMOB_INTERTITIAL", 1);

		Camera.mainCamera.SendMessage("Move_Scene", "4Force Online Start Game", SendMessageOptions.DontRequireReceiver);
	}
}
