/*
 * Runs the wyvern's behaviour as a per-frame state machine. Update calls Check_State only while
 * isControll is set, and Check_State sends control to one handler chosen by monster_States; each
 * handler advances on check_time and resets it to 0 when it changes state. On the ground the
 * wyvern idles, wanders, picks a player from Player_Info.users_info, chases and strikes. After
 * damage_count hits from Damage it takes off, flies to a point above a player, fires networked air
 * balls, then flies down and lands. Attack_End is the shared exit that restores flags, gravity,
 * player collisions and sound.
 */
using UnityEngine;

[System.Serializable]
public class Attack_Animals_Wyvern : MonoBehaviour {
	public float health = 100, health_Max = 100; // 체력 (최대)
	private float damage_max; // 최대대미지
	public float walk_speed = 1, run_speed = 3; // 걷기,뛰기 속도
	public float attack_Distance = 0.8f; // 공격 범위
	
	public GameObject BloodEffect;
	public Transform blood_position;
	public int blood_size = 5;
	
	private Transform _transform; // transform
	/// <summary>
	/// The network component sets this true on the master client and false elsewhere; when false,
	/// Update skips all AI and state arrives from the stream.
	/// </summary>
	public bool isControll;
	/// <summary>
	/// Seconds spent in the current state; every transition resets it to 0 and every timeout
	/// compares against it.
	/// </summary>
	public float check_time; // 상태별 시간 체크
	public AnimationClip[] idleAnimation; // 대기시 애니메이션,재생할 애니메이션 그룹
	public int idleAnimation_type;
	public AnimationClip walkAnimation; // 걷기 애니메이션
	public AnimationClip runAnimation; // 뛰기 애니메이션
	public AnimationClip[] attackAnimation; // 공격할때 애니메이션,재생할 애니메이션 그룹
	public AnimationClip deathAnimation; // 죽을때 애니메이션
	public AnimationClip jump_to_water_Animation;
	private bool jump_to_water_Animation_flag;
	public AnimationClip water_Get_Out_Animation; // 물 밖에 나왔을시 애니메이션
	private bool water_Get_Out_Animation_flag;
	public AnimationClip flying_Animation;
	public float runAnimationSpeed = 1; // 뛰기 애니메이션 재생 속도
	
	private float idle_time = 3, walk_time = 5, attack_time = 1; // 대기, 걷기, 공격 유지 시간
	
	private Vector3 freePosition; // 무작위 실행될 방향위치
	
	private Transform target; // 쳐다보는 대상
	private bool attack_flag;
	public int attack_type;
	
	private bool attack_Check_flag; // 공격 체크 플레그
	private Effect_Sound effect_Sound;
	
	public Monster_States_Wyvern monster_States;
	/// <summary>
	/// State that Flying_Target switches to on arrival: Flying_Attack after takeoff,
	/// Legs_to_Landing after the volley.
	/// </summary>
	private Monster_States_Wyvern monster_States_next;
	
	public int damage_count = 30;
	/// <summary>
	/// Hits taken since the last takeoff; reaching damage_count calls Start_Legs_to_Air.
	/// </summary>
	private int damage_count_temp;//대미지 
	
	public Vector3 fly_target;
	public SphereCollider body_collider;
	
	public GameObject air_ball;
	public Transform air_ball_transform;
	public float air_ball_time;
	public float air_ball_fire_time = 1;
	private int air_ball_count;
	/// <summary>
	/// Volley size; Set_Flying_Target_Attack redraws it before each flight.
	/// </summary>
	private int air_ball_count_max=10;
	
	public Vector3 target_flying_Attack;
	
	public void Start () {
		_transform = this.transform;
		effect_Sound = (Effect_Sound)this.gameObject.GetComponent(typeof(Effect_Sound));
		// The ratio cancels health_Max, so the cap is 10000/360, about 27.78, for any non-zero
		// maximum; with health_Max 100 it is 100 / 3.6.
		damage_max = health_Max / (360 * health_Max / 10000);
	}
	
	public void Update () { 
		if(!isControll) return;	
		Check_State();
	}

