/*
 * Drives a companion wolf as a per-frame state machine, but only while isControll is set, which
 * Pet_Wolf_Remote does on the owning client. On that client, Start stores baseline distances and
 * speeds, then reads the pet's grade from ObscuredPrefs and rescales those stats from the
 * baselines. Each Update finds the tagged player if needed and runs the handler for pet_state.
 * Check_Player then revises that state from the distance to the player and the player's attack
 * target. check_time is one timer that all handlers share and reset on transitions. Set_EXP adds
 * experience, raises the grade while thresholds are met, and reapplies stats.
 */
using UnityEngine;

public class Pet_Wolf : MonoBehaviour 
{
	//===================================
	public float			health			= 100;	//애완동물 HP
	public float			health_Max		= 100;	//애완동물 전체 HP
	
	public float 			walk_speed			= 1f;	//걷기 속도
	public float 			run_speed			= 3f;	//뛰기 속도
	public float			attack_Distance 	= 0.8f;	//공격거리

	/// <summary>
	/// Assigned only on the owning client in Start; the state handlers dereference it, so they rely
	/// on that client being the one running them.
	/// </summary>
	private Transform		_transform;			//오브젝트
	
	public bool				isControll;			//제어중
	/// <summary>
	/// Advanced once per Check_State and compared against idle_time, attack_idle_time, walk_time
	/// and the attack clip length; every state change that starts a timed phase resets it to 0.
	/// </summary>
	public float			check_time;			//시간 체크용.
	//===================================
	//애니메이션
	public AnimationClip[]	idleAnimation;		//Idle 애니메이션
	public int				idleAnimation_type;	//Idle 애니메이션 타입
	
	public AnimationClip	walkAnimation;		//걷기 애니메이션
	public AnimationClip	runAnimation;		//달리기 애니메이션
	
	public AnimationClip[]	attackAnimation;	//공격 애니메이션
	public AnimationClip	deathAnimation;		//사망 애니메이션
	public AnimationClip	jump_AttackAnimation;//점프후 공격방어 애니메이션
	private	bool			jump_AttackAnimation_flag;
	public float			runAnimationSpeed 	= 1;//달리기 속도
	
	float 					idle_time 			= 3;	//대기 시간
	float 					attack_idle_time 	= 1;	//공격후 대기 시간
	float 					walk_time 			= 5;	//목표물 찾을때까지 움직이는 시간
	float 					attack_time 		= 1;	//공격 시간
	//==================================
	Vector3 				freePosition;			//이동위치
	//==================================
	Transform				target;				//목표물
	bool					attack_flag;		//공격 체크
	public int				attack_type;		//공격 타입
	bool					attack_Check_flag;	//공격 체크
	//==================================
	//1인칭 정보테이블
	public PET_WOLF 		pet_state;			//애완동물 상태
	public SphereCollider   body_collider;		//몸체
	public Transform		player;				//플레이어 위치
	public float			player_distance_min = 10;		//플레이어 추격거리
	public float			player_distance_max = 30;		//플레이어 최대추격거리
	public ThirdPersonController	playerController;	//캐릭터 컨트롤러

	/// <summary>
	/// Baseline values captured in Start, so Set_Init adds grade bonuses to the originals instead
	/// of compounding on values already raised.
	/// </summary>
	private float			attack_Distance_temp;
	private float			player_distance_min_temp;
	private float			player_distance_max_temp;
	
	private float			walk_speed_temp;
	private float			run_speed_temp;
	
	//=============================
	//외형 제어
	public float			body_size = 1;		//몸체 크기.
	
