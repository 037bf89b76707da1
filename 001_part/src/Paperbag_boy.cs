/*
 * Destroys this networked object after it has existed for destroy_time seconds. The master client
 * advances check_time, and OnPhotonSerializeView copies the timer to other clients.
 */
using UnityEngine;

public class Paperbag_boy : MonoBehaviour {

	public float check_time;
	public float destroy_time = 180;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		if(PhotonNetwork.isMasterClient == true)
		{
			check_time += Time.deltaTime;
			if(check_time >= destroy_time)
			{
				PhotonNetwork.Destroy(gameObject);
			}
		}
	}
	
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) 
	{ 
		if (stream.isWriting) 
		{ 
			stream.SendNext(check_time);
		} 
		else 
		{ 
			check_time = (float)stream.ReceiveNext();
		} 
	}
}