	public void Check_State(){//체크
		check_time +=Time.deltaTime;
		if(monster_States == Monster_States_Wyvern.Idle){//대기상태
			Idle();
		}else if(monster_States == Monster_States_Wyvern.Walking){//걷기 상태
			Warking();
		}else if(monster_States == Monster_States_Wyvern.Chasing){//추적 상태
			Chase_Target();
		}else if(monster_States == Monster_States_Wyvern.Attack){//공격 상태
			Attack();
		}else if(monster_States == Monster_States_Wyvern.Legs_to_Air){//날아가는 상태
			Legs_to_Air();
		}else if(monster_States == Monster_States_Wyvern.Flying_Target){//대상에게 날아감
			Flying_Target();
		}else if(monster_States == Monster_States_Wyvern.Flying_Attack){//공중 공격상태
			Flying_Attack();
		}else if(monster_States == Monster_States_Wyvern.Legs_to_Landing){//바닥으로 내려옴
			Legs_to_Landing();
		}
		// Only a wandering wyvern looks for players, so it never retargets in the middle of a
		// chase or attack.
		if(monster_States == Monster_States_Wyvern.Walking) Check_Players();
	}//void Check_State()
	
	//공중 이동 시작
	public void Start_Legs_to_Air(){
		Vector3 _Player =  Return_Player_Position();
		// Vector3.zero means no player was found; the wyvern stays grounded, and because the hit
		// counter is not reset, the next hit tries again.
		if( _Player == Vector3.zero) return;
		// Aims 30 units above the chosen player; Flying_Target climbs toward this point.
		fly_target = _Player + Vector3.up*30;
		monster_States = Monster_States_Wyvern.Legs_to_Air;
		check_time = 0;
		// Gravity stays off through the whole flight until Attack_End turns it back on after
		// landing.
		rigidbody.useGravity = false;
		damage_count_temp = 0;
	}//void Start_legs_to_Air()
	
	public void Idle(){//대기
		if( check_time >= idle_time ){//대기시간은 idle_time 이후 움직임
			Debug.Log("Idle===============");
			monster_States = Monster_States_Wyvern.Walking;//상태는 걷기
			//무작위 걷기
			freePosition = new Vector3( _transform.position.x + Random.Range(-10,10), _transform.position.y, _transform.position.z + Random.Range(-10,10));
			check_time=0;
			target = null;
			attack_flag = false;
			attack_type = 0;
			attack_Check_flag = false;
			rigidbody.isKinematic = false;
			// Chosen now for the next Idle; Attack_End also reads it to pick the idle sound.
			idleAnimation_type = Random.Range( 0, idleAnimation.Length );
		}else{
			Set_Animation( idleAnimation[idleAnimation_type] , 1);//대기시 애니메이션 재생 movement.Animation
			// Kinematic while idle so physics does not push the resting body; leaving Idle or
			// Attack_End switches it back.
			rigidbody.isKinematic = true;
		}
	}//void Idle()
	
	public void Warking(){//걷기
		if( check_time >= walk_time ){//일정시간 걸으면 휴식상태로
			monster_States = Monster_States_Wyvern.Idle;
			check_time = 0;
		}else{
			Set_Animation( walkAnimation, 1 ); // 걷기 애니메이션 재생
			RotateTowardsPosition( freePosition, 180 );//움직일 방향으로 회전
			
			// Moves along the current facing, not straight at freePosition, so the path curves
			// while the 180°/s turn catches up.
			rigidbody.MovePosition(_transform.position + _transform.TransformDirection(Vector3.forward) * walk_speed * Time.deltaTime);
		}
	}//void Warking()
	
	public void Flying_Attack(){//날면서 공격
		air_ball_time +=Time.deltaTime;
		// Fires once per air_ball_fire_time seconds; each firing, or each failed search, counts
		// toward the volley.
		if(air_ball_time >= air_ball_fire_time){
			air_ball_time = 0;
			target_flying_Attack = Return_Player_Position();
			if(target_flying_Attack != Vector3.zero){
			target_flying_Attack += Vector3.up*1.5f;
			Fire_Air_Ball(target_flying_Attack);
			}else air_ball_count = air_ball_count_max;
			air_ball_count++;
				if(air_ball_count >= air_ball_count_max){
				air_ball_count = 0;
					monster_States = Monster_States_Wyvern.Flying_Target;
					check_time = 0;
					monster_States_next = Monster_States_Wyvern.Legs_to_Landing;
					// Descends toward the last aim point, 1.5 units above a player, or toward
					// Vector3.zero when none was found, which Flying_Target then replaces.
					fly_target = target_flying_Attack;
				target_flying_Attack = Vector3.zero;
				
				// Player collisions stay off while descending and landing; Attack_End turns them
				// back on.
				Physics.IgnoreLayerCollision(this.gameObject.layer, LayerMask.NameToLayer("Player"), true);
				Physics.IgnoreLayerCollision(this.gameObject.layer, LayerMask.NameToLayer("Player_1"),true);
				Physics.IgnoreLayerCollision(this.gameObject.layer, LayerMask.NameToLayer("Player_2"),true);
				Physics.IgnoreLayerCollision(this.gameObject.layer, LayerMask.NameToLayer("Player_3"),true);
				
				effect_Sound.Effect_Sound_Play(0,true);
				}
		}
	}//void Flying_Attack()
	
