/*
 * Connects with the stored settings, joins a random room from the lobby, creates an open, visible
 * 20-player room when none is found, and then spawns the player prefab at a fixed point. The first
 * player in a room stores their id in the static playerWhoIsIt.
 */
using UnityEngine;

public class Network : MonoBehaviour 
{
	static PhotonView ScenePhotonView;
	
	public static int playerWhoIsIt = 0;

	void Start() 
	{
		PhotonNetwork.ConnectUsingSettings("0.1");
		ScenePhotonView = GetComponent<PhotonView>();
	}
    
	void OnJoinedLobby()
	{
		Debug.Log("OnJoinedLobby");
        PhotonNetwork.JoinRandomRoom();
	}
    
    void OnPhotonRandomJoinFailed()
	{
		Debug.Log("OnPhotonRandomJoinFailed");
        PhotonNetwork.CreateRoom(null, true, true, 20);
	}
	
	void OnJoinedRoom()
	{
		Debug.Log("OnJoinedRoom");
				
		// A player list of one means this client opened the room.
		if(PhotonNetwork.playerList.Length == 1)
			playerWhoIsIt = PhotonNetwork.player.ID;
		
        PhotonNetwork.Instantiate("Tiger Player Network", new Vector3(250.3316f,0.7392759f,99.71061f), Quaternion.identity,0);   
	}
    
    void Update()
	{
		
	}
}
