/*
 * Drives a gorilla enemy as a per-frame state machine: when isControll is set, Update calls
 * Check_State, which advances two timers and runs the handler for the current monster_States
 * value. The creature alternates between idling and wandering to a random point. While walking it
 * picks a player from Player_Info.users_info, chases it and attacks once within attack_Distance.
 * While idle, once eat_time has passed, it looks for a Ragdoll_Player, walks to it, attaches it
 * with a HingeJoint and eats it to regain health. Attack_End is the shared reset that clears
 * target and combat flags and sets the next state, and Damage caps each hit and starts Death.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


[System.Serializable]
public class Attack_Animals_Gorilla_KingKong : MonoBehaviour
{
	
	public float health=100;
	public float health_Max=100;

	/// <summary>
	/// Per-hit damage cap set in Start. The formula reduces to 10000/360, about 27.78, for any
	/// nonzero health_Max; if health_Max is 0 it is NaN, and no hit is then capped.
	/// </summary>
	float damage_max;


	public float walk_speed =1;
	public float run_speed = 3;
	
	public float attack_Distance = 0.8f;
	
	public GameObject BloodEffect;
	public GameObject BloodEffect2;
	public Transform blood_position;
	private Transform _transform;
	
	//AI  
	public bool  isControll ; 
	
	/// <summary>
	/// Seconds spent in the current state, accumulated in Check_State and reset to 0 on each
	/// transition; compared with idle_time, walk_time and the attack clip length.
	/// </summary>
	public float check_time;
	
	//    attack State
	
	public AnimationClip readyAnimation;
	public AnimationClip[] idleAnimation;
	/// <summary>
	/// Index into idleAnimation picked when leaving idle; a value of 0 also selects the delayed cry
	/// sound in Attack_End.
	/// </summary>
	public int idleAnimation_type = 0;
	public AnimationClip walkAnimation;
	public AnimationClip runAnimation;
	public AnimationClip[] attackAnimation;
	
	public AnimationClip deathAnimation;
	
	public AnimationClip jump_to_water_Animation;
	bool jump_to_water_Animation_flag;
	public AnimationClip water_Get_Out_Animation;
	bool water_Get_Out_Animation_flag;
	public AnimationClip flying_Animation;

	public AnimationClip eatingAnimation;
	
	
	public float runAnimationSpeed = 1f;
	
	
	//  State time
	private float idle_time =3;
	/// <summary>
	/// Seconds spent wandering before returning to idle.
	/// </summary>
	private float walk_time =5;
	private float attack_time =1;
	
    /// <summary>
    /// Wander destination set in Idle; the integer Random.Range gives x and z offsets from -10 to
    /// 9.
    /// </summary>
    Vector3 freePosition;
	Transform target;

	/// <summary>
	/// Set on the first Attack run so that later runs, one per frame, skip the clip start and only
	/// watch its progress.
	/// </summary>
	bool attack_flag =false;
	
	public int attack_type = 0;
	
	/// <summary>
	/// Makes the damage check happen only once per attack.
	/// </summary>
	bool attack_Check_flag = false;
	
	Effect_Sound effect_Sound;
	
	GameObject  cameraShake;
	
	//AI Script
	
	
	public   Monster_States_Gorilla   monster_States ;
	Monster_States_Gorilla   monster_States_next ;

	public CapsuleCollider body_collider;

	public float eat_time = 120; //  Limit  delay 
	/// <summary>
	/// Runs in every state. Idle uses it to start a ragdoll search every eat_time seconds, and
	/// Eating reuses it as the eating timer without resetting it first.
	/// </summary>
	public float eat_time_check ; 
	public float eat_time_delay =10f ;  // eating time  
	
	public virtual void Start()
	{
		_transform =  transform;
		
		cameraShake=  GameObject.FindWithTag("CameraShake");
		
		
		// Later code calls effect_Sound without null checks, so this object needs an Effect_Sound
		// component.
		effect_Sound = (Effect_Sound) gameObject.GetComponent( typeof(Effect_Sound) );

		if ( BloodEffect2 ) BloodEffect2.SetActive(false);

		damage_max = health_Max / ( (360 * health_Max)/10000 );
        Debug.Log("damage_max: " + damage_max);

		
		// IgnoreLayerCollision works on whole layers, so every object on this layer stops
		// colliding with both ragdoll layers, not only this one.
		Physics.IgnoreLayerCollision ( this.gameObject.layer, LayerMask.NameToLayer( "Ragdoll" ), true);

		Physics.IgnoreLayerCollision ( this.gameObject.layer, LayerMask.NameToLayer( "Ragdoll_No_Eat" ), true);

	}
	
	public virtual void Update()
	{
		// Without control, neither timer advances.
		if( !isControll ) return;
		
		Check_State();
		
	}
	
	
	public virtual void Check_State( )
	{
		check_time += Time.deltaTime;
		
		
		eat_time_check += Time.deltaTime;


		// Timers advance before dispatch. The Attack state starts a new coroutine every frame;
		// only the first one, with attack_flag still false, starts the clip.
		if( monster_States == Monster_States_Gorilla.Ready)	Ready();
		else if( monster_States == Monster_States_Gorilla.Idle) 	Idle();
		else if( monster_States == Monster_States_Gorilla.Walking)	 	Warking();
		else if( monster_States == Monster_States_Gorilla.Chasing)	 	Chase_Target();

		else if( monster_States == Monster_States_Gorilla.Attack)		StartCoroutine( Attack() );


		else if( monster_States == Monster_States_Gorilla.Eat_Chasing)	Eat_Chasing();

		else if( monster_States == Monster_States_Gorilla.Eating)	Eating();

		
		
		// Runs after the handler, so a state set in this frame, such as Walking from Idle, is
		// checked in the same frame.
		if( monster_States == Monster_States_Gorilla.Walking)	 Check_Players();
		else if( monster_States == Monster_States_Gorilla.Idle )
		{    
			
			if( eat_time_check >= eat_time ) 
			{
				
				// Reset whether or not a ragdoll is found, so a failed search waits another full
				// eat_time.
				eat_time_check = 0;
				
				target = Check_Ragdoll();
				
				if( target != null )
				{
					monster_States = Monster_States_Gorilla.Eat_Chasing;
				}
			}
		}

	}

	/// <summary>
	/// Walks to the ragdoll target the same way Chase_Target runs to a player, but at walk_speed.
	/// Within 8 units it attaches the ragdoll's CatchPoint and switches to Eating. If the target
	/// has no CatchPoint it keeps walking toward it.
	/// </summary>
	public virtual void   Eat_Chasing()
	{
		if(target == null) 
		{ 
			StartCoroutine( Attack_End(Monster_States_Gorilla.Idle) ); 
			return; 
		}


		Set_Animation(this.walkAnimation, 1);
		
		float   rotate_angle = 0.0f;
		Vector3   _vector = new Vector3();
		
		rotate_angle = Mathf.Abs( RotateTowardsPosition( target.position , 360) );
		// Forward speed falls linearly with the heading error: at 45° the factor is 0.5, and at
		// 90° or more it is 0, so the body only turns in place.
		var _cos = Mathf.Clamp01( ( 90 - rotate_angle) /90 );
		
		_vector = _transform.TransformDirection( Vector3.forward * _cos ) ;
		
		int down_gravity = -10;
		Vector3 v = _transform.TransformDirection (Vector3.forward) + new Vector3 (0, down_gravity, 0);
		
		rigidbody.MovePosition( _transform.position + _vector * walk_speed * Time.deltaTime);
		
		
		Vector3 my_target_distance = _transform.position-target.position;
		
		// A fixed 8-unit grab range, separate from attack_Distance.
		if( my_target_distance.magnitude <=8  )
		{
			     CatchPoint   catch_point = (CatchPoint)target.gameObject.GetComponentInChildren ( typeof(CatchPoint) ) ; 

            Debug.Log("catch_point: " + catch_point + "    _target: " + target);

			if ( catch_point ) 
			{
				 //  Ragdoll
	
				Component[] target_rigidbodies = target.gameObject.GetComponentsInChildren ( typeof(Rigidbody) );
				
				// Moves every ragdoll rigidbody onto Ragdoll_No_Eat, a layer this object's layer
				// ignores for collisions (set in Start).
				for ( int i =  0; i < target_rigidbodies.Length ;  i++ )	((Rigidbody)target_rigidbodies[i]).gameObject.layer = LayerMask.NameToLayer( "Ragdoll_No_Eat" );
				
				

              	// GetComponentInChildren also checks this object itself. If no joint is found the
              	// ragdoll is not attached, but the state still changes to Eating.
              	HingeJoint joint_target =  (HingeJoint)gameObject.GetComponentInChildren ( typeof(HingeJoint) ) ; 
              	
              	Rigidbody target_catchpoint_rigidbody =  (Rigidbody)catch_point.gameObject.GetComponent ( typeof(Rigidbody) ) ;
              	
              	if( joint_target ) joint_target.connectedBody = target_catchpoint_rigidbody; 


				target.SendMessage("Set_Hunter", this.gameObject, SendMessageOptions.DontRequireReceiver);

			
				
				
				monster_States = Monster_States_Gorilla.Eating;
				
				effect_Sound.Effect_Sound_Play(4, true);
			}
		}
		
	}

	/// <summary>
	/// Plays the eating animation and blood until eat_time_check reaches eat_time_delay. It then
	/// heals, sends Set_Destroy to the ragdoll and returns to Idle. If the target vanishes first it
	/// goes to Walking instead.
	/// </summary>
	public virtual void   Eating()
	{

		if(target == null) 
		{ 
			StartCoroutine( Attack_End(Monster_States_Gorilla.Walking) ); 
			return; 
		}

		
		
		
		Set_Animation(this.eatingAnimation, 1);

		if( BloodEffect2 ) BloodEffect2.SetActive(true);

		// The timer has counted since the search began, so walk time counts toward eating: a 4 s
		// approach leaves about 6 s of the 10 s delay. Healing example: health 40 with max 100
		// gives 1040, clamped to 100.
		if( eat_time_check >= eat_time_delay  ) 
		{
			eat_time_check = 0;

			health += 1000;

			if( health > health_Max ) health = health_Max;

			if ( BloodEffect2 ) BloodEffect2.SetActive(false);

			if( target != null ) target.SendMessage("Set_Destroy", SendMessageOptions.DontRequireReceiver);
				
			StartCoroutine( Attack_End(Monster_States_Gorilla.Idle) );

			
			

		}

	}
	
	public virtual Transform   Check_Ragdoll()
	{
		// Searches the whole scene and returns only the first Ragdoll_Player found, or null.
		Ragdoll_Player player_target = (Ragdoll_Player)Object.FindObjectOfType( typeof( Ragdoll_Player) );
		
		return (player_target)?player_target.gameObject.transform:null;
		
	}
	
	public virtual void Ready()
	{
		Set_Animation(this.readyAnimation, 1);
	}
	
	/// <summary>
	/// Switches to idle at once with the first idle clip and plays sound 1 a second later, without
	/// checking whether the state has changed since.
	/// </summary>
	public virtual IEnumerator Set_Idle()
	{
		check_time =0;
		
		idleAnimation_type =0;
		monster_States = Monster_States_Gorilla.Idle;
		yield return new WaitForSeconds(1);
		
		effect_Sound.Effect_Sound_Play(1, false);
	}
	/// <summary>
	/// Holds the idle clip with a kinematic body for idle_time seconds. It then picks a wander
	/// point and the next idle clip, clears combat state, turns physics back on and goes to
	/// Walking.
	/// </summary>
	public virtual void Idle()
	{
		if( check_time >= idle_time )
		{
			Debug.Log("Idle===============");
			
			
			
			
			monster_States = Monster_States_Gorilla.Walking;
			
			
			freePosition = new Vector3(_transform.position.x + Random.Range(-10, 10), 
			                           _transform.position.y, 
			                           _transform.position.z + Random.Range(-10, 10));
			check_time = 0;
			target =null;
			attack_flag = false;
			attack_type = 0;
			attack_Check_flag = false;
			
			rigidbody.isKinematic = false;
			
			
			// The int overload excludes the upper bound. idleAnimation must hold at least one clip
			// because the line below indexes it.
			idleAnimation_type = Random.Range(0, idleAnimation.Length);
		}
		else
		{
			Set_Animation(idleAnimation[idleAnimation_type], 1);
			
			rigidbody.isKinematic = true;
		
		}
		
		
		
	}

	/// <summary>
	/// Walks at full speed while turning toward freePosition at up to 180°/s. There is no arrival
	/// check, so it keeps walking until walk_time runs out.
	/// </summary>
	public virtual void Warking()
	{
		if(  check_time >= walk_time )
		{
			monster_States = Monster_States_Gorilla.Idle;
			
			check_time = 0;
			
		} 
		else
		{
			Set_Animation(this.walkAnimation, 1);
			
			RotateTowardsPosition(freePosition, 180);
			
			int down_gravity = -10;
			Vector3 v = _transform.TransformDirection (Vector3.forward) + new Vector3 (0, down_gravity, 0);
			
			rigidbody.MovePosition( _transform.position +  _transform.TransformDirection( Vector3.forward ) * walk_speed * Time.deltaTime );
		}
		
	
	}

	/// <summary>
	/// Runs once per frame while attacking. The first run starts the clip, faces the target and,
	/// after 1.3 s, shakes the camera if still attacking. Later runs end the attack when the clip
	/// stops or time runs out, and deal damage once at the clip's midpoint.
	/// </summary>
	public virtual IEnumerator Attack()
	{
		if(target == null) { StartCoroutine( Attack_End(Monster_States_Gorilla.Idle) ); yield break; }

		// With ClampForever the clip holds its last frame and keeps reporting as playing, so this
		// time check ends it. For a 2 s clip, the first frame with check_time of 2 or more ends
		// the attack.
		if( check_time >= transform.animation[attackAnimation[attack_type].name].length ) 
		{
			StartCoroutine( Attack_End(Monster_States_Gorilla.Idle) );
			
			yield break; 
		}
		
		if ( !attack_flag )
		{	
			transform.animation[attackAnimation[attack_type].name].wrapMode = WrapMode.ClampForever;
			
			
			Set_Animation(attackAnimation[attack_type], 1);
			
			attack_flag = true;
			
			effect_Sound.Effect_Sound_Play(5, false);
			
			
			float rotate_angle =0.0f;
			
			rotate_angle = Angle();
			_transform.Rotate(0, rotate_angle, 0);
			
			
			yield return new WaitForSeconds(1.3f);
			
			// The wait spans many frames; if another path changed the state meanwhile, the shake
			// and sound are skipped.
			if( monster_States != Monster_States_Gorilla.Attack ) yield break;
			
			
			
			
			cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);
			
			effect_Sound.Effect_Sound_Play(0, false);
			
		}
		else
		{
			
			
			if( !transform.animation.IsPlaying(attackAnimation[attack_type].name) ) 
			{
				StartCoroutine( Attack_End(Monster_States_Gorilla.Idle) );
				
				yield break; 
			}
			
			// For a 2 s clip, damage is checked on the first frame with clip time of 1 s or more.
			if( !attack_Check_flag && transform.animation[attackAnimation[attack_type].name].time >= transform.animation[attackAnimation[attack_type].name].length / 2 )
			{
				
				Debug.Log("Attack_Normal==============================");
				
				attack_Check_flag = true;
				
				Check_Multiple_Attack(60);
			}
			
			
		}
	}



	/// <summary>
	/// Ignores hits once dead and caps each hit. While Eating it cannot die and is held at 1
	/// health. Otherwise, at 0 or below it notifies its own components and enters Death, which
	/// Check_State has no handler for.
	/// </summary>
	public virtual void Damage(float _damage)
	{

		if (monster_States == Monster_States_Gorilla.Death) return;

		// Only capped values are truncated: 50 becomes 27, while 20.5 stays 20.5.
		if( _damage > damage_max ) _damage = (int)damage_max;
		

		health -= _damage;




		// Blood spawns on every accepted hit, before the death check.
		Blood();
		if (health <= 0 && monster_States == Monster_States_Gorilla.Eating) {
			health = 1;
		}
		if ( health <= 0 ) 
		{
			Debug.Log("Damage health 0 +++++++++++++++++++++++++++++++");

			gameObject.SendMessage("Death_Kingkong", SendMessageOptions.DontRequireReceiver);
			
			monster_States = Monster_States_Gorilla.Death;


			check_time = 0;
			health = 0;
            StartCoroutine( Death( ) );
		}
	}
	
	/// <summary>
	/// Stops looping sounds, moves the body itself onto the ragdoll layer and tag, plays the death
	/// clip once, and adds a camera shake and impact sound 2.3 s later.
	/// </summary>
	public virtual IEnumerator Death()
	{
		Debug.Log("Death======================");
		
		effect_Sound.Effect_Sound_Stop();
		
		gameObject.layer = LayerMask.NameToLayer( "Ragdoll_No_Eat" );
		gameObject.tag = "Ragdoll";

		transform.animation[deathAnimation.name].wrapMode = WrapMode.Once;

		Set_Animation(this.deathAnimation, 1);




		effect_Sound.Effect_Sound_Play(3, false);
		
		yield return new WaitForSeconds(2.3f);
		
		cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);
		
		effect_Sound.Effect_Sound_Play(0, false);
	
	}
	
	
	
	/// <summary>
	/// Spawns the effect one unit below blood_position. It does nothing if either the effect or the
	/// position is unset.
	/// </summary>
	public virtual void Blood()
	{
		
		if(BloodEffect)
		{
            if (blood_position == null) return;

			GameObject  blood_Effect = Instantiate(BloodEffect, blood_position.position +  Vector3.down, Quaternion.identity) as GameObject;


			blood_Effect.SendMessage("Set_Blood", 5, SendMessageOptions.DontRequireReceiver);		
		}
	}



	/// <summary>
	/// Runs toward the target, turning up to 360°/s with the same heading-based speed factor as
	/// Eat_Chasing. Within attack_Distance it snaps to face the target and switches to Attack.
	/// </summary>
	public virtual void Chase_Target()
	{
		if( target == null ) { StartCoroutine( Attack_End(Monster_States_Gorilla.Idle) ); return; }
		
		Set_Animation(this.runAnimation, runAnimationSpeed);
		
		float   rotate_angle = 0.0f;
		
		Vector3   _vector = new Vector3();
		
		rotate_angle = Mathf.Abs( RotateTowardsPosition(target.position , 360 ) );
		var _cos = Mathf.Clamp01( (90-rotate_angle) /90 );
		
		_vector = _transform.TransformDirection( Vector3.forward * _cos ) ;
		
		int down_gravity = -10;
		Vector3 v = _transform.TransformDirection (Vector3.forward) + new Vector3 (0, down_gravity, 0);
		
		rigidbody.MovePosition( _transform.position + _vector * run_speed * Time.deltaTime  );
		
		Vector3 my_target_distance = _transform.position - target.position;
		
		if( my_target_distance.magnitude <= attack_Distance  ) 
		{
			
			monster_States = Monster_States_Gorilla.Attack;
			
			// Attack measures its elapsed time from this reset.
			check_time = 0;
			
			_transform.Rotate(0, Angle(), 0);
			
			attack_type =  0;
		}
		
		
	}




	
	/// <summary>
	/// Skips null entries and objects sharing this object's name. The first candidate becomes the
	/// target. Each later one, with a chance of 8 in 11 (values 0 to 7 of 0 to 10), replaces it
	/// only if nearer, and otherwise replaces it outright. After each candidate there is a 5 in 11
	/// chance (values 6 to 10) of stopping the scan.
	/// </summary>
	public virtual void Check_Players()
	{
		int Targets_user_count = 0;
		
		foreach (GameObject _user_gameObjct in Player_Info.users_info) 
		{
			
			if( _user_gameObjct == null ) continue ; 
			
			if( _user_gameObjct.gameObject.name == gameObject.name ) continue ;
			
			if( Targets_user_count > 0 && Random.Range(0, 11) < 8  ) target = Swap_Target ( target.gameObject, _user_gameObjct.gameObject );
			else target = _user_gameObjct.gameObject.transform ;
			
			
			Targets_user_count += 1;
			
			// random    
			if( Random.Range (0, 11 ) > 5  ) break; 
		}
		
		//   	    Chase_Target   
		if ( Targets_user_count > 0 && target != null ) 
		{
			monster_States = Monster_States_Gorilla.Chasing;
			
			check_time = 0;
		}
		
	}


	/// <summary>
	/// Sets the new state and clears the shared combat fields. StartCoroutine runs this up to its
	/// first yield at once, so callers see the new state right away. Returning to Idle with idle
	/// clip 0 plays sound 1 after a second if still Idle; other idle clips play sound 2 at once.
	/// </summary>
	public virtual IEnumerator Attack_End ( Monster_States_Gorilla _status ) 
	{

		monster_States = _status;
		
		check_time = 0;
		target =null;
		attack_flag = false;
		attack_type = 0;
		attack_Check_flag = false;
		
		rigidbody.isKinematic = false;
		
		jump_to_water_Animation_flag = false;
		
		water_Get_Out_Animation_flag = false;
		
		effect_Sound.Effect_Sound_Stop();
		
		if( monster_States == Monster_States_Gorilla.Idle ) 
		{
			
			if( idleAnimation_type == 0) 
			{
				yield return new WaitForSeconds(1);
				
				if( monster_States != Monster_States_Gorilla.Idle ) yield break;
				
				effect_Sound.Effect_Sound_Play(1, false); // idle	and cry
			}
			else effect_Sound.Effect_Sound_Play(2, false); // idle	
		}
	}



	/// <summary>
	/// Hits every player within attack_Distance + 3 (3.8 by default) and within _attack_range
	/// degrees either side of the facing direction. Send_Damage goes to this object's own
	/// components with the player as argument and requires a receiver.
	/// </summary>
	public virtual void   Check_Multiple_Attack(int _attack_range)
	{
		Vector3 my_taget_distance;
		
		foreach (GameObject _user_gameObjct in Player_Info.users_info) 
		{
			
			if( _user_gameObjct == null ) continue ; 
			
			if( _user_gameObjct.gameObject.name == gameObject.name ) continue ;
			
			
			my_taget_distance = _transform.position - _user_gameObjct.gameObject.transform.position;
			
			Debug.Log("distance============== " + my_taget_distance.magnitude);
			Debug.Log(" Mathf.Abs( Angle() )============== " + Mathf.Abs( Angle() ) );
			if( my_taget_distance.magnitude <= attack_Distance + 3f && Mathf.Abs( Angle( _user_gameObjct.transform ) ) <= _attack_range)
			{

				gameObject.SendMessage("Send_Damage", _user_gameObjct.gameObject);
				
			}
		}
	}







	/// <summary>
	/// Returns the nearer of the two; a tie goes to taget_0.
	/// </summary>
	public virtual Transform    Swap_Target( GameObject taget_0, GameObject taget_1)
	{

		Vector3 _target_0_distance = _transform.position-taget_0.gameObject.transform.position;
		
		Vector3 _target_1_distance = _transform.position-taget_1.gameObject.transform.position;

		GameObject curTarget = _target_0_distance.magnitude <= _target_1_distance.magnitude ?  taget_0 : taget_1;

		return curTarget.transform;

	}




	
	
	/// <summary>
	/// Atan2(x, z) in local space gives the signed yaw to the point: 0 ahead, positive to the
	/// right, ±180 behind. The turn is clamped per frame, but the full angle is returned. Example:
	/// local point (1, 0, 1) gives 45°; at 360°/s with a 0.02 s frame it turns 7.2°.
	/// </summary>
	public virtual float RotateTowardsPosition ( Vector3 targetPos ,  float rotateSpeed )
	{
		Vector3 relative = transform.InverseTransformPoint ( targetPos );
		float angle = Mathf.Atan2 ( relative.x , relative.z ) * Mathf.Rad2Deg; 
		float maxRotation = rotateSpeed * Time.deltaTime;
		float clampedAngle = Mathf.Clamp ( angle , -maxRotation , maxRotation);
		transform.Rotate (0, clampedAngle , 0);
		
		return angle;
	}
	
	/// <summary>
	/// Same angle to the current target without turning; 0 with no target, so callers that rotate
	/// by it leave the heading unchanged.
	/// </summary>
	public virtual float Angle()
	{
		float angle = 0.0f;
		
		
		
		if( target == null ) return 0.0f;
		
		Vector3 relative = transform.InverseTransformPoint ( target.position );
		angle = Mathf.Atan2 (relative.x, relative.z) * Mathf.Rad2Deg; 
		
		return angle;
	}
	
	public virtual float Angle( Transform _target )
	{
		float angle = 0.0f;
		
		if( _target == null ) return 0.0f;
		
		Vector3 relative = transform.InverseTransformPoint ( _target.position );
		angle = Mathf.Atan2 (relative.x, relative.z) * Mathf.Rad2Deg; 
		
		return angle;
	}
	
	
	/// <summary>
	/// The clip must be registered on the Animation component, because the name indexer returns
	/// null for unknown clips. This overload also makes the clip the component's default.
	/// </summary>
	public virtual void Set_Animation(AnimationClip animation_clip, float animation_speed)
	{
		transform.animation[animation_clip.name].speed = animation_speed;
		transform.animation.clip = animation_clip;
		transform.animation.CrossFade(animation_clip.name);
	}
	
	public virtual void Set_Animation(string animation_clip, float animation_speed)
	{
		transform.animation[animation_clip].speed = animation_speed;
		transform.animation.CrossFade(animation_clip);
	}
	
}
