/*
 * Audits a player's saved stats for values that could not have been earned, and on a flagged
 * device stores PASS as 1 and quits. Check_Local runs once at Start against this device's own
 * ObscuredPrefs. On the master client, Update counts check_time up to hack_time and then asks
 * every other client for its data. Each client replies to the master through Net_Rcv_Player_Data,
 * which checks the values against ranges and point caps and sends Net_Player_Quit to any client
 * that fails. OnPhotonSerializeView shares check_time between clients, and each check overwrites
 * need_point.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class New_Hack_Search : MonoBehaviour {

	public float check_time;
	public float hack_time = 180;
	public string search_player_name;
	private PhotonView _PhotonView;


	/// <summary>
	/// Points implied by the four status levels; Check_Local and each reply check rewrite it, so it
	/// is not a running sum.
	/// </summary>
	private float need_point;


	// Use this for initialization
	void Start () {

		_PhotonView = GetComponent<PhotonView>();

		Check_Local();
		// Starting 10 seconds short of hack_time makes the master's first audit fire about 10
		// seconds after Start; with the default 180 this is check_time 170.
		check_time = hack_time - 10f;
	}
	
	void Check_Local()
	{
		int pass_flag = ObscuredPrefs.GetInt("PASS");
		int pay_flag = ObscuredPrefs.GetInt("PAYMENT_FLAG");

		Debug.Log("Check_Local pass_flag: " + pass_flag);
		Debug.Log("Check_Local PAYMENT_FLAG: " + pay_flag);


		// The stored START_CHARACTER minus one picks the key suffix, so a stored 1 reads keys
		// ending in _0.
		int FileIndex = ObscuredPrefs.GetInt("START_CHARACTER") - 1;

		
		float _PLAYER_POINT = ObscuredPrefs.GetFloat("PLAYER_POINT_" + FileIndex);
		
		// This point cap is tested before the pass and payment flags, so it applies whatever those
		// flags hold.
		if(_PLAYER_POINT >= 10000000f)
		{
			ObscuredPrefs.SetInt("PASS", 1);
			Application.Quit();
		}


		// A stored PASS or payment flag above zero skips the level audit below.
		if(pass_flag > 0 || pay_flag > 0) return;

		int grade = ObscuredPrefs.GetInt("PLAYER_GRADE_" + FileIndex);

		int lv0 = ObscuredPrefs.GetInt("STATUS_LEVEL_0_" + FileIndex);
		int lv1 = ObscuredPrefs.GetInt("STATUS_LEVEL_1_" + FileIndex);
		int lv2 = ObscuredPrefs.GetInt("STATUS_LEVEL_2_" + FileIndex);
		int lv3 = ObscuredPrefs.GetInt("STATUS_LEVEL_3_" + FileIndex);
		
		need_point = LevelUP(0, lv0);
		need_point += LevelUP(1, lv1);
		need_point += LevelUP(2, lv2);
		need_point += LevelUP(3, lv3);
		
		Debug.Log("need_point: " + need_point);


		float point_free_21 = ObscuredPrefs.GetFloat("HACK_FREE_MAX_POINT_21");
		float point_free_41 = ObscuredPrefs.GetFloat("HACK_FREE_MAX_POINT_41");
		float point_free_71 = ObscuredPrefs.GetFloat("HACK_FREE_MAX_POINT_71");


		// A missing or non-positive setting falls back to the built-in cap for that grade band.
		if(point_free_21 <= 0) point_free_21 = 1000000f;
		if(point_free_41 <= 0) point_free_41 = 10000000f;
		if(point_free_71 <= 0) point_free_71 = 50000000f;


		Debug.Log("HACK_FREE_MAX_POINT_21: " + point_free_21);
		Debug.Log("HACK_FREE_MAX_POINT_41: " + point_free_41);
		Debug.Log("HACK_FREE_MAX_POINT_71: " + point_free_71);


		bool hack_flag = false;
		// Grades below 21, from 21 to 40 and from 41 to 70 each have their own cap; grade 71 and
		// above gets no point check here.
		if(21 > grade)
		{
			if(need_point > point_free_21)
			{
				hack_flag = true;
			}
		}
		else if(41 > grade)
		{
			if(need_point > point_free_41)
			{
				hack_flag = true;
			}
		}
		else if(71 > grade)
		{
			if(need_point > point_free_71)
			{
				hack_flag = true;
			}
		}


		if(hack_flag == true)
		{
			ObscuredPrefs.SetInt("PASS", 1);
			Application.Quit();
		}
	}
	// Update is called once per frame
	void Update () {
	
		// Only the master runs the audit timer; it resets to zero on each audit, so audits repeat
		// every hack_time seconds.
		if(PhotonNetwork.isMasterClient == true)
		{
			check_time += Time.deltaTime;
			if(check_time >= hack_time)
			{
				check_time = 0;
				Send_Player_Data();
			}
		}
	}

	void OnGUI()
	{

		// These test buttons are drawn only when running in the macOS editor.
		if(Application.platform == RuntimePlatform.OSXEditor)
		{
			if (GUI.Button(new Rect(Screen.width/2, 0, 200, 100), "Player_Data"))
			{
				Send_Player_Data();
			}
			
			if (GUI.Button(new Rect(Screen.width/2, 100, 200, 100), "Search_Player_Set_Hack"))
			{
				Search_Player_Set_Hack();
			}
		}

	}

	void Search_Player_Set_Hack()
	{
		foreach (PhotonPlayer _photonPlayer in PhotonNetwork.playerList) 
		{

			Debug.Log("_photonPlayer.name: " + _photonPlayer.name);

			// Names are compared exactly, and only the first match is sent Net_Player_Quit, which
			// that client obeys only if the master sent it.
			if(_photonPlayer.name == search_player_name)
			{
				Debug.Log("Search_Player_Set_Hack OK==========================");
				_PhotonView.RPC("Net_Player_Quit", _photonPlayer);
				break;
			}
		}
	}


	public void Send_Player_Data()
	{
		// Every other client gets this client's player with the request and replies to that player
		// only.
		_PhotonView.RPC("Net_Rcv_And_Send_Player_Data", PhotonTargets.Others, PhotonNetwork.player);
	}


	/// <summary>
	/// Sums the cost of levels 1 through level for one stat; a level of zero or below leaves the
	/// loop unrun and returns 0. Example: LevelUP(0, 2) = 1960 + 2440 = 4400.
	/// </summary>
	float LevelUP(int type, int level)
	{

		float result_point = 0;

		for(int i = 1; i < (level + 1); i++)
		{	
			result_point += Level_NeedPoint(type, i);
		}
		
		return result_point;
	}
	
	/// <summary>
	/// Cost of one level: 1000 plus (level + 1) thousand times a factor that starts at 0.48 for
	/// type 0 and drops by 0.1 per type. Example: type 0, level 1 gives 1000 + 960 = 1960.
	/// </summary>
	int Level_NeedPoint(int type, int level)
	{
		int reqPoint;
		reqPoint = 1000 + (int)(1000 * (level+1) * (0.48 - (type * 0.1)));
		
		return reqPoint;
	}

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) 
	{ 
		if (stream.isWriting) 
		{ 
			// The writer sends its timer and readers overwrite theirs, so all clients see one
			// check_time.
			stream.SendNext(check_time);
		} 
		else 
		{ 
			check_time = (float)stream.ReceiveNext();
		} 
	}


	//=============================================
	[PunRPC]
	void Net_Rcv_And_Send_Player_Data(PhotonPlayer player, PhotonMessageInfo info)
	{
		// Only the master client audits, so only its request is answered and only its kick obeyed.
		if(info.sender != PhotonNetwork.masterClient) return;

		// The reply describes whichever character slot this device has selected.
		int FileIndex = ObscuredPrefs.GetInt("START_CHARACTER") - 1;
		
		string _ID = ObscuredPrefs.GetString("USER_ID_" +FileIndex);
		
		int _PLAYER_PAY = ObscuredPrefs.GetInt("PAYMENT_FLAG");
		int _PLAYER_GRADE = ObscuredPrefs.GetInt("PLAYER_GRADE_" + FileIndex);
		
		
		int level_attack = ObscuredPrefs.GetInt("STATUS_LEVEL_0_" + FileIndex);
		int level_defence = ObscuredPrefs.GetInt("STATUS_LEVEL_1_" + FileIndex);
		int level_move = ObscuredPrefs.GetInt("STATUS_LEVEL_2_" + FileIndex);
		int level_strength = ObscuredPrefs.GetInt("STATUS_LEVEL_3_" + FileIndex);
		
		// Assists come from fixed keys 0 to 3, not per slot, and their sum is sent as the honor
		// value that the master checks.
		int assist_0 = ObscuredPrefs.GetInt("PLAYER_ASSIST_" + 0);
		int assist_1 = ObscuredPrefs.GetInt("PLAYER_ASSIST_" + 1);
		int assist_2 = ObscuredPrefs.GetInt("PLAYER_ASSIST_" + 2);
		int assist_3 = ObscuredPrefs.GetInt("PLAYER_ASSIST_" + 3);
		int assist_total = assist_0 + assist_1 + assist_2 + assist_3;

		float REPORT_HACK = ObscuredPrefs.GetFloat("REPORT_HACK");

		// The reply goes only to the requesting player and includes this client's player, which
		// Net_Rcv_Player_Data compares with the real sender.
		_PhotonView.RPC("Net_Rcv_Player_Data", player, PhotonNetwork.player, _ID, _PLAYER_PAY,
		                _PLAYER_GRADE, level_attack, level_defence, level_move, level_strength, assist_total,
		                SystemInfo.deviceUniqueIdentifier, REPORT_HACK);
	}

	[PunRPC]
	void Net_Rcv_Player_Data(PhotonPlayer player, string _USER_ID, int _EFFECT_WOLF_FIRE, int _PLAYER_GRADE, 
	                         int level_attack, int level_defence, int level_move, int level_strength, int honor,
	                         string deviceUniqueIdentifier, float REPORT_HACK, PhotonMessageInfo info)
	{
		// A reply speaks only for its sender, so no peer can get another player kicked.
		if(info.sender != player) return;
		// The four levels are summed for the total-level range check.
		float _TOTAL_LEVEL = level_attack + level_defence + level_move + level_strength;
		
		Debug.Log("_USER_ID: " + _USER_ID +
		          " / PAY: " + _EFFECT_WOLF_FIRE + 
		          " / _PLAYER_GRADE: " + _PLAYER_GRADE +
		    	  " REPORT_HACK: " + REPORT_HACK +
				  " honor: " + honor +
		          " total_level: " + _TOTAL_LEVEL);
		
		// Each failed check sends Net_Player_Quit to the reporting player and returns, so one
		// reply can cause at most one kick.
		if(_PLAYER_GRADE > 75 || _PLAYER_GRADE < 0 || honor > 1000000)
		{
			Debug.Log("+++++++++++++++++++++++HACK _PLAYER_GRADE OUT");
			_PhotonView.RPC("Net_Player_Quit", player);
			Debug.Log("+++++++++++++++++++++++HACK _PLAYER_GRADE OUT");
			return;
		}
		
		if(_TOTAL_LEVEL >= 50000 || _TOTAL_LEVEL < 0)
		{
			Debug.Log("+++++++++++++++++++++++HACK _PLAYER_TOTAL_LEVEL OUT");
			_PhotonView.RPC("Net_Player_Quit", player);
			Debug.Log("+++++++++++++++++++++++HACK _PLAYER_TOTAL_LEVEL OUT");
			return;
		}
		
		// The reported levels are priced with the same table as Check_Local, but the caps below
		// come from this master's own prefs, not the sender's.
		need_point = LevelUP(0, level_attack);
		need_point += LevelUP(1, level_defence);
		need_point += LevelUP(2, level_move);
		need_point += LevelUP(3, level_strength);
		
		Debug.Log("need_point: " + need_point);


		float point_free_21 = ObscuredPrefs.GetFloat("HACK_FREE_MAX_POINT_21");
		float point_free_41 = ObscuredPrefs.GetFloat("HACK_FREE_MAX_POINT_41");
		float point_free_71 = ObscuredPrefs.GetFloat("HACK_FREE_MAX_POINT_71");

		if(point_free_21 <= 0) point_free_21 = 1000000f;
		if(point_free_41 <= 0) point_free_41 = 10000000f;
		if(point_free_71 <= 0) point_free_71 = 50000000f;


		// _EFFECT_WOLF_FIRE holds the sender's PAYMENT_FLAG; zero selects the grade-banded free
		// caps, as in Check_Local.
		if(_EFFECT_WOLF_FIRE == 0)
		{

			if(21 > _PLAYER_GRADE)
			{
				if(need_point > point_free_21)
				{
					Debug.Log("21+++++++++++++++++++++++HACK _PLAYER_POINT OUT");
					_PhotonView.RPC("Net_Player_Quit", player);
					Debug.Log("21+++++++++++++++++++++++HACK _PLAYER_POINT OUT");
					return;
				}
			}
			else if(41 > _PLAYER_GRADE)
			{
				if(need_point > point_free_41)
				{
					Debug.Log("41+++++++++++++++++++++++HACK _PLAYER_POINT OUT");
					_PhotonView.RPC("Net_Player_Quit", player);
					Debug.Log("41+++++++++++++++++++++++HACK _PLAYER_POINT OUT");
					return;
				}
			}
			else if(71 > _PLAYER_GRADE)
			{
				if(need_point > point_free_71)
				{
					Debug.Log("71+++++++++++++++++++++++HACK _PLAYER_POINT OUT");
					_PhotonView.RPC("Net_Player_Quit", player);
					Debug.Log("71+++++++++++++++++++++++HACK _PLAYER_POINT OUT");
					return;
				}
			}
		}
		else
		{

			// Any non-zero payment flag uses a single cap for all grades, 100000000 by default,
			// and kicks at equality too, unlike the free caps.
			float point_pay = ObscuredPrefs.GetFloat("HACK_PAY_MAX_POINT");
			
			if(point_pay <= 0) point_pay = 100000000f;


			if(need_point >= point_pay)
			{
				Debug.Log("+++++++++++++++++++++++HACK HACK_PAY_MAX_POINT OUT");
				_PhotonView.RPC("Net_Player_Quit", player);
				Debug.Log("+++++++++++++++++++++++HACK HACK_PAY_MAX_POINT OUT");
				return;
			}
		}
	}


	[PunRPC]
	void Net_Player_Quit(PhotonMessageInfo info)
	{
		// Only a request from the current master is acted on, and PASS is stored as 1 before
		// quitting.
		if(info.sender != PhotonNetwork.masterClient) return;
		ObscuredPrefs.SetInt("PASS", 1);
		Application.Quit();
	}
}
