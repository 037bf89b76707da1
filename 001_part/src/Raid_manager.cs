/*
 * Spawns the raid bosses for the boss named in the LOAD_RAID_BOSS preference and settles the end
 * of the raid across the room. Only the master client calls Create_Boss, and only once. It sets
 * the room's player limit, instantiates networked scene objects at chosen respawn points, and sets
 * boss_clear_count to the number of bosses that must die. state, create_boss_flag and
 * boss_clear_count are streamed to other clients. Death_Boss and Death_Kingkong send RPCs that
 * grant rewards, show the result popup, record the clear in preferences and close the room.
 */
using UnityEngine;

public class Raid_manager : MonoBehaviour 
{
	/// <summary>
	/// Spawn points used by the boss layouts below; the ten-spawn layout needs at least ten
	/// entries, and GOLEM uses indices 8 and 9.
	/// </summary>
	public Transform[] respawn_boss;


	public string load_raid_boss;	
	/// <summary>
	/// 0 means bosses are not yet spawned and 1 means they are; state 1 does nothing in Update.
	/// </summary>
	public int state = 0;
	public bool create_boss_flag = false;

	/// <summary>
	/// Bosses still alive; Death_Boss ends the raid when this falls to zero or below.
	/// </summary>
	public int boss_clear_count;
	public int hunter_viewID;	

	PhotonView _PhotonView;

	public GameObject Button_Pet;
	void Start()
	{
		load_raid_boss = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString ("LOAD_RAID_BOSS");

		_PhotonView = gameObject.GetComponent<PhotonView>();

		Button_Pet = GameObject.FindWithTag("Button_Pet");
	}

	void Update()
	{
		if(PhotonNetwork.isMasterClient == false)
		{
			return;
		}

		// Because create_boss_flag is also synced, a client that becomes master after receiving it
		// does not spawn a second set.
		if(state == 0)
		{		
			if(create_boss_flag == false)
			{
				Create_Boss();
			}
		}
		else if(state == 1)
		{
			
		}
	}