	public void Fire_Air_Ball(Vector3 target){
        	if(target == Vector3.zero)return;

        	// The wyvern turns to face the target: a turn speed of 0 only measures the signed angle.
        	float _rota_value = RotateTowardsPosition( target, 0 );
        	_transform.Rotate(0, _rota_value, 0);
        	
		// Created through PhotonNetwork so other clients also get the projectile; Set_Target hands
		// it the aim point.
		GameObject _air_ball = PhotonNetwork.Instantiate("Particles/AirProjectile", air_ball_transform.position , Quaternion.identity ,0) as GameObject;
		_air_ball.SendMessage("Set_Target", target, SendMessageOptions.DontRequireReceiver);//d타겟 설정
	}
	
	public void Legs_to_Landing(){//착지
		// Ends on whichever comes first: the clip's length measured in check_time, or the clip no
		// longer playing after it was started once.
		if( check_time >= this.animation[water_Get_Out_Animation.name].length ){
			Attack_End( Monster_States_Wyvern.Walking );
		}else if(!water_Get_Out_Animation_flag){
			Set_Animation( water_Get_Out_Animation, 1 );
			water_Get_Out_Animation_flag = true;
		}else{
			if(!this.animation.IsPlaying( water_Get_Out_Animation.name )) Attack_End( Monster_States_Wyvern.Walking );
		}

	}//void Legs_to_Landing
	
	public void Attack(){//공격
		if(target == null){
			Attack_End( Monster_States_Wyvern.Idle );
		}else if( check_time >= this.animation[attackAnimation[attack_type].name].length ){
			Attack_End( Monster_States_Wyvern.Idle );//공격종료		
		}else if( !attack_flag ){
			Set_Animation( attackAnimation[attack_type], 1 ); // 공격시 애니메이션 재생
			// Snaps to face the target in one step on the first attack frame, unlike the gradual
			// turns elsewhere.
			float _rota_value = Angle();
			_transform.Rotate(0, _rota_value, 0);
			attack_flag = true;
			// Sound 3 for attack types 1 and 2, sound 4 for types 0 and 3; any other type plays
			// none.
			if(attack_type == 1 || attack_type == 2)effect_Sound.Effect_Sound_Play(3,false);
			else if(attack_type == 0 || attack_type == 3)effect_Sound.Effect_Sound_Play(4,false);
		}else{
			if(!this.animation.IsPlaying( attackAnimation[attack_type].name ))Attack_End( Monster_States_Wyvern.Idle );//공격종료
			else if(!attack_Check_flag && this.animation[attackAnimation[attack_type].name].time >= this.animation[attackAnimation[attack_type].name].length/2){
				Debug.Log("Attack_Normal==============================");
				attack_Check_flag = true;
				Check_Multiple_Attack( 45 );
			}
		}
	}//void Attack()

	public void Legs_to_Air(){//날라가는
		// Same two-way end as Legs_to_Landing: the clip length in check_time, or the clip stopped
		// after being started.
		if( check_time >= this.animation[jump_to_water_Animation.name].length ){
		Debug.Log("Legs_to_Air============= end");
		
			Set_Flying_Target_Attack();
		}else if(!jump_to_water_Animation_flag){
		Debug.Log("Legs_to_Air============= start");
			Set_Animation( jump_to_water_Animation, 1 );
			jump_to_water_Animation_flag = true;
		}else{
			if(!this.animation.IsPlaying( jump_to_water_Animation.name )) Set_Flying_Target_Attack();
		}
	}//void Legs_to_Air()
	
