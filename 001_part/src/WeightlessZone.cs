/*
 * Acts only for the locally owned Player: plays a sound on entry, sends Jump_Weightless(true) each
 * frame inside, and on exit sends Jump_Weightless(false) and stops the sound.
 */
using UnityEngine;

public class WeightlessZone : MonoBehaviour {

	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player")
		{
			PhotonView photonView_other = other.gameObject.GetComponent<PhotonView>();
			if(photonView_other.isMine == true)
			{
				audio.Play();
			}
		}
	}

	void OnTriggerStay(Collider other)
	{
		if(other.tag == "Player")
		{
			PhotonView photonView_other = other.gameObject.GetComponent<PhotonView>();
			if(photonView_other.isMine == true)
			{
				other.gameObject.SendMessage("Jump_Weightless", true, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	void OnTriggerExit(Collider other)
	{
		// Exit checks the root object's tag and view, whereas entry and stay check the collider's
		// own object.
		if(other.transform.root.tag == "Player")
		{
			PhotonView photonView_other = other.transform.root.gameObject.GetComponent<PhotonView>();
			if(photonView_other.isMine == true)
			{
				other.transform.root.gameObject.SendMessage("Jump_Weightless", false, SendMessageOptions.DontRequireReceiver);
				audio.Stop();
			}
		}
	}
}