	void Create_Boss()
	{
		Transform respawn_boss_transform = null;
		// BOSS_MODE 0 is the base layout and 1 adds extra spawns for most bosses; any other value
		// keeps only the base spawns.
		int boss_mode = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("BOSS_MODE");

		// Room limit is 10 for skeleton, Hellhound and EVIL_WATCHER (8 in mode 1) and for
		// TREE_ENT, DRAGONIDE and WEREWOLF, and 16 for every other boss.
		if (load_raid_boss == "skeleton" || load_raid_boss == "Hellhound" || load_raid_boss == "EVIL_WATCHER") 
		{
			PhotonNetwork.room.maxPlayers = 10;
			if (boss_mode == 1) 
			{
				PhotonNetwork.room.maxPlayers = 8;
			}
		} 
		else if(load_raid_boss == "TREE_ENT" || load_raid_boss == "DRAGONIDE" || load_raid_boss == "WEREWOLF")
		{
			PhotonNetwork.room.maxPlayers = 10;
		}
		else 
		{
			PhotonNetwork.room.maxPlayers = 16;
		}

		
		// Counts three kills: the boss at point 1 plus, in mode 0, gargoyles at points 0 and 2, or
		// in mode 1, CYCLOP_big raised three units at those points.
		if(load_raid_boss == "Hellhound_Boss")
		{
			boss_clear_count = 3;
			respawn_boss_transform = respawn_boss[1];
			PhotonNetwork.InstantiateSceneObject("Raid Monsters/" + load_raid_boss, respawn_boss_transform.position, respawn_boss_transform.rotation, 0, null);			
			
			if(boss_mode == 0)
			{				
				respawn_boss_transform = respawn_boss[0];
				PhotonNetwork.InstantiateSceneObject("Raid Monsters/gargoyle", respawn_boss_transform.position, respawn_boss_transform.rotation, 0, null);

				respawn_boss_transform = respawn_boss[2];
				PhotonNetwork.InstantiateSceneObject("Raid Monsters/gargoyle", respawn_boss_transform.position, respawn_boss_transform.rotation, 0, null);
			}
			else if(boss_mode == 1)
			{
				respawn_boss_transform = respawn_boss[0];
				PhotonNetwork.InstantiateSceneObject("Raid Monsters/CYCLOP_big", respawn_boss_transform.position + Vector3.up*3, respawn_boss_transform.rotation, 0, null);

				respawn_boss_transform = respawn_boss[2];
				PhotonNetwork.InstantiateSceneObject("Raid Monsters/CYCLOP_big", respawn_boss_transform.position + Vector3.up*3, respawn_boss_transform.rotation, 0, null);
			}
		}
		else if(load_raid_boss == "GOLEM")
		{
			boss_clear_count = 1;
			respawn_boss_transform = respawn_boss[8];
			// GOLEM spawns its '_Controller' prefab rather than the plain name, with a second one
			// at point 9 in mode 1.
			PhotonNetwork.InstantiateSceneObject("Raid Monsters/" + load_raid_boss + "_Controller", respawn_boss_transform.position, respawn_boss_transform.rotation, 0, null);


			if(boss_mode == 1)
			{
				respawn_boss_transform = respawn_boss[9];
				PhotonNetwork.InstantiateSceneObject("Raid Monsters/" + load_raid_boss + "_Controller", respawn_boss_transform.position, respawn_boss_transform.rotation, 0, null);
				boss_clear_count = 2;
			}			
			
		}
		else if(load_raid_boss == "MUMMY" || load_raid_boss == "CYCLOP" || load_raid_boss == "VAMPIRE" || load_raid_boss == "wyvern" 
			|| load_raid_boss == "gargoyle" || load_raid_boss == "Cave_Monster" || load_raid_boss == "CYCLOP_big" || load_raid_boss == "Demon"
			|| load_raid_boss == "bullhound" || load_raid_boss == "fishman" || load_raid_boss == "TREE_ENT" || load_raid_boss == "DRAGONIDE" 
			|| load_raid_boss == "WEREWOLF" || load_raid_boss == "Snow_queen")
		{
			boss_clear_count = 1;
			// Middle spawn point by integer division, e.g. 5 points gives index 2; mode 1 adds a
			// second boss at the last point.
			respawn_boss_transform = respawn_boss[respawn_boss.Length/2];
			PhotonNetwork.InstantiateSceneObject("Raid Monsters/" + load_raid_boss, respawn_boss_transform.position, respawn_boss_transform.rotation, 0, null);

			if(boss_mode == 1)
			{
				respawn_boss_transform = respawn_boss[respawn_boss.Length - 1];
				PhotonNetwork.InstantiateSceneObject("Raid Monsters/" + load_raid_boss, respawn_boss_transform.position, respawn_boss_transform.rotation, 0, null);
				boss_clear_count = 2;
			}	
		}
		else if(load_raid_boss == "ogre" || load_raid_boss == "TROLL" || load_raid_boss == "CHIMERA" ||  load_raid_boss == "CERBERUS")
		{
			// Two bosses at the first and last points, plus a third at the middle point in mode 1.
			boss_clear_count = 2;
			respawn_boss_transform = respawn_boss[0];
			PhotonNetwork.InstantiateSceneObject("Raid Monsters/" + load_raid_boss, respawn_boss_transform.position, respawn_boss_transform.rotation, 0, null);

			respawn_boss_transform = respawn_boss[respawn_boss.Length - 1];
			PhotonNetwork.InstantiateSceneObject("Raid Monsters/" + load_raid_boss, respawn_boss_transform.position, respawn_boss_transform.rotation, 0, null);

			if(boss_mode == 1)
			{
				respawn_boss_transform = respawn_boss[respawn_boss.Length/2];
				PhotonNetwork.InstantiateSceneObject("Raid Monsters/" + load_raid_boss, respawn_boss_transform.position, respawn_boss_transform.rotation, 0, null);
				boss_clear_count = 3;
			}	
		}
		else if(load_raid_boss == "skeleton" || load_raid_boss == "Hellhound" || load_raid_boss == "EVIL_WATCHER")
		{			
			boss_clear_count = 5;
			// boss_clear_count doubles as the loop bound: mode 0 fills points 0 to 4, and mode 1
			// then fills 5 to 9 for ten in total.
			for(int i  = 0;i < boss_clear_count;i++)
			{
				respawn_boss_transform = respawn_boss[i];
				PhotonNetwork.InstantiateSceneObject("Raid Monsters/" + load_raid_boss, respawn_boss_transform.position, respawn_boss_transform.rotation, 0, null);
			}

			if(boss_mode == 1)
			{		
				boss_clear_count = 10;
				for(int i  = 5;i < boss_clear_count;i++)
				{
					respawn_boss_transform = respawn_boss[i];
					PhotonNetwork.InstantiateSceneObject("Raid Monsters/" + load_raid_boss, respawn_boss_transform.position, respawn_boss_transform.rotation, 0, null);
				}				
			}
		}


		// Set after spawning so Update never calls Create_Boss again on this client.
		create_boss_flag = true;
		state = 1;
	}