	public void Set_Flying_Target_Attack(){//공중목표공격설정
		monster_States = Monster_States_Wyvern.Flying_Target;
		monster_States_next = Monster_States_Wyvern.Flying_Attack;
		jump_to_water_Animation_flag = false;
		// Integer Random.Range gives max to 2*max-1, and the result replaces max, so the count
		// never shrinks between flights: 10 becomes 10 to 19.
		air_ball_count_max = Random.Range( air_ball_count_max, air_ball_count_max+air_ball_count_max );
		effect_Sound.Effect_Sound_Play(0,true);
	}
	
	public void Damage(float _damage){//대미지 받기
			if(monster_States == Monster_States_Wyvern.Death) return;
			// Hits above damage_max are cut to its truncated value, 27 with the value from Start.
			if(_damage > damage_max ) _damage = (int)damage_max;
			
		//공중일때 대미지 방어
		if(monster_States == Monster_States_Wyvern.Flying_Target) return;
		//착지나 이륙중에 대미지 방어
		if(monster_States == Monster_States_Wyvern.Legs_to_Air || monster_States == Monster_States_Wyvern.Legs_to_Landing) return;
		health -= _damage;
		
		Blood();
			
			if(health <= 0){
				// Death_Boss goes to the components on this object; none is required to handle it.
				this.gameObject.SendMessage("Death_Boss",SendMessageOptions.DontRequireReceiver);
				
				monster_States = Monster_States_Wyvern.Death;
				check_time = 0;
				health = 0;
				Death();
			}else{
					// Every surviving hit counts, including hits during Flying_Attack; reaching
					// damage_count starts a takeoff, which resets the count.
					damage_count_temp++;
					if(damage_count_temp >= damage_count) Start_Legs_to_Air();
			}

	}
	
	public void Death(){//사망/
		Debug.Log("Death======================");
		effect_Sound.Effect_Sound_Play(5,false);
		// Check_State has no Death branch, so after this nothing further runs in the AI.
		this.gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
		this.gameObject.tag = "Ragdoll";
		Set_Animation( deathAnimation, 0.5f );//죽을때 애니메이션 재생

	}//void Death()
	
	public void Blood(){
		if(BloodEffect) {//피격 파티클 설정 1
			
			if(blood_position == null) blood_position = this.gameObject.transform;
			// Spawned one unit below blood_position; Set_Blood passes blood_size to the effect if
			// it handles it.
			GameObject _GameObject = Instantiate(BloodEffect, blood_position.position + (Vector3.down), Quaternion.identity) as GameObject;
			_GameObject.SendMessage("Set_Blood", blood_size, SendMessageOptions.DontRequireReceiver);
		}//피격 파티클 설정
	}
	
	public void Flying_Target(){//대상을향해 날아간가
		if(rigidbody.useGravity)rigidbody.useGravity = false;
		// A zero goal falls back to a Player-tagged object; if there is none, the goal stays zero.
		if( fly_target == null || fly_target == Vector3.zero ){
			GameObject _Player = GameObject.FindWithTag("Player");
			Debug.Log("==================player: "+_Player);
			if(_Player) fly_target = _Player.transform.position;
			Debug.Log("==================fly_target: "+fly_target);
		}
		Set_Animation( flying_Animation, 1.3f );//날라갈때 애니메이션 재생
		//목표로 이동
		float _rota_value_abs;
		//회전
		_rota_value_abs = Mathf.Abs( RotateTowardsPosition( fly_target, 45 ) );
		// Forward speed falls off with heading error: r is 1 when facing the goal, 0.5 at 45°, and
		// 0 at 90° or more, so the wyvern turns in place before advancing.
		float r = Mathf.Clamp01( (90 - _rota_value_abs)/90 );
		
		//날아가는 방향
		Vector3 targetPoint = Vector3.zero;
		// Climbs while heading to the attack point and sinks while heading to land, half a unit
		// vertically per forward unit, scaled by run_speed.
		if(monster_States_next == Monster_States_Wyvern.Flying_Attack) targetPoint = _transform.TransformDirection(Vector3.forward * r + Vector3.up*0.5f);
		else targetPoint = _transform.TransformDirection(Vector3.forward * r + Vector3.down*0.5f);		
		
		rigidbody.MovePosition(_transform.position + targetPoint * run_speed * Time.deltaTime);

		
		Vector3 target_Balance = _transform.position - fly_target;
		// The flight ends within 1 unit of the goal, or once check_time reaches 30. Each flight
		// and the state after it count check_time from their own start.
		if(target_Balance.magnitude <= 1 || check_time >= 30){
		Debug.Log("Flying_Target =====================");
		monster_States = monster_States_next;
		check_time = 0;
		}
	}//void Flying_Target()
	
