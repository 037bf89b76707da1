/*
 * Scans player activity across every boss version string by connecting to the Photon master server
 * once for each entry of appVersion in turn. It lists the bosses that have players in rooms and
 * that the current character's grade allows. Start fills the array and calls Connect_Server. Each
 * OnJoinedLobby callback adds that version's counts, may add a grid row through Create_Data,
 * advances appVersion_cur and calls Connect_Server again, which disconnects before the next
 * connect. When the index passes the end, the totals are shown, the refresh button returns and the
 * index resets; Button_Refresh reloads the scene to scan again.
 */
using UnityEngine;
public class Raid_List : MonoBehaviour
{
	UIReuseGrid grid;
	public string[] appVersion;

	public int appVersion_cur = 0;

	public string appID = "YOUR_PHOTON_APP_ID"; // you get this when you create a PhotonCloud game at http://cloud.exitgames.com/
	public string server = "app-us.exitgamescloud.com";
	public int port = 5055;

	public UILabel label_server_state;
	public string appVersion_now;
	public GameObject button_refresh;
	/// <summary>
	/// True while a connection for some version is under way; set false after the last version has
	/// been handled.
	/// </summary>
	public bool proccessing_flag = false;

	public UILabel searchID_Label;
	int search_count = 0;

	public UILabel label_progress;
	public UISlider slider;

	public int player_count;
	public int room_count;
	/// <summary>
	/// Running index given to each grid row that Create_Data adds.
	/// </summary>
	int cell_count = 0;

	void Start()
	{
		if (Admob.bannerView != null) {
			Admob.bannerView.Destroy ();
		}
		appVersion = new string[]{
			"4Force Online Map Boss 3 Jungle_normal_WEREWOLF",
			"4Force Online Map Boss 3 Jungle_normal_DRAGONIDE",
			"4Force Online Map Boss 2 Water_normal_EVIL_WATCHER",
			"4Force Online Map Boss 1 Wildland Lava_normal_Hellhound",
			"4Force Online Map Boss 0 Wildland_normal_MUMMY",
			"4Force Online Map Boss 0 Wildland_normal_ogre",
			"4Force Online Map Boss 3 Jungle_normal_TREE_ENT",
			"4Force Online Map Boss 1 Wildland Lava_normal_VAMPIRE",
			"4Force Online Map Boss 0 Wildland_normal_TROLL",
			"4Force Online Map Boss 0 Wildland_normal_skeleton",
			"4Force Online Map Boss 0 Wildland_normal_CYCLOP",
			"4Force Online Map Boss 1 Wildland Lava_normal_gargoyle",
			"4Force Online Map Boss 4 Lava_normal_CERBERUS",
			"4Force Online Map Boss 0 Wildland_normal_CHIMERA",
			"4Force Online Map Boss 4 Lava_normal_Demon",
			"4Force Online Map Boss 2 Water_normal_fishman",
			"4Force Online Map Boss 0 Wildland_normal_GOLEM",
			"4Force Online Map Boss 1 Wildland Lava_normal_Cave_Monster",
			"4Force Online Map Boss 1 Wildland Lava_normal_wyvern",
			"4Force Online Map Boss 1 Wildland Lava_normal_CYCLOP_big",
			"4Force Online Map Boss 4 Lava_normal_bullhound",
			"4Force Online Map Boss 5 Snow_normal_Snow_queen",
			"4Force Online Map Boss 4 Lava_normal_Hellhound_Boss"
		};

		grid = GetComponentInChildren<UIReuseGrid>();

		Connect_Server();
	}
	
	void Connect_Server()
	{
		if(PhotonNetwork.connected)
		{
			PhotonNetwork.Disconnect();
		}

		// End of the scan: reached when OnJoinedLobby has advanced past the last entry, e.g.
		// appVersion_cur reaching 23 with 23 names.
		if(appVersion_cur >= appVersion.Length)
		{
			Debug.Log("Connect_Server END: " + appVersion_cur);
			appVersion_cur = 0;
			label_server_state.text = "(" + room_count + ")" + "completed search" + "(" + player_count + ")";
			button_refresh.SetActive(true);
			proccessing_flag = false;
			slider.value = 1;
		}
		else
		{				
			button_refresh.SetActive(false);
		//=================================보스

			appVersion_now = appVersion[appVersion_cur];
					
			Debug.Log("appVersion_now: " + appVersion_now + "============================");

			float server_version = 0;

			// The version is suffixed with a stored server version for the platform, so clients
			// share a master only when name and number both match; the macOS editor uses the
			// Android value and other platforms keep 0.
			if(Application.platform == RuntimePlatform.Android)
			{
				server_version = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat("SERVER_VERSION_ANDROID");
			}
			else if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				server_version = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat("SERVER_VERSION_IOS");
			}
			else if(Application.platform == RuntimePlatform.OSXEditor)
			{
				server_version = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat("SERVER_VERSION_ANDROID");
			}

			string appVersion_server = appVersion_now + "_" + server_version;
			PhotonNetwork.ConnectToMaster(server, port, appID, appVersion_server);
			proccessing_flag = true;
			// Progress before this connection: e.g. index 5 of 23 gives 5/23 ≈ 0.217, which the
			// label below shows as 21%.
			slider.value = (float)appVersion_cur/(float)appVersion.Length;
		}