	/// <summary>
	/// Each call counts one kill. The decrement happens even when the hunter's PhotonView is not
	/// found, but the rewards and the result are then not sent.
	/// </summary>
	public void Death_Boss(int _hunter_viewID, float _exp, float _point)
	{
		hunter_viewID = _hunter_viewID;
		--boss_clear_count;
		

		PhotonView _PhotonView_Damage = PhotonView.Find(hunter_viewID);
		if(_PhotonView_Damage)
		{
			// The float-only Net_Death_Boss overload runs on every client, so each one grants the
			// rewards; the result popup and room closing follow only after the last kill.
			_PhotonView.RPC("Net_Death_Boss", PhotonTargets.All, _exp, _point);

			if(boss_clear_count <= 0)
			{
				_PhotonView.RPC("Net_Death_Boss_Result", PhotonTargets.All);
				// A room that is hidden and closed no longer shows in the lobby list and cannot be
				// joined.
				PhotonNetwork.room.visible = false;
				PhotonNetwork.room.open = false;
			}
		}
	}

	/// <summary>
	/// Single-kill path that identifies the winner by the layer name of the hunter's object. The
	/// layer-taking overloads let only matching clients claim rewards, and only the hunter's owner
	/// receives Net_Set_Pet with 1.
	/// </summary>
	public void Death_Kingkong(int _hunter_viewID, float _exp, float _point)
	{
		Debug.Log("Death_Kingkong==========================");
		hunter_viewID = _hunter_viewID;		
		
		PhotonView _PhotonView_Damage = PhotonView.Find(hunter_viewID);
		if(_PhotonView_Damage)
		{
			_PhotonView.RPC("Net_Death_Boss", PhotonTargets.All, LayerMask.LayerToName(_PhotonView_Damage.gameObject.layer), _exp, _point);
			_PhotonView.RPC("Net_Death_Boss_Result", PhotonTargets.All, LayerMask.LayerToName(_PhotonView_Damage.gameObject.layer));
			_PhotonView.RPC("Net_Set_Pet", _PhotonView_Damage.owner, 1);
			PhotonNetwork.room.visible = false;
			PhotonNetwork.room.open = false;
		}
	}

