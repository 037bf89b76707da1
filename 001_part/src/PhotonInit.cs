/*
 * Connects to Photon and joins a random room, or creates one for up to 20 players when none is
 * found, then spawns a networked Cube at the origin.
 */
using UnityEngine;

public class PhotonInit : MonoBehaviour {

	// Use this for initialization
	void Awake () {

		PhotonNetwork.ConnectUsingSettings("1.0");

	}

	void OnJoinedLobby()
	{
		PhotonNetwork.JoinRandomRoom();
	}

	void OnPhotonRandomJoinFailed()
	{
		PhotonNetwork.CreateRoom("MyRoom",true, true, 20);
	}


	void OnJoinedRoom()
	{
		PhotonNetwork.Instantiate(
			"Cube",
			new Vector3(0.0f, 0.0f, 0.0f),
			Quaternion.identity, 0);


	}

	void OnGUI()
	{
		GUILayout.Label(
			PhotonNetwork.connectionStateDetailed.ToString()
			);
	}
}
