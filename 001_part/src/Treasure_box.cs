/*
 * Networked treasure box: on the master client, the first Player or wolf to touch it opens it and
 * is sent the exp and point reward by RPC. The box is network-destroyed time_destroy seconds
 * later, and its open state and timer sync to other clients.
 */
using UnityEngine;

public class Treasure_box : MonoBehaviour {

	public AnimationClip animation_open;

	public float exp = 0.0f;
	public float point = 0.0f;

	public bool open_flag = false;

	public float time_check = 0.0f;
	public float time_destroy = 8.0f;

	// 1 : 객체 초기화
	void Start()
	{
		// Adds a random bonus of up to the inspector value, truncated to an int; e.g. exp 10 ends
		// between 10 and 20.
		exp += (int)Random.Range(0.0f, exp);
		point += (int)Random.Range(0.0f, point);
	}

	// 5 : 매 프레임 호출
	void Update()
	{
		if(PhotonNetwork.isMasterClient && open_flag == true)
		{
			time_check += Time.deltaTime;
			if(time_check >= time_destroy)
			{
				PhotonNetwork.Destroy(this.gameObject);
			}
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if(PhotonNetwork.isMasterClient && open_flag == false)
		{
			if(other.tag == "Player" || other.tag == "OurWolf" || other.tag == "EnemyWolf")
			{
				open_flag = true;
				animation.CrossFade("box_open");

				PhotonView photonView = other.gameObject.GetComponent<PhotonView>();
				// The reward RPC goes only to the toucher's owner, with this box named as the
				// source.
				photonView.RPC("Net_Last_Damage_Hunter", photonView.owner, exp, point, "Treasure_box");

				audio.Play();
			}
		}
	}

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			stream.SendNext(open_flag);
			stream.SendNext(time_check);
		}
		else
		{
			open_flag = (bool)stream.ReceiveNext();
			time_check = (float)stream.ReceiveNext();
			// Remote clients replay the opening animation whenever the synced flag is true.
			if(open_flag == true)
			{
				animation.CrossFade("box_open");	
			}
		}
	}
}