	/// <summary>
	/// Write and read order must match (state, create_boss_flag, boss_clear_count); reordering one
	/// side misreads the others.
	/// </summary>
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting) 
		{				
			stream.SendNext(state);
			stream.SendNext(create_boss_flag);
			stream.SendNext(boss_clear_count);
		} 
		else 
		{			
			state = (int)stream.ReceiveNext();
			create_boss_flag = (bool)stream.ReceiveNext();
			boss_clear_count = (int)stream.ReceiveNext();
		}
	}

	[PunRPC]
	void Net_Death_Boss(string hunter_layer, float _exp, float _point)
	{

		// Each client compares the winning layer with its own stored layer name, so only clients
		// on the winning side get the exp and points.
		string player_layer = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("USER_WOLF_LAYER");
	


		if(hunter_layer == player_layer)
		{	
			Debug.Log("hunter_layer : player_layer========================= " + hunter_layer + " == " + player_layer);

			RPC_Damage _RPC_Damage = FindObjectOfType(typeof(RPC_Damage)) as RPC_Damage;
			_RPC_Damage.Net_Last_Damage_Hunter(_exp, _point, "BOSS");
			
		}
	}

	[PunRPC]
	void Net_Death_Boss( float _exp, float _point)
	{		
		RPC_Damage _RPC_Damage = FindObjectOfType(typeof(RPC_Damage)) as RPC_Damage;
		_RPC_Damage.Net_Last_Damage_Hunter(_exp, _point, "BOSS");		
	}
	[PunRPC]
	void Net_Death_Boss_Result(string hunter_layer)
	{
		Debug.Log("Net_Death_Boss_Result========================= " + hunter_layer);
		string player_layer = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("USER_WOLF_LAYER");

		GameObject _Popup_Raid = Instantiate(Resources.Load("Notice/Popup_Raid"), Vector3.zero, Quaternion.identity) as GameObject;	
		Debug.Log ("_Popup_Raid_Result: " + _Popup_Raid);
		if(_Popup_Raid)
		{
			Popup_Raid_Result _Popup_Raid_Result = _Popup_Raid.GetComponent<Popup_Raid_Result>();
			if(_Popup_Raid_Result)
			{
				// Winners get a success popup and set BOSS_CLEAR_HELLGATE_{level}_{cur} to 1;
				// everyone else gets a failure popup naming the winning camp.
				if(hunter_layer == player_layer)
				{
				_Popup_Raid_Result.Set_Init(true);


				int hellgate_level_select = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("HELLGATE_LEVEL_SELECT");
				int cur = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("HELLGATE_LEVEL_SELECT_CUR_" + hellgate_level_select);
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("BOSS_CLEAR_HELLGATE_" + hellgate_level_select + "_" + cur, 1);
				}
				else
				{
					_Popup_Raid_Result.Set_Init(false,"Victory Camp is " + Get_Camp(hunter_layer));
				}
			}
		}
	}
	[PunRPC]
	void Net_Death_Boss_Result()
	{
		GameObject _Popup_Raid = Instantiate(Resources.Load("Notice/Popup_Raid"), Vector3.zero, Quaternion.identity) as GameObject;	
		if(_Popup_Raid)
		{
			Popup_Raid_Result _Popup_Raid_Result = _Popup_Raid.GetComponent<Popup_Raid_Result>();
			if(_Popup_Raid_Result)
			{
				_Popup_Raid_Result.Set_Init(true);

				// The clear is keyed by the selected hellgate level and its current stage, e.g.
				// level 2 stage 4 writes BOSS_CLEAR_HELLGATE_2_4.
				int hellgate_level_select = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("HELLGATE_LEVEL_SELECT");
				int cur = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("HELLGATE_LEVEL_SELECT_CUR_" + hellgate_level_select);
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("BOSS_CLEAR_HELLGATE_" + hellgate_level_select + "_" + cur, 1);
			}
		}
	}
	[PunRPC]
	void Net_Set_Pet(int _pet)
	{		
		// The save slot index is START_CHARACTER minus one. The pet flag is stored for that slot,
		// and the pet button is shown only if the tag lookup in Start found it.
		int character = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("START_CHARACTER") - 1;
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("PET_FLAG_" + character, _pet);

		if(_pet >= 1 && Button_Pet)
		{
			Button_Pet.SetActive(true);
		}
	}

	/// <summary>
	/// Maps the four player layers to camp names; any other layer gives null, which the caller's
	/// string concatenation shows as empty.
	/// </summary>
	string Get_Camp(string layer_name)
	{
		string _str = null;
		if(layer_name == "Player")
		{
			_str = "COMPSOGNATHUS";
		}
		else if(layer_name == "Player_1")
		{
			_str = "VELOCIRAPTOR";
		}
		else if(layer_name == "Player_2")
		{
			_str = "OVIRAPTOR";
		}
		else if(layer_name == "Player_3")
		{
			_str = "DILOPHOSAURUS";
		}
		return _str;
	}
}
