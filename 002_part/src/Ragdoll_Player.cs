using UnityEngine;

/// <summary>
/// A fallen player's ragdoll. On the owner it counts down create_time seconds and then asks
/// Master_Join to respawn the player.
/// </summary>
public class Ragdoll_Player : MonoBehaviour
{
	//---------------------
	private	PhotonView 	_PhotonView;
	
	private	UILabel		label_count;
	
	public	float		create_time = 10f ;//대기 시간.
	private	float		check_time;
	
	private	bool		create_flag;
	
	public 	Transform	camera_target;
	PlayerSound 		playerSound;
	
	public void Start () 
	{
		_PhotonView 	= gameObject.GetComponent(typeof(PhotonView)) as PhotonView;
		
		playerSound		= GetComponent(typeof(PlayerSound)) as PlayerSound;
		
		if( _PhotonView.isMine )
		{
			// The ragdoll takes the Player tag while waiting, so tag-based lookups such as the
			// pet's Search_Player find it.
			gameObject.tag = "Player";
			//카메라 타겟 변경.
			if(camera_target!=null) Camera.mainCamera.SendMessage("Set_Camera_Target",camera_target,SendMessageOptions.DontRequireReceiver);
			
			//정보창 켜져있으면 끄기.
			if( Check_Popup() )
			{
				Camera.mainCamera.SendMessage("CharacterHUD_OnOff", false, SendMessageOptions.DontRequireReceiver);//정보창 끄기
			}
			
			//공룡 죽을때 효과음 출력 ( 플레이어_죽음 )
			if( playerSound ) playerSound.SetAudioPlay( Random.Range( 0, playerSound.audio_clip.Length ) ,false);
			
			//유저 킬 수 0초기화.
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("PLAYER_USER_KILL", 0);
		}
		else
		{
			//캐릭터 외형 생성 플레이어 탈때 사운드 출력( 플레이어_탈기 )
			if( playerSound ) playerSound.SetAudioPlay2( Random.Range( 0, playerSound.audio_clip.Length ) ,false,1);
		}
	}
	//=======================
	public void Update () 
	{
		//내 것이 아니면 리턴.
		if( !_PhotonView.isMine ) return;
		
		//생성되었으면 리턴.
		if( create_flag ) return;
		
		//대기 시간 뒤 부활.
		check_time+=Time.deltaTime;
		// Truncated to whole seconds, so the respawn fires when less than one second remains. With
		// create_time 10, that is after about 9 seconds.
		int _seconds = (int)(create_time - check_time);
		
		if( _seconds <= 0 )
		{
			// create_flag, set inside, makes this fire only once.
			Create_Player();
		}
	}
	//=======================
	public void Create_Player()
	{
		//생성했다.
		create_flag = true;
		
		//부활지역 공룡
		gameObject.tag = "Ragdoll";

		//========================
		//유저킬 횟수
		int _user_count = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("PLAYER_DEATH_POINT_COUNT");

		//게임위치 이동
		GameObject _Master_OBJ = GameObject.Find("Master_Join");
		// Without Master_Join, no respawn is requested and the death counter is left as is.
		// create_flag still blocks any retry.
		if ( _Master_OBJ )
		{
			//유저킬 30값 이상이면 유저킬 값 초기화를 하고 TRICERATOPS_FLAG를 1로 셋팅한다.
			if( _user_count >= 30 )
			{
				//유저킬 값 초기화.
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("PLAYER_DEATH_POINT_COUNT", 0);
				//메인메뉴 에서 읽어서 텍커로스 소환하도록
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("TRICERATOPS_FLAG", 1);
			}
		
			// The counter reset above happens before the respawn request, so the flag is already
			// set when the menu reads it.
			_Master_OBJ.SendMessage("Create_Player", SendMessageOptions.DontRequireReceiver);
		}
	}
	//==========================
	//정보창이 있는지 찾는다.
	public bool Check_Popup()
	{
		//팝업화면 찾기.
		bool _flag = false;


		// Any one of the three popup tags being present counts as an open popup.
		GameObject _obj = GameObject.FindWithTag("Popup_Map");
		if( _obj != null )
		{
			_flag = true;
		}
		
		_obj = GameObject.FindWithTag("Popup_Info");
		if( _obj != null )
		{
			_flag = true;
		}

		_obj = GameObject.FindWithTag("Popup_Notice");
		if( _obj != null )
		{
			_flag = true;
		}
		
		return _flag;
	}
	
}
