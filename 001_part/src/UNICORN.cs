/*
 * When the unit dies, the master client sends an RPC to the player recorded as its hunter. That
 * client asks the Master_Join object to create a Hellrot at this unicorn's transform and
 * network-destroys its own Player-tagged object.
 */
using UnityEngine;

public class UNICORN : MonoBehaviour {

	RPC_Damage _RPC_Damage;

	void Start () {
	
	}

	void Unitcon_Death()
	{
		if(PhotonNetwork.isMasterClient == true)
		{
			// Each step is null-checked, so a missing component, hunter or view ends the call
			// silently.
			_RPC_Damage = this.gameObject.GetComponent<RPC_Damage>();
			if(_RPC_Damage != null)
			{
				if(_RPC_Damage.hunter != null)
				{
					PhotonView unicorn_photonView = this.gameObject.GetComponent<PhotonView>();
					if(unicorn_photonView != null)
					{
						unicorn_photonView.RPC("Net_Unicon_Hunter", _RPC_Damage.hunter);
					}
				}
			}
		}
	}

	[PunRPC]
	void Net_Unicon_Hunter()
	{
		Debug.Log("************** Net_Unicon_Hunter");

		GameObject local_player = GameObject.FindWithTag("Player");
		if(local_player != null)
		{
			GameObject GameMgr = GameObject.Find("Master_Join");
			if(GameMgr != null)
			{
				GameMgr.SendMessage("Create_Hellrot", this.gameObject.transform, SendMessageOptions.DontRequireReceiver);
			}
			
			PhotonNetwork.Destroy(local_player);
		}
	}
}
