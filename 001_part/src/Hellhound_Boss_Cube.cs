/*
 * Starts a boss fight when something enters this trigger. The master client acts only once: it
 * sends Set_status 0 to the object tagged Fantasy_AttackAnimal and, in boss mode 1, spawns two
 * CYCLOP_big scene objects. start_flag is streamed from the owning view, so other clients receive
 * the same value.
 */
using UnityEngine;

public class Hellhound_Boss_Cube : MonoBehaviour {
	public Transform[] respawn_boss;

	private bool start_flag = false;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnTriggerEnter (Collider other) {
		if(PhotonNetwork.isMasterClient && !start_flag)
		{
			start_flag = true;
			
			GameObject hell_boss = GameObject.FindWithTag ("Fantasy_AttackAnimal");

			Debug.Log ("hell_boss: " + hell_boss);

			if(hell_boss)
			{
				hell_boss.SendMessage("Set_status", 0, SendMessageOptions.DontRequireReceiver);
			}

			int boss_mode = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("BOSS_MODE");

			if(boss_mode == 1)
			{
				// In this mode respawn_boss needs at least two entries.
				PhotonNetwork.InstantiateSceneObject("Raid Monsters/CYCLOP_big", respawn_boss[0].position, respawn_boss[0].rotation, 0, null);
				PhotonNetwork.InstantiateSceneObject("Raid Monsters/CYCLOP_big", respawn_boss[1].position, respawn_boss[1].rotation, 0, null);
			}
		}
	}

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if(stream.isWriting)
		{
			stream.SendNext(start_flag);
		}
		else
		{
			start_flag = (bool)stream.ReceiveNext();
		}
	}
}
