/*
 * Keeps a saved, slash-separated list of friend IDs and shows it in a reusable grid. It finds
 * which friends are online by connecting to the Photon server once per map name. A refresh resets
 * appVersion_cur and sizes four result arrays to the grid. Connect_Server then connects with the
 * current map name plus the stored server version. The lobby callback asks Photon for the friend
 * list, and OnUpdatedFriendList records online and in-room friends by list position before calling
 * Connect_Server for the next map. The loop ends after the last map, or early when as many friends
 * are online as there are list entries.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class Friend_List : MonoBehaviour {

	UIReuseGrid grid;

	/// <summary>
	/// Map names, one per server search, walked in order; index 12 onward are boss maps gated by
	/// Check_Boss_Level.
	/// </summary>
	public string[] appVersion;
	
	/// <summary>
	/// Index of the next map to connect to. It is incremented right after each connect, so during a
	/// search callback it is one past the map being searched.
	/// </summary>
	public int appVersion_cur = 0;

	public UILabel label_server_state;

	/// <summary>
	/// Raw split of the saved list, which can hold empty entries; it is passed as-is to Photon's
	/// friend search.
	/// </summary>
	public string[] friend_list;

	/// <summary>
	/// Per-friend results are indexed by position in Photon's friend list and sized by
	/// Create_FriendInfo. They are kept across all maps of one search, so a friend marked online or
	/// in a room on an earlier map stays marked.
	/// </summary>
	public string[] friendInfo_onoffline;

	public string[] friendInfo_room;

	public string[] friendInfo_appVersion;

	public string[] friendInfo_appVersion_scene;
	
	public string appVersion_now;

	public GameObject button_refresh;
	
	public GameObject button_add;

	/// <summary>
	/// True while a search is still walking the maps, false once it has finished.
	/// </summary>
	public bool proccessing_flag;

	public	UILabel searchID_Label;

	private int search_count = 0;

	public UILabel label_progress;
	public UISlider slider;

	/// <summary>
	/// Sum of players in rooms over the maps searched so far; shown in the status label and reset
	/// when a search ends.
	/// </summary>
	public int player_count = 0;

	public string appID = "YOUR_PHOTON_APP_ID";
	public string server = "app-us.exitgamescloud.com";
	public int port = 5055;

	
	void Start() 
	{
		if(Admob.bannerView != null)
		{
			Admob.bannerView.Destroy();
		}

		appVersion = new string[] {"4Force Online Barbarian's Wood", "4Force Online Combat Filed", "4Force Online Dwarf's Town",
			"4Force Online Fishing", "4Force Online Fishing Combat", "4Force Online Great wildness","4Force Online knights's field",
			"4Force Online Troll's Stone", "4Force Online Voiceless Forest", "Dinos Online Map Desert", "Dinos Online Map Kingkong",
			"Dinos Online Map PVP", "4Force Online Map Boss 3 Jungle_normal_WEREWOLF", "4Force Online Map Boss 3 Jungle_normal_DRAGONIDE",
			"4Force Online Map Boss 2 Water_normal_EVIL_WATCHER", "4Force Online Map Boss 1 Wildland Lava_normal_Hellhound", 
			"4Force Online Map Boss 0 Wildland_normal_MUMMY", "4Force Online Map Boss 0 Wildland_normal_ogre",
			"4Force Online Map Boss 3 Jungle_normal_TREE_ENT", "4Force Online Map Boss 1 Wildland Lava_normal_VAMPIRE", "4Force Online Map Boss 0 Wildland_normal_TROLL", 
			"4Force Online Map Boss 0 Wildland_normal_skeleton", "4Force Online Map Boss 0 Wildland_normal_CYCLOP","4Force Online Map Boss 1 Wildland Lava_normal_gargoyle",
			"4Force Online Map Boss 4 Lava_normal_CERBERUS", "4Force Online Map Boss 0 Wildland_normal_CHIMERA","4Force Online Map Boss 4 Lava_normal_Demon",
			"4Force Online Map Boss 2 Water_normal_fishman", "4Force Online Map Boss 0 Wildland_normal_GOLEM", "4Force Online Map Boss 1 Wildland Lava_normal_Cave_Monster",
			"4Force Online Map Boss 1 Wildland Lava_normal_wyvern", "4Force Online Map Boss 1 Wildland Lava_normal_CYCLOP_big",
			"4Force Online Map Boss 4 Lava_normal_bullhound", "4Force Online Map Boss 5 Snow_normal_Snow_queen", "4Force Online Map Boss 4 Lava_normal_Hellhound_Boss" };

		// The device ID serves as both player name and user ID, so the IDs friends save and search
		// for are device IDs.
		PhotonNetwork.playerName = SystemInfo.deviceUniqueIdentifier;
		PhotonNetwork.AuthValues = new AuthenticationValues{ UserId = PhotonNetwork.playerName };

		grid = GetComponentInChildren<UIReuseGrid>();

		Create_Data ();
	}

	void Create_Data()
	{
		string findData = ObscuredPrefs.GetString ("FRIEND_LIST");
		friend_list = findData.Split('/');
		
		Debug.Log("friend_list.Length: " + friend_list.Length);
		Debug.Log ("grid.MaxCellData: " + grid.MaxCellData);

		int friend_count = 0;

		// Blank entries, such as the single empty string an empty saved list splits into, are
		// skipped, so cell indexes count only real IDs.
		foreach(string s in friend_list)
		{
			if(s.Trim().Length == 0)
			{
				continue;
			}

			ItemCellData aItemCellData = new ItemCellData();
			aItemCellData.Index = friend_count++;
			aItemCellData.player_id = s;
			grid.AddItem(aItemCellData, false);
		}

		grid.UpdateAllCellData ();

		// With no friends there is nothing to search, so refresh is hidden.
		if (grid.MaxCellData <= 0) {
			button_refresh.SetActive(false);
		}
	}

	void Create_FriendInfo(bool connect_flag)
	{
		Debug.Log ("Create_FriendInfo================");

		if (grid.MaxCellData == 0) 
		{
			button_refresh.SetActive(false);
			return;
		}

		button_refresh.SetActive (true);

		
		
		string findData = ObscuredPrefs.GetString ("FRIEND_LIST");
		friend_list = findData.Split('/');

		// The arrays are sized to the grid, not to friend_list, which can also count blank
		// entries.
		friendInfo_onoffline = new string[grid.MaxCellData];
		friendInfo_room = new string[grid.MaxCellData];
		friendInfo_appVersion = new string[grid.MaxCellData];
		friendInfo_appVersion_scene = new string[grid.MaxCellData];

		// Add and delete pass false, so the arrays are rebuilt without starting a search.
		if(connect_flag)
		{
			Connect_Server();
		}
	}

	void Connect_Server()
	{
		// Each map is a separate app version, so any previous connection is dropped before the
		// next one is made.
		if (PhotonNetwork.connected) 
		{
			PhotonNetwork.Disconnect();
		}

		if (appVersion_cur >= appVersion.Length) {
			Debug.Log ("Connect_Server END: " + appVersion_cur);
			appVersion_cur = 0;

			// Entries never set to online, nulls included, become offline, so every friend ends
			// with a state.
			for (int i = 0; i < friendInfo_onoffline.Length; i++) {
				if (friendInfo_onoffline [i] != "online") {
					friendInfo_onoffline [i] = "offline";
				}
			}

			label_server_state.text = player_count + " completed search";

			button_refresh.SetActive(true);
			button_add.SetActive(true);

			proccessing_flag = false;
			slider.value = 1;

			player_count = 0;
		}
		else
		{
			button_refresh.SetActive(false);
			button_add.SetActive(false);

			appVersion_now = appVersion[appVersion_cur];
			
			Debug.Log ("appVersion_now: " + appVersion_now + "============================");
			
			float version = 0;
			
			// Only Android, iOS and the macOS editor read a stored version; on any other platform
			// it stays 0.
			if (Application.platform == RuntimePlatform.Android) {
				version = ObscuredPrefs.GetFloat ("SERVER_VERSION_ANDROID");
			}
			
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				version = ObscuredPrefs.GetFloat ("SERVER_VERSION_IOS");
			}
			
			if (Application.platform == RuntimePlatform.OSXEditor) {
				version = ObscuredPrefs.GetFloat ("SERVER_VERSION_ANDROID");
			}
			
			// Photon keeps players of different app versions apart, so map name plus version
			// selects one map's players.
			string mixAppVersion = appVersion_now + "_" + version;
			
			Debug.Log ("server: " + server);
			Debug.Log ("port: " + port);
			Debug.Log ("appID: " + appID);
			Debug.Log ("appVersion: " + mixAppVersion);
			
			PhotonNetwork.ConnectToMaster (server, port, appID, mixAppVersion);


			// Incremented after connecting, before any callback for this map runs.
			appVersion_cur++;

			proccessing_flag = true;

			Debug.Log("slider.value: " + ((float)appVersion_cur/(float)appVersion.Length));
			// With 35 maps, the slider reads 1/35 (about 0.029) after the first connect, and the
			// label shows 2%.
			slider.value = ((float)appVersion_cur/(float)appVersion.Length);
		}

		label_progress.text = ((int)(slider.value * 100)).ToString() + "%";
	}
	
	void OnJoinedLobby() 
	{
		Debug.Log ("countOfPlayers=================== " + PhotonNetwork.countOfPlayers);
		Debug.Log ("countOfPlayersInRooms=================== " + PhotonNetwork.countOfPlayersInRooms);
		Debug.Log ("friend_list=================== " + friend_list.Length);

		// Photon answers this request through OnUpdatedFriendList, which drives the next step of
		// the search.
		PhotonNetwork.FindFriends (friend_list);

		player_count += PhotonNetwork.countOfPlayersInRooms;
	}
	public void OnUpdatedFriendList()
	{
		Debug.Log("OnUpdatedFriendList is called when the list PhotonNetwork.Friends is refreshed.");
		
		if (PhotonNetwork.Friends != null)
		{
			Debug.Log ("PhotonNetwork.Friends: " + PhotonNetwork.Friends);

			int friend_count = 0;

			// Reset per map, so the early end below needs all friends online within a single map's
			// result.
			search_count = 0;

			foreach (FriendInfo info in PhotonNetwork.Friends)
			{
				Debug.Log("info: " + info.Name + " friend_count: " + friend_count);

				if(info.IsOnline)
				{
					friendInfo_onoffline[friend_count] = "online";

					search_count++;
				}

				bool isLevelCheckOK = true;

				// The result depends only on the current map, so it is the same for every friend
				// in this loop. A grade too low hides room details for that map but not online
				// status.
				isLevelCheckOK = Check_Boss_Level();

				if (info.IsInRoom && isLevelCheckOK)
				{
					friendInfo_room[friend_count] = info.Room;
					friendInfo_appVersion[friend_count] = appVersion_now;

					string[] appVersion_now_split = appVersion_now.Split('_');

					if(appVersion_now_split.Length > 0)
					{
						// For a boss map the scene is the text before the first underscore, e.g.
						// "4Force Online Map Boss 3 Jungle"; names without an underscore are kept
						// whole.
						friendInfo_appVersion_scene[friend_count] = appVersion_now_split[0];
					}
				}

				friend_count++;
			}
		}

		if(search_count >= friend_list.Length)
		{
			// Setting appVersion_cur to the map count makes the next Connect_Server take the
			// finishing branch.
			appVersion_cur = appVersion.Length;
		}

		// Called even when Friends is null, so the search still moves on to the next map.
		Connect_Server ();
	}

	/// <summary>
	/// Returns false only on a boss map whose required level is above the current character's
	/// grade. Maps 0–11 always return true; every boss map, the last one included, is checked
	/// against its own entry in the level table.
	/// </summary>
	bool Check_Boss_Level()
	{
		bool value = true;

		if(13 > appVersion_cur)
		{
			return true;
		}

		if(appVersion_cur > appVersion.Length)
		{
			return true;
		}

		Debug.Log ("appVersion_cur: " + appVersion_cur);

		// appVersion_cur is already one past the map being searched, so one less than that, less
		// 12, is the boss map's index counted from the first boss entry. The level table must have
		// at least as many entries as there are boss maps.
		int appVersion_cur_temp = appVersion_cur - 13; // 보스레벨때문에

		Debug.Log ("0_appVersion_cur: " + appVersion_cur_temp);

		int[] level = { 0, 3, 4, 5, 6, 7, 8, 9, 10, 13, 15, 18, 20, 23, 25, 28, 30, 33, 35, 40, 45, 50, 60 };

		// The grade is read from the slot of the character chosen at start, which is stored
		// one-based.
		int character_num = ObscuredPrefs.GetInt("START_CHARACTER") - 1;
		int level_num = ObscuredPrefs.GetInt("PLAYER_GRADE_" + character_num);

		// The first boss map (index 12) is searched with appVersion_cur 13, giving table index 0
		// and level 0. The last (index 34) gives index 22 and level 60.
		if(level_num >= level[appVersion_cur_temp])
		{
			value = true;
		}
		else
		{
			value = false;
		}


		return value;
	}

	void Update()
	{
		// While disconnected the label keeps its last text, such as the completed-search message.
		if (PhotonNetwork.connectionState == ConnectionState.Disconnected) {
			return;
		}

		label_server_state.text = player_count + " " + PhotonNetwork.connectionStateDetailed.ToString ();
	}



	
	public void Button_Back()
	{
		PhotonNetwork.Disconnect();
		
		string prev_scene = ObscuredPrefs.GetString ("MOVE_SCENE_PREV");

		Debug.Log ("MOVE_SCENE_PREV: " + prev_scene);

		// With no stored previous scene, or the start scene itself, play returns to the start
		// scene. Otherwise it goes to the home map of the saved character's camp; a camp outside
		// 0–3 moves nowhere.
		if(prev_scene == null || prev_scene == string.Empty || prev_scene == "4Force Online Start Game")
		{
			Camera.main.SendMessage("Move_Scene", "4Force Online Start Game", SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			int data_save_slot = ObscuredPrefs.GetInt ("START_CHARACTER") - 1;
			int player_camp;

			Debug.Log ("data_save_slot: " + data_save_slot);

			player_camp = ObscuredPrefs.GetInt ("DATA_CAMP_"+data_save_slot);
			Debug.Log ("PLAYER_CAMP: " + player_camp);

			if (player_camp == 0) {
				Camera.main.SendMessage("Move_Scene", "4Force Online Barbarian's Wood", SendMessageOptions.DontRequireReceiver);
			} else if (player_camp == 1) {
				Camera.main.SendMessage("Move_Scene", "4Force Online Dwarf's Town", SendMessageOptions.DontRequireReceiver);
			} else if (player_camp == 2) {
				Camera.main.SendMessage("Move_Scene", "4Force Online knights's field", SendMessageOptions.DontRequireReceiver);
			} else if (player_camp == 3) {
				Camera.main.SendMessage("Move_Scene", "4Force Online Troll's Stone", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public void Button_FriendADD()
	{
		if(string.IsNullOrEmpty(searchID_Label.text))
		{
			return;
		}

		string findData = ObscuredPrefs.GetString ("FRIEND_LIST");

		Debug.Log ("Button_Friend : " + findData.Contains(searchID_Label.text));

		// A substring test on the whole saved string, so an ID contained inside an already saved
		// ID counts as present and is not added.
		if(findData.Contains(searchID_Label.text) == false)
		{
			if (findData == null || findData == string.Empty) {
				findData = searchID_Label.text;
			}
			else
			{
				findData = findData + "/" + searchID_Label.text;
			}

			ObscuredPrefs.SetString ("FRIEND_LIST", findData);

			ItemCellData aItemCellData = new ItemCellData();
			// The new cell takes the next index after the existing cells.
			aItemCellData.Index = grid.MaxCellData;
			aItemCellData.player_id = searchID_Label.text;
			grid.AddItem(aItemCellData, true);

			Create_FriendInfo (false);
		}

		// The input is cleared whether or not the ID was added.
		searchID_Label.text = string.Empty;
	}

	public void Delete_Friend(IReuseCellData CellData)
	{
		grid.RemoveItem(CellData, true);

		// The ID leaves the saved list too, so a later refresh does not bring it back.
		string findData = string.Empty;
		foreach(string s in ObscuredPrefs.GetString ("FRIEND_LIST").Split('/'))
		{
			// Every entry equal to the deleted ID is dropped, duplicates included.
			if(s == ((ItemCellData)CellData).player_id)
			{
				continue;
			}

			if (findData == string.Empty) {
				findData = s;
			}
			else
			{
				findData = findData + "/" + s;
			}
		}

		ObscuredPrefs.SetString ("FRIEND_LIST", findData);
		Create_FriendInfo (false);
	}

	public void Button_Refresh()
	{
		// Hidden at once so a second tap cannot start another search while this one runs.
		button_refresh.SetActive (false);

		appVersion_cur = 0;
		Create_FriendInfo (true);
	}
	
	void OnApplicationPause(bool pauseStatus)
	{
		// Pausing drops the connection. A search in progress does not resume on its own, because
		// its next step waits on a server callback.
		if (pauseStatus == true && PhotonNetwork.connectionState != ConnectionState.Disconnected)
		{
			PhotonNetwork.Disconnect ();
		}
	}
}
