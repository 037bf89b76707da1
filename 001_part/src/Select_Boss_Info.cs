/*
 * Shows how many rooms and players exist for a single boss version. Connect_Server takes an index
 * into appVersion, connects to the Photon master with that name plus the platform's stored server
 * version, and sets both labels to a checking message. When OnJoinedLobby fires, it writes the
 * room count and the player count minus one to the labels and disconnects, so each lookup is one
 * short connection.
 */
using UnityEngine;
public class Select_Boss_Info : MonoBehaviour
{
	public string[] appVersion;
	public string appID = "YOUR_PHOTON_APP_ID"; // you get this when you create a PhotonCloud game at http://cloud.exitgames.com/
	public string server = "app-us.exitgamescloud.com";
	public int port = 5055;
	public string appVersion_now;

	public UILabel room_info;
	public UILabel player_info;

	public int room_count;
	public int player_count;

	void Awake()
	{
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
	}

	/// <summary>
	/// appVersion_cur must lie within the array filled in Awake (0 to 22); any existing connection
	/// is dropped first so the new version string takes effect.
	/// </summary>
	void Connect_Server(int appVersion_cur)
	{
		if(PhotonNetwork.connected)
		{
			PhotonNetwork.Disconnect();
		}

		
		
		room_info.text = "room: cheking...";
		player_info.text = "player: cheking...";
		//=================================보스
		
		appVersion_now = appVersion[appVersion_cur];
		
		float server_version = 0;
		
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
		
		// Rebuilt from the array entry on every call, so the suffix is never appended twice; e.g.
		// server version 1.5 gives '..._MUMMY_1.5'.
		appVersion_now = appVersion_now + "_" + server_version;
		PhotonNetwork.ConnectToMaster(server, port, appID, appVersion_now);
	}

	
	void OnJoinedLobby()
	{		
		Debug.Log("countOfPlayersInRooms=================== " + PhotonNetwork.countOfRooms);
		Debug.Log("countOfPlayers=================== " + PhotonNetwork.countOfPlayers);
		Debug.Log("countOfPlayersInRooms=================== " + PhotonNetwork.countOfPlayersInRooms);
						
		room_count = PhotonNetwork.countOfRooms;
		// Rooms come from countOfRooms, and the player figure is countOfPlayers minus one.
		player_count = PhotonNetwork.countOfPlayers - 1;

		room_info.text = "room: " + room_count;
		player_info.text = "player: " + player_count;

		PhotonNetwork.Disconnect();
	}
}