	//=============================
	public int				grade = -1;			//애완동물 등급
	public GameObject		create_Effect;		//부화용이펙트
	//=============================
	//포톤 관련 변수
	public PhotonView		_PhotonView;
	//=============================
	public int			fire_flag;			//화염 조건
	#region 기본 클래스 함수
	//====================================
	public virtual void Start()
	{
		audio.minDistance = 10;
		
		//알깨어나 캐릭캐리어로 나오는 이펙트
		Instantiate( create_Effect, transform.position ,transform.rotation);
		
		
		// Only the owning client caches baselines and applies grade data; remote copies get their
		// grade through Set_Grade_Data from the network stream.
		if( _PhotonView.isMine )
		{
			_transform			= this.transform;
			
			attack_Distance_temp = attack_Distance;
			player_distance_min_temp = player_distance_min;
			player_distance_max_temp = player_distance_max;
			walk_speed_temp		 = this.walk_speed;
			run_speed_temp		 = this.run_speed;
			fire_flag 			 = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("PET_FIRE_FLAG");

			
			fire_flag = 1;
			Set_Init_Data();
			//플레이어 찾기전에 일단 플레이어 찾게 끔.
		}
	}
	//====================================
	public virtual void Update () 
	{
		// Keeps the AI idle on clients that do not own this pet, whose pose and animation come
		// from the network instead.
		if (!isControll) return;

		Search_Player();
		Check_State();
    }
	//====================================
	public virtual void Check_State()
	{
		check_time += Time.deltaTime;
         // The state handler runs first, then Check_Player may overwrite pet_state in the same
         // frame, so player-distance rules take priority over a handler's own transition.
         if ( pet_state ==	PET_WOLF.Idle				)		Idle();							//대기
    else if ( pet_state == 	PET_WOLF.Walking			)		Warking();						//걷기 상태
    else if ( pet_state == 	PET_WOLF.Chasing_Player		)		Chasing_Player();				//플레이어 추격
    else if ( pet_state == 	PET_WOLF.Chasing_Target		)		Chasing_Target();				//목표물 추격
    else if ( pet_state == 	PET_WOLF.Attack				)		Attack();						//목표물 공격
    else if ( pet_state == 	PET_WOLF.Attack_Idle		)		Attack_Idle();					//공격후 수비상태
			
		Check_Player();
	}
	#endregion
	//====================================
	#region 상태체크
	//대기상태
	public virtual void Set_Idle()
	{
		pet_state	= PET_WOLF.Idle;
		check_time	= 0;		
	}
	//====================================
	//플레이어 위치 체크
	public virtual void Check_Player()
	{		
		//플레이어 없을때
		if ( player == null ) 
		{
			Set_Idle();
		}
		else
		{
			// Vector from the player to the pet; only its magnitude is used below.
			Vector3 _offset = _transform.position - player.transform.position;

			if ( pet_state == PET_WOLF.Idle || pet_state == PET_WOLF.Walking )//대기, 걷기중
			{
				// With the halved threshold further down, this forms a dead band: with
				// player_distance_min 10, chasing starts at 10 or more and stops only at 5 or
				// less.
				if ( _offset.magnitude >= player_distance_min )		//플레이어와 거리가 멀때
				{
					pet_state = PET_WOLF.Chasing_Player;
				}
				else	//플레이어가 타겟중일때
				{
					// Joins the player's fight by adopting the player's current attack target.
					if ( playerController._characterState == CharacterState.Attack && playerController.attackAnimal )
					{
						target 		= playerController.attackAnimal.gameObject.transform;
						pet_state	= PET_WOLF.Chasing_Target;
					}
				}
			}
			else if ( pet_state == PET_WOLF.Chasing_Player )		//플레이어 추격
			{
				if ( _offset.magnitude <= player_distance_min/2 )		//플레이어와 가까울때
				{
					pet_state = PET_WOLF.Idle;
					check_time = 0;
				}
			}
			else if ( pet_state == PET_WOLF.Attack || pet_state == PET_WOLF.Attack_Idle )						//타겟유지
			{
				// Within player_distance_max the pet follows the player's current target or goes
				// idle when the player has none; beyond it the pet abandons the fight and returns
				// to the player.
				if ( _offset.magnitude < player_distance_max ) 						//플레이어가 근처에 있을때
				{
					//타겟변경.
					if ( playerController != null ) 
					{
						if ( playerController.attackAnimal == null ) 
						{
							pet_state = PET_WOLF.Idle;
						}
						else
						{
							//타겟중일때 타겟 변경 시.
							target 	= playerController.attackAnimal.gameObject.transform;
						}
					}
				}
				else						//플레이어가 멀리 있을때 플레이어에 접근
				{
					pet_state = PET_WOLF.Chasing_Player;
				}
			}

			//공격중이아닐때 통과
			if ( pet_state == PET_WOLF.Idle || pet_state == PET_WOLF.Attack_Idle )
			{
				// Kinematic while standing in Idle or Attack_Idle, so physics does not push the
				// pet; the moving states re-enable dynamics for MovePosition.
				rigidbody.isKinematic = true;
			}
			else
			{
				rigidbody.isKinematic = false;
			}
		}		
	}
	#endregion
	#region 동작
	//====================================
	//가만히 대기
	public virtual void Idle()
	{
		if( check_time >= idle_time )
        {
            pet_state		= PET_WOLF.Walking;
        	// Integer Random.Range excludes the upper bound, so the wander point is offset by -10
        	// to 9 on x and z at the current height.
        	freePosition	= new Vector3(_transform.position.x+ Random.Range(-10,10), _transform.position.y, _transform.position.z+ Random.Range(-10,10));
            
			check_time		= 0;
			// Clearing the target here means any fight must be picked up again through
			// Check_Player.
			target			= null;
			attack_flag		= false;
			attack_type 	= 0;
			attack_Check_flag = false;
        }
        else
        {
            Set_Animation(idleAnimation[idleAnimation_type]	, 1);
        }
	}
	//====================================
	//공격후 대기 상수도 잡는다.
	public virtual void Attack_Idle()
	{
		if( check_time >= attack_idle_time )
        {
            pet_state	= PET_WOLF.Chasing_Target;
            check_time	= 0;		
        }
        else
        {
            Set_Animation(idleAnimation[idleAnimation_type]	, 1);
        }
	}
	//====================================
	//걷기
	public virtual void Warking()
	{
		if( check_time >= walk_time )
        {
            Set_Idle();
        }
        else
        {
            Set_Animation(walkAnimation		, 1);
			// Turns at most 180 degrees per second toward freePosition while moving along the
			// current forward direction, so the path curves toward the point.
			RotateTowardsPosition( freePosition, 180);
			int dis_y = -10;
			Vector3 dir = _transform.TransformDirection(Vector3.forward) + new Vector3(0,dis_y,0);
			rigidbody.MovePosition(_transform.position + _transform.TransformDirection(Vector3.forward) * walk_speed * Time.deltaTime);
        }
	}
	//====================================
	//플레이어 추격
	public virtual void Chasing_Player()
	{
		Set_Animation(runAnimation, runAnimationSpeed);
		float angle = Mathf.Abs( RotateTowardsPosition( player.position, 360 ) );
		
		// Speed falls off with heading error: 0 degrees gives 1, 45 gives 0.5, 90 or more gives 0,
		// so the pet turns in place before running.
		float _speed_scale = Mathf.Clamp01( ((90-angle)/90) );
		
		Vector3 dir = _transform.TransformDirection( Vector3.forward * _speed_scale );
		int dis_y = -10;
		Vector3 pos_dir = _transform.TransformDirection(Vector3.forward) + new Vector3(0,dis_y,0);
		
		rigidbody.MovePosition(_transform.position + dir * run_speed * Time.deltaTime);
	}
	//====================================
	//공격목표 추격
	public virtual void Chasing_Target()
	{
		if (target == null) 
		{
			Set_Idle();
		}
		else
		{
			Set_Animation(runAnimation, runAnimationSpeed);
			float angle = Mathf.Abs( RotateTowardsPosition( target.position, 360 ) );
			float _speed_scale = Mathf.Clamp01( ((90-angle)/90) );
		
			Vector3 dir = _transform.TransformDirection( Vector3.forward * _speed_scale );
			
			int dis_y = -10;
			Vector3 pos_dir = _transform.TransformDirection(Vector3.forward) + new Vector3(0,dis_y,0);
			
			rigidbody.MovePosition(_transform.position + dir * run_speed * Time.deltaTime);
			
			//목표와 가까울때 공격
			Vector3 _offset = _transform.position - target.position;
			// Close enough to strike, so the next frame's Attack handler starts an attack.
			if (attack_Distance >= _offset.magnitude ) 
			{
				pet_state = PET_WOLF.Attack;
			}
		}
	}
	//====================================
	//공격할때
	public virtual void Attack()
	{
		//타겟이 널일때
		if( target == null )
		{
			Set_Idle();
		}
		else
		{
			//공격 초기화
			if( !animation.IsPlaying(attackAnimation[attack_type].name) )
			{
				check_time 			= 0;
				// ClampForever holds the clip on its last frame instead of looping it.
				animation[attackAnimation[attack_type].name].wrapMode = WrapMode.ClampForever;
				
				float angle			= Angle(target);
				_transform.Rotate( 0, angle, 0 );
				
				gameObject.SendMessage("Send_Damage", target.gameObject);
				audio.Play();
			}

			Set_Animation(attackAnimation[attack_type], 1);
			// After one clip length the pet rests in Attack_Idle, which returns to Chasing_Target
			// after attack_idle_time; that cycle repeats strikes while the target stays in range.
			if( check_time >= animation[attackAnimation[attack_type].name].length )
			{
				check_time		= 0;
				pet_state		= PET_WOLF.Attack_Idle;						//시간이지나면 잠시쉼
			}
		}
	}
	#endregion
	#region 회전
	//====================================
	// 대상위치 타겟추정
	public virtual float RotateTowardsPosition (Vector3 targetPos, float rotateSpeed) 
	{
		// Signed yaw to the target in local space, positive to the right. The turn is clamped to
		// rotateSpeed times deltaTime, for example 360 at 0.02 s gives at most 7.2 degrees. The
		// full unclamped angle is returned for speed scaling.
		Vector3 relative = transform.InverseTransformPoint(targetPos);
		float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
		float deltaRotation = rotateSpeed * Time.deltaTime;
		float rotation = Mathf.Clamp(angle, -deltaRotation, deltaRotation);
		transform.Rotate(0, rotation, 0);
		
		return angle;
	}
	//====================================
	//타겟과의 각도
	public virtual float Angle()
	{
		if( target == null ) return 0;
		Vector3 relative = transform.InverseTransformPoint(target.position);
		float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
		return angle;
	}
	//====================================
	// 타겟과의 각도
	public virtual float Angle(Transform _target)
	{
		if( _target == null ) return 0;
		Vector3 relative = transform.InverseTransformPoint(_target.position);
		float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
		return angle;
	}
	#endregion
	//====================================
	#region 플레이어 찾아오기
	public virtual void Search_Player()
	{
		// Searching stops once a player is held; an object counts only if it has a
		// ThirdPersonController.
		if( player )
		{
			return;
		}
		
		GameObject _obj = GameObject.FindGameObjectWithTag("Player");
		if( _obj )
		{
			player	= _obj.GetComponent(typeof(Transform)) as Transform;
			playerController = _obj.GetComponent(typeof(ThirdPersonController)) as ThirdPersonController;
			if ( playerController == null )
			{
				player = null;
			}
			else
			{
				// Puts the pet on the player's layer and tells the player object about the pet.
				gameObject.layer = player.gameObject.layer;
				
				player.SendMessage("Set_Pet", gameObject, SendMessageOptions.DontRequireReceiver);
			}
		}	
		
		
		//찾았는데 못찾았으면.
		if( player == null )
		{
			pet_state = PET_WOLF.Idle;
		}
	}
	#endregion
	#region 스탯관련
	public virtual void Set_Init_Data()
	{
		//님 캐릭터 다른거만
		int _type 		= CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("START_CHARACTER") -1;
		//등급 가져옴.
		int _grade 		= CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(("PET_GRADE_"+_type));
		
		Set_Grade_Data( _grade );
		
		// For example grade 10 gives 3 + 3 × 1.0 = 6 damage.
		float _damage = (3 + 3*(_grade*0.1f));//기본값(3) + 등급 * 0.3
		
		//쥬라기 UI 데미지 정산 메세지 
		gameObject.SendMessage("Set_Pet_Damage", _damage, SendMessageOptions.DontRequireReceiver);
	}
	//====================================
	//등급데이터 설정
	public virtual void Set_Grade_Data( int _grade )
	{
		// Grade starts at -1, so the first call with any other grade applies stats, and later
		// calls only reapply when the grade changes.
		if ( grade != _grade )
		{
			grade = _grade;
			
			Set_Init(grade);
		}
	}
	//====================================
	//등급에 따른 초기화
	public virtual void Set_Init( int grade )
	{
		//몸크기 ( 1 + `6일때 7이됨. )
		body_size 					= 1 + grade*0.018f;
		// Size grows 0.018 per grade, for example grade 50 gives 1.9, and is capped at 7.
		if ( body_size > 7 ) body_size = 7;

		Set_Scale( body_size );
		
		//화염처리
		gameObject.SendMessage("Set_Effect_Wolf_Fire", (fire_flag>0?true:false), SendMessageOptions.DontRequireReceiver );
		
		// Integer division: grades 6 to 8 all give fire size 2.
		int _Fire_Scale = grade/3;
		gameObject.SendMessage("Set_Effect_Wolf_Fire_Size", _Fire_Scale, SendMessageOptions.DontRequireReceiver );
		
		//공격거리
		attack_Distance = attack_Distance_temp + (grade*0.06f);
		//플레이어와 거리
		player_distance_min	= player_distance_min_temp + (grade*0.06f);
		//최근추격거리
		player_distance_max	= player_distance_max_temp + (grade*0.06f);
		
		//걷기 속도
		walk_speed			= walk_speed_temp + (grade*0.01f);
		//뛰기 속도
		run_speed			= run_speed_temp + (grade*0.03f);;		
		
	}
	#endregion
	#region 오브젝트 이벤트
	//크기
	public virtual void 	Set_Scale( float size )
	{
		//커질때만
		if ( size > transform.localScale.x )
		{
			// Scale only ever increases; a smaller size leaves the current scale unchanged.
			if ( size > 7f ) size = 7;
			transform.localScale = new Vector3(size,size,size);
		}
	}
	//====================================
	//애니메이션 설정
	public virtual void Set_Animation( AnimationClip animation_clip, float animation_speed )
	{
		// This overload also sets animation.clip, whose name and speed Pet_Wolf_Remote serializes
		// to other clients; the string overload below leaves the clip field unchanged.
		animation[animation_clip.name].speed 	=  animation_speed;
		animation.clip 							=  animation_clip;
		animation.CrossFade(animation_clip.name);
	}
	//====================================
	//애니메이션 이름으로 재생
	public virtual void Set_Animation( string animation_clip, float animation_speed )
	{
		animation[animation_clip].speed 	=  animation_speed;
		animation.CrossFade(animation_clip);
	}
	#endregion
	#region EXP 경험치 작업
	public virtual void Set_EXP( float _exp )
	{
		Debug.Log("================Pet Wolf Set_EXP: "+_exp);
		int _type 	= CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("START_CHARACTER") -1;
		
		//경험치 가져Yo
		float pet_exp 	= CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat("PET_EXP_"+_type);
		
		//경험치 세팅
		pet_exp += _exp;
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetFloat(("PET_EXP_"+_type), pet_exp );
		
		//업데이트 체크
		bool update_chk = false;
		
		int _grade = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(("PET_GRADE_"+_type));
		
		Debug.Log("PET_GRADE : "+_grade);
		
		float pet_exp_next = GetNeedExp( _grade+1 );
		Debug.Log("Pet Wolf pet_exp_next: "+pet_exp_next);
		// Loops so that one large award can raise several grades. Each pass subtracts that grade's
		// cost and saves both exp and grade before computing the next threshold.
		while( (pet_exp >= pet_exp_next) )
		{
			pet_exp = pet_exp - pet_exp_next;
			
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetFloat(("PET_EXP_"+_type), pet_exp );
			
			_grade++;
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt(("PET_GRADE_"+_type), _grade );
			
			pet_exp_next = GetNeedExp( _grade+1 );
			Debug.Log("Pet Wolf pet_exp_next: "+pet_exp_next);
			update_chk = true;
		}
		
		//체크된거 있으면 리그레이드
		if( update_chk ) Set_Init_Data();
	}
	//====================================
	//펫 0~99랩까지 경험치
	public virtual float GetNeedExp( int grade ) 
	{
		// Cubic cost curve: grade 1 needs 5 × (4 + 5 + 25 + 6) = 200 exp, and grade 2 needs 5 ×
		// (32 + 20 + 50 + 6) = 540.
		int value = ((5 * ((4 * (grade * grade * grade)) + (5 * (grade * grade)) + (25 * grade) + 6)));

		return value;
	}
	#endregion
}