	public void Chase_Target(){//앞에 플레이어를 추적
		if(target == null){
			Attack_End( Monster_States_Wyvern.Idle );
		}else{
		Set_Animation( runAnimation, runAnimationSpeed );//뛰기 애니메이션 재생
		//목표로 이동
		float _rota_value_abs;
		
		//회전
		_rota_value_abs = Mathf.Abs( RotateTowardsPosition( target.position, 360 ) );
		// Same heading falloff as Flying_Target, with a faster 360°/s turn.
		float r = Mathf.Clamp01( (90 - _rota_value_abs)/90 );
		
		//이동 방향
		Vector3 targetPoint = _transform.TransformDirection(Vector3.forward * r);
	  		rigidbody.MovePosition(_transform.position + targetPoint * run_speed * Time.deltaTime);

		Vector3 _Balance = _transform.position - target.position;
		
	  		// attack_Distance is measured from pivot to pivot.
	  		if( attack_Distance >= _Balance.magnitude ){//가까이 가면 공격
      			monster_States = Monster_States_Wyvern.Attack;
      			check_time = 0;
      			 _transform.Rotate(0, Angle(), 0);
			// Picks an index over all attack clips; the sounds in Attack cover types 0 to 3.
			attack_type = Random.Range( 0, attackAnimation.Length );
			}
		}
	}//void Chase_Target()
	
	public void Check_Players(){
		Debug.Log("Check_Players====================================="+Player_Info.users_info.Count);
		int number = 0;//플레이어수
		// Skips empty slots and this object's own name. The first player found becomes the target;
		// each later one replaces it directly with chance 3/11, otherwise the nearer of the two is
		// kept. After each counted player there is a 5/11 chance to stop, so later entries are
		// reached less often.
		foreach (GameObject users in Player_Info.users_info) {
			if (users) {
				if ( users.gameObject.name == this.gameObject.name ) continue;
				if(number > 0 && Random.Range(0,11) < 8){//반복되는 경향이 있기때문에 일정 확률로 플레이어를 바꾼다.
     				target = Swap_Target(target.gameObject, users.gameObject).transform;
				}else{
      				target = users.gameObject.transform;
				}
				number++;
				if(Random.Range(0,11) > 5 ) break;
			}
		}

      		if(number > 0 && target != null){
      			monster_States = Monster_States_Wyvern.Chasing;
      			check_time = 0;
      		}
	}//void Check_Players()

	/// <summary>
	/// Same random pick as Check_Players but leaves target untouched; returns Vector3.zero when no
	/// player is counted, which the callers here treat as none.
	/// </summary>
	public Vector3 Return_Player_Position(){
		Transform _target = null;
		int number = 0;//플레이어수
		foreach (GameObject users in Player_Info.users_info) {
			if (users) {
				if ( users.gameObject.name == this.gameObject.name ) continue;
				if(number > 0 && Random.Range(0,11) < 8){//반복되는 경향이 있기때문에 일정 확률로 플레이어를 바꾼다.
     				_target = Swap_Target(_target.gameObject, users.gameObject).transform;
				}else{
      				_target = users.gameObject.transform;
				}
				number++;
				if(Random.Range(0,11) > 5 ) break;
			}
		}
		return (number > 0 && _target != null)? _target.position	:Vector3.zero;
	}//Vector3 Return_Player_Position()
	
