/*
 * A trigger that moves the local player's root object back to init_transform when any of its
 * colliders enters, unless that player is on the Player_1 layer.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class SnowWolf_SafeArea : MonoBehaviour {

	public Transform init_transform;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.transform.root.tag=="Player")
		{
            PhotonView scene_pv = other.transform.root.gameObject.GetComponent<PhotonView>();
            // Only the owning client moves its own player, so the root must carry a PhotonView.
            if (scene_pv.isMine)
            {
                Debug.Log("=====================" + other.transform.root.gameObject.layer.Equals(LayerMask.NameToLayer("Player_1")));
                if (!other.transform.root.gameObject.layer.Equals(LayerMask.NameToLayer("Player_1")))
                {
                    other.transform.root.gameObject.transform.position = init_transform.position;
                }
            }
		}

	}
}
