/*
 * Drives a gorilla enemy as a per-frame state machine. Update calls Check_State only while
 * isControll is set; Check_State advances the shared timers check_time and eat_time_check and
 * hands control to one handler for the current monster_States. Idle and Walking alternate on
 * timers. While walking, the gorilla picks a player from Player_Info.users_info, chases it, and
 * attacks once within attack_Distance, dealing damage halfway through the clip. While Idle it
 * looks for a Ragdoll_Player every eat_time seconds, walks to it, pins it with a hinge joint and
 * eats it. Most state exits go through the Attack_End coroutine, which clears target and attack
 * flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine;

#pragma warning disable 1591

[Serializable]
public class Attack_Animals_Gorilla : MonoBehaviour
{
	public float health = 100;

	public float health_Max = 100;

	/// <summary>
	/// Upper bound for a single hit in Damage, computed once in Start.
	/// </summary>
	private float damage_max;

	public float walk_speed = 1;

	public float run_speed = 3;

	public float attack_Distance = 0.8f;

	public GameObject BloodEffect;

	public GameObject BloodEffect2;

	public Transform blood_position;

	private Transform _transform;

	public bool isControll;

	/// <summary>
	/// Seconds spent in the current state. It is zeroed on every state change and compared against
	/// idle_time, walk_time or the attack clip length.
	/// </summary>
	public float check_time;

	public AnimationClip readyAnimation;

	public AnimationClip[] idleAnimation;

	/// <summary>
	/// Index into idleAnimation. Idle picks a new one when it ends, so the next Idle plays a random
	/// clip. Attack_End uses value 0 to choose the delayed sound 1 over sound 2.
	/// </summary>
	public int idleAnimation_type;

	public AnimationClip walkAnimation;

	public AnimationClip runAnimation;

	public AnimationClip[] attackAnimation;

	public AnimationClip deathAnimation;

	public AnimationClip jump_to_water_Animation;

	private bool jump_to_water_Animation_flag;

	public AnimationClip water_Get_Out_Animation;

	private bool water_Get_Out_Animation_flag;

	public AnimationClip flying_Animation;

	public AnimationClip eatingAnimation;

	public float runAnimationSpeed = 1;

	private float idle_time = 3;

	private float walk_time = 5;

	private float attack_time = 1;

	/// <summary>
	/// Random wander point within 10 units on x and z, chosen when Idle ends.
	/// </summary>
	private Vector3 freePosition;

	private Transform target;

	private bool attack_flag;

	public int attack_type;

	/// <summary>
	/// Keeps the hit check to one run per attack.
	/// </summary>
	private bool attack_Check_flag;

	private Effect_Sound effect_Sound;

	private GameObject cameraShake;

	public Monster_States_Gorilla monster_States;

	private Monster_States_Gorilla monster_States_next;

	public CapsuleCollider body_collider;

	public float eat_time = 120;

	/// <summary>
	/// Shared by the ragdoll search and the eating duration. It is zeroed when the search starts,
	/// not when eating starts, so time spent walking to the ragdoll counts toward eat_time_delay.
	/// </summary>
	public float eat_time_check;

	public float eat_time_delay = 10;

	public virtual void Start()
	{
		_transform = transform;
		cameraShake = GameObject.FindWithTag("CameraShake");
		effect_Sound = (Effect_Sound)gameObject.GetComponent(typeof(Effect_Sound));
		if (BloodEffect2)
		{
			BloodEffect2.SetActive(false);
		}
		// health_Max cancels out: with 100 it is 100 / (360 * 100 / 10000) = 100 / 3.6 ≈ 27.78,
		// the same 10000 / 360 for any nonzero value.
		damage_max = health_Max / (360 * health_Max / 10000);
		UnityEngine.Debug.Log(RuntimeServices.op_Addition("damage_max: ", damage_max));
		// Turns off collisions between the gorilla's layer and both ragdoll layers, so ragdoll
		// bodies neither block nor push it.
		Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Ragdoll"), true);
		Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Ragdoll_No_Eat"), true);
		// With the defaults, walking ends up in [1, 1.5] and running in [3, 4], so individuals
		// move at different speeds.
		walk_speed += UnityEngine.Random.Range(0f, 0.5f);
		run_speed += UnityEngine.Random.Range(0f, 1f);
	}

	public virtual void Update()
	{
		if (isControll)
		{
			Check_State();
		}
	}

	public virtual void Check_State()
	{
		// Both timers advance before dispatch, so handlers see this frame's time.
		check_time += Time.deltaTime;
		eat_time_check += Time.deltaTime;
		if (monster_States == Monster_States_Gorilla.Ready)
		{
			Ready();
		}
		else if (monster_States == Monster_States_Gorilla.Idle)
		{
			Idle();
		}
		else if (monster_States == Monster_States_Gorilla.Walking)
		{
			Warking();
		}
		else if (monster_States == Monster_States_Gorilla.Chasing)
		{
			Chase_Target();
		}
		else if (monster_States == Monster_States_Gorilla.Attack)
		{
			Attack();
		}
		else if (monster_States == Monster_States_Gorilla.Eat_Chasing)
		{
			Eat_Chasing();
		}
		else if (monster_States == Monster_States_Gorilla.Eating)
		{
			Eating();
		}
		// These checks run after the handler, on the state it may just have set. A gorilla that
		// leaves Idle for Walking this frame also looks for players this frame.
		if (monster_States == Monster_States_Gorilla.Walking)
		{
			Check_Players();
		}
		else if (monster_States == Monster_States_Gorilla.Idle && !(eat_time_check < eat_time))
		{
			eat_time_check = 0f;
			target = Check_Ragdoll();
			if (target != null)
			{
				monster_States = Monster_States_Gorilla.Eat_Chasing;
			}
		}
	}

	public virtual void Eat_Chasing()
	{
		if (target == null)
		{
			StartCoroutine_Auto(Attack_End(Monster_States_Gorilla.Idle));
			return;
		}
		Set_Animation(walkAnimation, 1f);
		// Turning is limited to 360 degrees per second. forward_factor scales speed by how far the
		// target is off the nose: 0° gives 1, 45° gives 0.5, and 90° or more gives 0, so the
		// gorilla turns in place before moving toward a target behind it.
		float rotate_angle = Mathf.Abs(RotateTowardsPosition(target.position, 360f));
		float forward_factor = Mathf.Clamp01((90f - rotate_angle) / 90f);
		Vector3 move_direction = _transform.TransformDirection(Vector3.forward * forward_factor);
		rigidbody.MovePosition(_transform.position + move_direction * walk_speed * Time.deltaTime);
		Vector3 my_target_distance = _transform.position - target.position;
		// The ragdoll is grabbed once it is within 8 units.
		if (!(8f < my_target_distance.magnitude))
		{
			CatchPoint catchPoint = (CatchPoint)target.gameObject.GetComponentInChildren(typeof(CatchPoint));
			UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("catch_point: ", catchPoint), "    _target: "), target));
			if (catchPoint)
			{
				// Puts every rigidbody of the ragdoll on Ragdoll_No_Eat, a layer Start set to
				// ignore collisions with the gorilla's layer.
				Component[] target_rigidbodies = target.gameObject.GetComponentsInChildren(typeof(Rigidbody));
				int i = 0;
				for (int count = target_rigidbodies.Length; i < count; i++)
				{
					target_rigidbodies[i].gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
				}
				// Connects the gorilla's hinge joint to the catch point's rigidbody, so the
				// ragdoll hangs from it.
				HingeJoint hingeJoint = (HingeJoint)gameObject.GetComponentInChildren(typeof(HingeJoint));
				Rigidbody catchBody = (Rigidbody)catchPoint.gameObject.GetComponent(typeof(Rigidbody));
				if (hingeJoint)
				{
					hingeJoint.connectedBody = catchBody;
				}
				target.SendMessage("Set_Hunter", gameObject, SendMessageOptions.DontRequireReceiver);
				monster_States = Monster_States_Gorilla.Eating;
				effect_Sound.Effect_Sound_Play(4, true);
			}
		}
	}

	public virtual void Eating()
	{
		if (target == null)
		{
			StartCoroutine_Auto(Attack_End(Monster_States_Gorilla.Walking));
			return;
		}
		Set_Animation(eatingAnimation, 1f);
		if (BloodEffect2)
		{
			BloodEffect2.SetActive(true);
		}
		// Once eat_time_check reaches eat_time_delay, the timer is reset, the blood is hidden, the
		// target is told to destroy itself, and the gorilla returns to Idle.
		if (!(eat_time_check < eat_time_delay))
		{
			eat_time_check = 0f;
			if (BloodEffect2)
			{
				BloodEffect2.SetActive(false);
			}
			if (target != null)
			{
				target.SendMessage("Set_Destroy", SendMessageOptions.DontRequireReceiver);
			}
			StartCoroutine_Auto(Attack_End(Monster_States_Gorilla.Idle));
		}
	}

	public virtual Transform Check_Ragdoll()
	{
		// Takes the first Ragdoll_Player found in the scene, regardless of distance.
		Ragdoll_Player ragdoll_Player = (Ragdoll_Player)UnityEngine.Object.FindObjectOfType(typeof(Ragdoll_Player));
		return (!ragdoll_Player) ? null : ragdoll_Player.gameObject.transform;
	}

	public virtual void Ready()
	{
		Set_Animation(readyAnimation, 1f);
	}

	/// <summary>
	/// Puts the gorilla into Idle with the first idle clip, then plays sound 1 one second later.
	/// </summary>
	public virtual IEnumerator Set_Idle()
	{
		check_time = 0f;
		idleAnimation_type = 0;
		monster_States = Monster_States_Gorilla.Idle;
		yield return new WaitForSeconds(1f);
		effect_Sound.Effect_Sound_Play(1, false);
	}

	public virtual void Idle()
	{
		// After idle_time (3 s) the gorilla switches to Walking with a fresh wander point and
		// cleared attack fields. It also chooses the idle clip for the next Idle.
		if (!(check_time < idle_time))
		{
			UnityEngine.Debug.Log("Idle===============");
			monster_States = Monster_States_Gorilla.Walking;
			freePosition = new Vector3(_transform.position.x + UnityEngine.Random.Range(-10, 10), _transform.position.y, _transform.position.z + UnityEngine.Random.Range(-10, 10));
			check_time = 0f;
			target = null;
			attack_flag = false;
			attack_type = 0;
			attack_Check_flag = false;
			rigidbody.isKinematic = false;
			idleAnimation_type = UnityEngine.Random.Range(0, idleAnimation.Length);
		}
		else
		{
			Set_Animation(idleAnimation[idleAnimation_type], 1f);
			// Kinematic while idle, so physics cannot move it. Leaving Idle turns this off again.
			rigidbody.isKinematic = true;
		}
	}

	public virtual void Warking()
	{
		if (!(check_time < walk_time))
		{
			monster_States = Monster_States_Gorilla.Idle;
			check_time = 0f;
		}
		else
		{
			Set_Animation(walkAnimation, 1f);
			// Turns toward freePosition at up to 180° per second while always moving forward, so
			// the path curves. Walking ends on walk_time (5 s), not on arrival.
			RotateTowardsPosition(freePosition, 180f);
			rigidbody.MovePosition(_transform.position + _transform.TransformDirection(Vector3.forward) * walk_speed * Time.deltaTime);
		}
	}

	public virtual void Attack()
	{
		if (target == null)
		{
			StartCoroutine_Auto(Attack_End(Monster_States_Gorilla.Idle));
		}
		else if (!(check_time < animation[attackAnimation[attack_type].name].length))
		{
			StartCoroutine_Auto(Attack_End(Monster_States_Gorilla.Idle));
		}
		else if (!attack_flag)
		{
			// Runs on the first frame of an attack. ClampForever holds the last frame, and the
			// body snaps fully toward the target.
			animation[attackAnimation[attack_type].name].wrapMode = WrapMode.ClampForever;
			Set_Animation(attackAnimation[attack_type], 1f);
			attack_flag = true;
			effect_Sound.Effect_Sound_Play(5, false);
			float rotate_angle = Angle();
			_transform.Rotate(0f, rotate_angle, 0f);
		}
		else if (!animation.IsPlaying(attackAnimation[attack_type].name))
		{
			StartCoroutine_Auto(Attack_End(Monster_States_Gorilla.Idle));
		}
		else if (!attack_Check_flag && !(animation[attackAnimation[attack_type].name].time < animation[attackAnimation[attack_type].name].length / 2f))
		{
			UnityEngine.Debug.Log("Attack_Normal==============================");
			attack_Check_flag = true;
			Check_Multiple_Attack(45);
		}
	}

	public virtual void Damage(float _damage)
	{
		if (monster_States == Monster_States_Gorilla.Death)
		{
			return;
		}
		// A 50-point hit against a cap of 27.78 becomes (int)27.78 = 27. Hits at or under the cap
		// keep their fractional value.
		if (!(_damage <= damage_max))
		{
			_damage = (int)damage_max;
		}
		health -= _damage;
		Blood();
		// While Eating, lethal damage leaves the gorilla at 1 health, so it cannot die mid-meal.
		if (!(health > 0f) && monster_States == Monster_States_Gorilla.Eating)
		{
			health = 1f;
		}
		if (!(health > 0f))
		{
			gameObject.SendMessage("Last_Damage", SendMessageOptions.DontRequireReceiver);
			monster_States = Monster_States_Gorilla.Death;
			check_time = 0f;
			health = 0f;
			StartCoroutine_Auto(Death());
		}
	}

	public virtual IEnumerator Death()
	{
		UnityEngine.Debug.Log("Death======================");
		effect_Sound.Effect_Sound_Stop();
		// Moves the body to the Ragdoll_No_Eat layer and retags it Ragdoll.
		gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
		gameObject.tag = "Ragdoll";
		animation[deathAnimation.name].wrapMode = WrapMode.Once;
		Set_Animation(deathAnimation, 1f);
		effect_Sound.Effect_Sound_Play(3, false);
		// Waits 2.3 s, then shakes the camera found in Start and plays sound 0.
		yield return new WaitForSeconds(2.3f);
		cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);
		effect_Sound.Effect_Sound_Play(0, false);
	}

	public virtual void Blood()
	{
		if (BloodEffect)
		{
			if (blood_position == null)
			{
				return;
			}
			// Spawns the effect one unit below blood_position.
			GameObject blood_Effect = (UnityEngine.Object.Instantiate(BloodEffect, blood_position.position + Vector3.down, Quaternion.identity) as GameObject);
			blood_Effect.SendMessage("Set_Blood", 3, SendMessageOptions.DontRequireReceiver);
		}
	}

	public virtual void Chase_Target()
	{
		if (target == null)
		{
			StartCoroutine_Auto(Attack_End(Monster_States_Gorilla.Idle));
			return;
		}
		Set_Animation(runAnimation, runAnimationSpeed);
		float rotate_angle = Mathf.Abs(RotateTowardsPosition(target.position, 360f));
		float forward_factor = Mathf.Clamp01((90f - rotate_angle) / 90f);
		Vector3 move_direction = _transform.TransformDirection(Vector3.forward * forward_factor);
		rigidbody.MovePosition(_transform.position + move_direction * run_speed * Time.deltaTime);
		Vector3 my_target_distance = _transform.position - target.position;
		// At attack_Distance (0.8 by default) or closer it switches to Attack. check_time is
		// zeroed so Attack measures the clip from the start.
		if (!(attack_Distance < my_target_distance.magnitude))
		{
			monster_States = Monster_States_Gorilla.Attack;
			check_time = 0f;
			_transform.Rotate(0f, Angle(), 0f);
			attack_type = 0;
		}
	}

	public virtual void Check_Players()
	{
		int target_count = 0;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(Player_Info.users_info);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is GameObject))
			{
				current = RuntimeServices.Coerce(current, typeof(GameObject));
			}
			GameObject user_gameObject = (GameObject)current;
			// Skips null entries and any object with the gorilla's own name.
			if (user_gameObject == null || user_gameObject.gameObject.name == this.gameObject.name)
			{
				continue;
			}
			// Range(0, 11) gives 0 to 10. After the first candidate, values 0 to 7 (8 of 11) keep
			// the nearer of the old and new target; otherwise the new player is taken outright.
			if (target_count > 0 && UnityEngine.Random.Range(0, 11) < 8)
			{
				target = Swap_Target(target.gameObject, user_gameObject.gameObject);
				UnityRuntimeServices.Update(enumerator, user_gameObject);
			}
			else
			{
				target = user_gameObject.gameObject.transform;
				UnityRuntimeServices.Update(enumerator, user_gameObject);
			}
			target_count++;
			// Stops scanning with probability 5 in 11 after each accepted player, so the search
			// may end at the first one.
			if (UnityEngine.Random.Range(0, 11) > 5)
			{
				break;
			}
		}
		if (target_count > 0 && target != null)
		{
			monster_States = Monster_States_Gorilla.Chasing;
			check_time = 0f;
		}
	}

	/// <summary>
	/// StartCoroutine runs this body up to its first yield immediately, so the state and field
	/// resets take effect in the calling frame.
	/// </summary>
	public virtual IEnumerator Attack_End(Monster_States_Gorilla _status)
	{
		monster_States = _status;
		check_time = 0f;
		target = null;
		attack_flag = false;
		attack_type = 0;
		attack_Check_flag = false;
		rigidbody.isKinematic = false;
		jump_to_water_Animation_flag = false;
		water_Get_Out_Animation_flag = false;
		effect_Sound.Effect_Sound_Stop();
		if (monster_States == Monster_States_Gorilla.Idle)
		{
			// With idle type 0 it waits 1 s and plays sound 1 only if still Idle. Otherwise it
			// plays sound 2 at once.
			if (idleAnimation_type == 0)
			{
				yield return new WaitForSeconds(1f);
				if (monster_States != Monster_States_Gorilla.Idle)
				{
					yield break;
				}
				effect_Sound.Effect_Sound_Play(1, false);
			}
			else
			{
				effect_Sound.Effect_Sound_Play(2, false);
			}
		}
	}

	public virtual void Check_Multiple_Attack(int _attack_range)
	{
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(Player_Info.users_info);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is GameObject))
			{
				current = RuntimeServices.Coerce(current, typeof(GameObject));
			}
			GameObject user_gameObject = (GameObject)current;
			if (user_gameObject == null || user_gameObject.gameObject.name == this.gameObject.name)
			{
				continue;
			}
			Vector3 my_target_distance = _transform.position - user_gameObject.gameObject.transform.position;
			UnityRuntimeServices.Update(enumerator, user_gameObject);
			UnityEngine.Debug.Log(RuntimeServices.op_Addition("distance============== ", my_target_distance.magnitude));
			UnityEngine.Debug.Log(RuntimeServices.op_Addition(" Mathf.Abs( Angle() )============== ", Mathf.Abs(Angle())));
			// A player is hit when within attack_Distance + 3 (3.8 by default) and within
			// ±_attack_range degrees of facing. Send_Damage goes to this object with the player as
			// argument. Without DontRequireReceiver, SendMessage logs an error if nothing handles
			// it.
			if (!(my_target_distance.magnitude > attack_Distance + 3f) && !(Mathf.Abs(Angle(user_gameObject.transform)) > _attack_range))
			{
				this.gameObject.SendMessage("Send_Damage", user_gameObject.gameObject);
				UnityRuntimeServices.Update(enumerator, user_gameObject);
			}
		}
	}

	public virtual Transform Swap_Target(GameObject taget_0, GameObject taget_1)
	{
		Vector3 _target_0_distance = _transform.position - taget_0.gameObject.transform.position;
		Vector3 _target_1_distance = _transform.position - taget_1.gameObject.transform.position;
		// On equal distances, taget_0 is kept.
		GameObject curTarget = ((!(_target_0_distance.magnitude <= _target_1_distance.magnitude)) ? taget_1 : taget_0);
		return curTarget.transform;
	}

	public virtual float RotateTowardsPosition(Vector3 targetPos, float rotateSpeed)
	{
		// Turns at most rotateSpeed * deltaTime degrees per call (360°/s at 0.02 s gives 7.2°). It
		// returns the full, unclamped angle so callers can scale their speed by it.
		Vector3 relative = transform.InverseTransformPoint(targetPos);
		// Atan2 of the local x and z gives the signed yaw to the point in degrees: positive to the
		// right, 0 straight ahead.
		float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
		float maxRotation = rotateSpeed * Time.deltaTime;
		float clampedAngle = Mathf.Clamp(angle, 0f - maxRotation, maxRotation);
		transform.Rotate(0f, clampedAngle, 0f);
		return angle;
	}

	public virtual float Angle()
	{
		if (target == null)
		{
			return 0f;
		}
		// Signed yaw to the current target, or 0 without one.
		Vector3 relative = transform.InverseTransformPoint(target.position);
		float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
		return angle;
	}

	public virtual float Angle(Transform _target)
	{
		if (_target == null)
		{
			return 0f;
		}
		Vector3 relative = transform.InverseTransformPoint(_target.position);
		float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
		return angle;
	}

	public virtual void Set_Animation(AnimationClip animation_clip, float animation_speed)
	{
		// Speed is set on the clip's state before CrossFade so the fade plays at that speed.
		animation[animation_clip.name].speed = animation_speed;
		animation.clip = animation_clip;
		animation.CrossFade(animation_clip.name);
	}

	/// <summary>
	/// Unlike the clip overload, this one leaves animation.clip unchanged.
	/// </summary>
	public virtual void Set_Animation(string animation_clip, float animation_speed)
	{
		animation[animation_clip].speed = animation_speed;
		animation.CrossFade(animation_clip);
	}
}