		/// <summary>
		/// Common exit for ground states and landing: clears per-attack flags, restores the gravity
		/// and player collisions turned off for flight, and stops the looping flight sound before
		/// any idle call.
		/// </summary>
		public void Attack_End(Monster_States_Wyvern _status){//공격이나 걷기가끝났을시 모드변경
		monster_States=_status;
		check_time=0;
		target = null;
		attack_flag = false;
		attack_type = 0;
		attack_Check_flag = false;
		rigidbody.isKinematic = false;
		jump_to_water_Animation_flag = false;
		water_Get_Out_Animation_flag = false;
		rigidbody.useGravity = true;
		
				Physics.IgnoreLayerCollision(this.gameObject.layer, LayerMask.NameToLayer("Player"), false);
				Physics.IgnoreLayerCollision(this.gameObject.layer, LayerMask.NameToLayer("Player_1"),false);
				Physics.IgnoreLayerCollision(this.gameObject.layer, LayerMask.NameToLayer("Player_2"),false);
				Physics.IgnoreLayerCollision(this.gameObject.layer, LayerMask.NameToLayer("Player_3"),false);

		effect_Sound.Effect_Sound_Stop();
		// Plays the call matching the idle clip that Idle will show: sound 1 for type 0, sound 2
		// otherwise.
		if(monster_States == Monster_States_Wyvern.Idle)
			if(idleAnimation_type == 0)effect_Sound.Effect_Sound_Play(1,false);
			else effect_Sound.Effect_Sound_Play(2,false);
	}//void Attack_End()
	
	public void Check_Multiple_Attack( int _attack_range ){//주변 모든 사람 공격
		GameObject users;
		Vector3 targetPoint;
		foreach (GameObject users_sub in Player_Info.users_info) {
			if ( users_sub) {
				users = users_sub;
				if(users.gameObject.name == this.gameObject.name) continue;
				targetPoint = _transform.position - users.gameObject.transform.position;
				Debug.Log("distance============== "+targetPoint.magnitude);
				Debug.Log(" Mathf.Abs( Angle() )============== "+ Mathf.Abs( Angle() ));
				// Reaches 3 units beyond attack_Distance, within ±_attack_range degrees of the
				// facing; every such player is hit, not only the target.
				if(targetPoint.magnitude <= attack_Distance+3 &&
				  Mathf.Abs( Angle(users.transform) ) <= _attack_range){
				// Send_Damage is handled on this object, with the struck player as argument.
				this.gameObject.SendMessage("Send_Damage", users.gameObject);//공격당하는 플레이어에게 데미지를 입힌다.
				}
			}
		}
	}
	
	public Transform Swap_Target( GameObject taget_0, GameObject taget_1 ){//대상변경
		Vector3 point_0 = _transform.position - taget_0.gameObject.transform.position;
		Vector3 point_1 = _transform.position - taget_1.gameObject.transform.position;
		// On equal distances the first argument is kept.
		GameObject _newTarget = (point_0.magnitude <= point_1.magnitude?taget_0:taget_1);
		return _newTarget.transform;
	}//void Swap_Target()
	
	public float RotateTowardsPosition(Vector3 targetPos, float rotateSpeed){ // 회전
		// Local space has x to the right and z forward, so Atan2(x, z) is the signed yaw, positive
		// to the right: a point at local (1, 0, 1) gives 45°.
		Vector3 relative = transform.InverseTransformPoint(targetPos);
		float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
		float maxRotation = rotateSpeed * Time.deltaTime;
		// Turns at most rotateSpeed*deltaTime per call (180°/s at 0.02 s is 3.6°) but returns the
		// full remaining angle for the callers' speed scaling.
		float clampedAngle = Mathf.Clamp(angle, -maxRotation, maxRotation);
		transform.Rotate(0, clampedAngle, 0);
		return angle;
	}
	
	public float Angle(){//자신과 타겟과의 각도
		if(target == null) return 0;
		Vector3 relative = transform.InverseTransformPoint(target.position);
		float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
		return angle;
	}//float Angle()
	
	public float Angle(Transform _target){//자신과 타겟과의 각도
		if(_target == null) return 0;
		Vector3 relative = transform.InverseTransformPoint(_target.position);
		float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
		return angle;
	}//float Angle()

	public void Set_Animation( AnimationClip animation_clip, float animation_speed ){//에니메이션 실행
		this.animation[ animation_clip.name ].speed = animation_speed;
		// Assigning clip lets the network component read the current clip name; the string
		// overload skips this and only crossfades.
		this.animation.clip = animation_clip;
		this.animation.CrossFade( animation_clip.name );
	}

	public void Set_Animation( string animation_clip, float animation_speed ){//에니메이션 실행
		this.animation[ animation_clip ].speed = animation_speed;
		this.animation.CrossFade( animation_clip );
		
	}
}