		label_progress.text = (int)(slider.value * 100) + "%";
	}

	/// <summary>
	/// Photon callback after connecting; it runs once per version and drives the next step of the
	/// scan.
	/// </summary>
	void OnJoinedLobby()
	{
		Debug.Log("countOfPlayers=================== " + PhotonNetwork.countOfPlayers);
		Debug.Log("countOfPlayersInRooms=================== " + PhotonNetwork.countOfPlayersInRooms);
		int room_count_cur = PhotonNetwork.countOfPlayersInRooms;
		// One is subtracted per version before adding to the player total; room_count accumulates
		// countOfPlayersInRooms, not a count of rooms.
		player_count += (PhotonNetwork.countOfPlayers - 1);
		room_count += room_count_cur ;
					
		// A row is added only when someone is in a room for this version and the character's grade
		// meets that boss's requirement.
		if(room_count_cur > 0 && Check_Boss_Level())
		{
			Create_Data();
		}


		appVersion_cur++;
		Connect_Server();
	}

	private void Create_Data()
	{
		Debug.Log ("Create_Data=====================================================0" );
		// Example: '...Boss 0 Wildland_normal_MUMMY' splits into '...Boss 0 Wildland', 'normal'
		// and 'MUMMY'; the row label takes only the last piece, so a name such as Cave_Monster
		// yields 'Monster'.
		string[] appVersion_data = appVersion_now.Split('_');
		if(appVersion_data.Length > 0)
		{			
			Debug.Log ("Create_Data=====================================================1" );
				ItemCellData item = new ItemCellData();
				item.Index = cell_count++;			
				item.scene = appVersion_now;
				item.player_id = appVersion_data[appVersion_data.Length - 1] + " HUNTING....";
				item.scene_id = appVersion_data[0];
				grid.AddItem(item, false);			
			
			grid.UpdateAllCellData();
		}	
	}

	/// <summary>
	/// raid_level runs parallel to appVersion: index 5 (ogre) requires grade 7 and index 22
	/// requires 60. The grade is read for the save slot START_CHARACTER minus one.
	/// </summary>
	bool Check_Boss_Level()
	{	
		bool flag = true;
		if(appVersion_cur >= appVersion.Length)
		{
			return true;
		}
		
		Debug.Log ("Check_Boss_Level appVersion_cur: " + appVersion_cur);
		
		int[] raid_level = new int[]{0,3,4,5,6,7,8,9,10,13,15,18,20,23,25,28,30,33,35,40,45,50,60};
		
		int data_save_slot = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("START_CHARACTER") - 1;		
		int player_grade = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("PLAYER_GRADE_" + data_save_slot);
		
		Debug.Log ("Check_Boss_Level player_grade: " + player_grade);
		Debug.Log ("Check_Boss_Level raid_level[ appVersion_cur ]: " + raid_level[appVersion_cur]);
		
		
		
		if(player_grade >= raid_level[appVersion_cur])
		{
			flag = true;
		}
		else
		{
			flag = false;
		}
		
		return flag;
	}

	public void Button_Refresh()
	{
		Application.LoadLevel(Application.loadedLevel);
	}

	public void Button_Back()
	{		
		PhotonNetwork.Disconnect();

		string _name = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString ("MOVE_SCENE_PREV");
		Debug.Log ("MOVE_SCENE_PREV: " + _name);
		// With no stored previous scene, or when it is the start scene itself, the player goes
		// back to the start scene. Otherwise the camp stored for the save slot picks one of four
		// scenes, and a camp outside 0 to 3 sends no message.
		if(_name == null || _name == string.Empty || _name == "4Force Online Start Game")
		{			
			Camera.main.SendMessage("Move_Scene", "4Force Online Start Game", SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			int data_save_slot = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("START_CHARACTER") - 1;
			Debug.Log("data_save_slot: " + data_save_slot);
			int user_camp = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("DATA_CAMP_" + data_save_slot);
			Debug.Log("PLAYER_CAMP: " + user_camp);

			if(user_camp == 0)
			{
				Camera.main.SendMessage("Move_Scene", "4Force Online Barbarian's Wood", SendMessageOptions.DontRequireReceiver);
			}
			else if(user_camp == 1)
			{
				Camera.main.SendMessage("Move_Scene", "4Force Online Dwarf's Town", SendMessageOptions.DontRequireReceiver);
			}
			else if(user_camp == 2)
			{
				Camera.main.SendMessage("Move_Scene", "4Force Online knights's field", SendMessageOptions.DontRequireReceiver);
			}
			else if(user_camp == 3)
			{
				Camera.main.SendMessage("Move_Scene", "4Force Online Troll's Stone", SendMessageOptions.DontRequireReceiver);		
			}
		}
	}

	void Update()
	{
		// Status text is refreshed only while some connection exists, so the completion summary
		// written by Connect_Server stays once the state reaches Disconnected.
		if(PhotonNetwork.connectionState == ConnectionState.Disconnected)
		{
			return;
		}

		label_server_state.text = PhotonNetwork.connectionStateDetailed.ToString();
	}
}
