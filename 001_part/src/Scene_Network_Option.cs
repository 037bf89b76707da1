/*
 * Manages the online options screen: it connects to a Photon master server for a chosen region,
 * lists the UI languages, and shows connection status. Awake restores the saved region toggle and
 * language, then connects to the stored address. The region buttons save an index and an address,
 * then reconnect through ReConnection_Server. OnReceivedRoomListUpdate keeps user_count up to
 * date, and OnGUI reads it each GUI event.
 */
using UnityEngine;
using System.Xml.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;

public class Scene_Network_Option : MonoBehaviour {
	
	public UIToggle[] 	toggle;
	public UILabel 		label;
	public UIPopupList 	popupList;

	private int user_count = 0;
	
	/// <summary>
	/// Public, so a value set in the Inspector replaces this initializer. appID, appVersion and
	/// port are passed to every ConnectToMaster call in this class.
	/// </summary>
	public string appID   = "YOUR_PHOTON_APP_ID";
	private string appVersion = "1.0";
	private int port = 5055;
	
	void Awake () {

		// The index chooses which region toggle starts active. The region buttons write 0 to 3, in
		// toggle order, and a key that was never set reads as 0.
		int select_master_server = PlayerPrefs.GetInt ("MASTER_SERVER");
		toggle[select_master_server].startsActive = true;
		Debug.Log ("select_master_server: " + select_master_server);

        string server = PlayerPrefs.GetString("MASTER_SERVER_ADDRESS");
		// With no saved address, for example on first launch, the US host is used so a connection
		// is still attempted.
		if (string.IsNullOrEmpty(server)) {
            server = "app-us.exitgamescloud.com";
        }

        Debug.Log ("server: " + server);
        PhotonNetwork.ConnectToMaster(server, port, this.appID, this.appVersion);
		
		popupList.items.Add(SystemLanguage.English.ToString());
		popupList.items.Add(SystemLanguage.French.ToString());
		popupList.items.Add(SystemLanguage.German.ToString());
		popupList.items.Add(SystemLanguage.Russian.ToString());
		popupList.items.Add(SystemLanguage.Spanish.ToString());
		popupList.items.Add(SystemLanguage.Turkish.ToString());
		popupList.items.Add(SystemLanguage.Korean.ToString());
		
		string systemlanguage = PlayerPrefs.GetString("LANGUAGE");
		Debug.Log ("language: " + systemlanguage);	
		// The popup's default selection is replaced only when a language was saved earlier by
		// Button_Select_Languge.
		if (!string.IsNullOrEmpty(systemlanguage)) {
			popupList.value = systemlanguage;
		} 
	}

	public void Button_Select_Languge() {
		Debug.Log ("Button_Select_Languge: " + popupList.value);
		PlayerPrefs.SetString("LANGUAGE", popupList.value);
	}

	void OnGUI() {

		// Runs on every GUI event, so the label follows the live state: disconnected, connected
		// with the summed player count, or the state name while connecting.
		if (!PhotonNetwork.connected && !PhotonNetwork.connecting) {

			label.text = "Connection status: Disconnected";

		} else if (PhotonNetwork.connected) {

			label.text = "Connection Total User: " + user_count;

		} else {

			label.text = "Connection status: " + PhotonNetwork.connectionState;

		}
	}

	void ReConnection_Server() {

		// Drops the current connection before connecting to the address that the calling region
		// button just saved.
		PhotonNetwork.Disconnect();

		string server = PlayerPrefs.GetString("MASTER_SERVER_ADDRESS");

		PhotonNetwork.ConnectToMaster(server, this.port, this.appID, this.appVersion);

	}

	public void Button_US() {
		PlayerPrefs.SetInt("MASTER_SERVER", 0);
		PlayerPrefs.SetString("MASTER_SERVER_ADDRESS", "app-us.exitgamescloud.com");
		ReConnection_Server();
	}

	public void Button_EU() {
		PlayerPrefs.SetInt("MASTER_SERVER", 1);
		PlayerPrefs.SetString("MASTER_SERVER_ADDRESS", "app-eu.exitgamescloud.com");
		ReConnection_Server();
	}
	
	public void Button_Asia() {
		PlayerPrefs.SetInt("MASTER_SERVER", 2);
		PlayerPrefs.SetString("MASTER_SERVER_ADDRESS", "app-asia.exitgamescloud.com");
		ReConnection_Server();
	}

	public void Button_Japan() {
		PlayerPrefs.SetInt("MASTER_SERVER", 3);
		PlayerPrefs.SetString("MASTER_SERVER_ADDRESS", "app-jp.exitgamescloud.com");
		ReConnection_Server();
	}

	public void Button_Back() {
		PhotonNetwork.Disconnect();
        SendMessage("Move_Scene", "Life Of Black Tiger Scene Main2", SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Photon room-list callback. It resets the total and then adds playerCount from every listed
	/// room, so the label shows players in listed rooms.
	/// </summary>
	private void OnReceivedRoomListUpdate() {
		Debug.Log("We received a room list update, total rooms now: " + PhotonNetwork.GetRoomList().Length);
		
		user_count = 0;
		foreach (var room in PhotonNetwork.GetRoomList()) {
			user_count += room.playerCount;
		}
	}
	
	/// <summary>
	/// Quit and pause both drop the connection. Only Awake and the region buttons call
	/// ConnectToMaster, so nothing here reconnects after a pause.
	/// </summary>
	void OnApplicationQuit() {
		
		if (PhotonNetwork.connected)
			PhotonNetwork.Disconnect();
	}
	
	void OnApplicationPause() {
		
		if (PhotonNetwork.connected)
			PhotonNetwork.Disconnect();
	}
}
