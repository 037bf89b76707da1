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

	private float damage_max;

	public float walk_speed = 1;

	public float run_speed = 3;

	public float attack_Distance = 0.8f;

	public GameObject BloodEffect;

	public GameObject BloodEffect2;

	public Transform blood_position;

	private Transform _transform;

	public bool isControll;

	public float check_time;

	public AnimationClip readyAnimation;

	public AnimationClip[] idleAnimation;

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

	private Vector3 freePosition;

	private Transform target;

	private bool attack_flag;

	public int attack_type;

	private bool attack_Check_flag;

	private Effect_Sound effect_Sound;

	private GameObject cameraShake;

	public Monster_States_Gorilla monster_States;

	private Monster_States_Gorilla monster_States_next;

	public CapsuleCollider body_collider;

	public float eat_time = 120;

	public float eat_time_check;

	public float eat_time_delay = 10;

	public virtual void Start()
	{
		_transform = transform;
		cameraShake = GameObject.FindWithTag("CameraShake");
		effect_Sound = (Effect_Sound)gameObject.GetComponent(typeof(Effect_Sound));
		if ((bool)(UnityEngine.Object)BloodEffect2)
		{
			BloodEffect2.SetActive(false);
		}
		// The cap does not depend on health_Max, because it cancels out: 100 / (360 * 100 / 10000)
		// = 100 / 3.6 ≈ 27.78, and Damage truncates this to 27 per hit for any nonzero health_Max.
		damage_max = health_Max / (float)(360 * health_Max / 10000);
		UnityEngine.Debug.Log((object)RuntimeServices.op_Addition("damage_max: ", (object)damage_max));
		// Ignoring these layers lets the creature walk through bodies and ragdolls, including
		// bodies it drags away and its own body after Death moves it to Ragdoll_No_Eat.
		Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Ragdoll"), true);
		Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Ragdoll_No_Eat"), true);
		// Each instance gets a random speed boost so a group does not move in lockstep. Walk speed
		// ends up between 1 and 1.5, and run speed between 3 and 4 with the defaults.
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
		// This check runs after the state handler, so it sees any state change made earlier in the
		// same frame. Player search happens only while walking. Body search happens only while
		// idle, once eat_time_check reaches eat_time, and the timer is reset whether or not a body
		// is found.
		if (monster_States == Monster_States_Gorilla.Walking)
		{
			Check_Players();
		}
		else if (monster_States == Monster_States_Gorilla.Idle && !(eat_time_check < eat_time))
		{
			eat_time_check = 0f;
			target = Check_Ragdoll();
			if ((UnityEngine.Object)target != (UnityEngine.Object)null)
			{
				monster_States = Monster_States_Gorilla.Eat_Chasing;
			}
		}
	}

	public virtual void Eat_Chasing()
	{
		if ((UnityEngine.Object)target == (UnityEngine.Object)null)
		{
			StartCoroutine_Auto(Attack_End(Monster_States_Gorilla.Idle));
			return;
		}
		Set_Animation(walkAnimation, 1f);
		float num = Mathf.Abs(RotateTowardsPosition(target.position, 360f));
		// Forward speed scales with how closely the creature faces the target. At 0° it moves at
		// full speed, at 45° at half speed, and at 90° or more it turns in place without moving.
		float num2 = Mathf.Clamp01((90f - num) / 90f);
		Vector3 vector = _transform.TransformDirection(Vector3.forward * num2);
		rigidbody.MovePosition(_transform.position + vector * walk_speed * Time.deltaTime);
		Vector3 vector2 = _transform.position - target.position;
		// Within 8 units the creature grabs a body only if the body has a CatchPoint. Otherwise it
		// keeps walking toward it every frame.
		if (!(8f < vector2.magnitude))
		{
			CatchPoint catchPoint = (CatchPoint)target.gameObject.GetComponentInChildren(typeof(CatchPoint));
			UnityEngine.Debug.Log((object)RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("catch_point: ", (object)catchPoint), "    _target: "), (object)target));
			if ((bool)(UnityEngine.Object)catchPoint)
			{
				Component[] componentsInChildren = target.gameObject.GetComponentsInChildren(typeof(Rigidbody));
				int i = 0;
				for (int num4 = componentsInChildren.Length; i < num4; i++)
				{
					// Moving the body's rigidbodies to Ragdoll_No_Eat stops other hunters from
					// picking this body, since Start makes both ragdoll layers pass through the
					// creature.
					componentsInChildren[i].gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
				}
				HingeJoint hingeJoint = (HingeJoint)gameObject.GetComponentInChildren(typeof(HingeJoint));
				Rigidbody catchBody = (Rigidbody)catchPoint.gameObject.GetComponent(typeof(Rigidbody));
				if ((bool)(UnityEngine.Object)hingeJoint)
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
		if ((UnityEngine.Object)target == (UnityEngine.Object)null)
		{
			StartCoroutine_Auto(Attack_End(Monster_States_Gorilla.Walking));
			return;
		}
		Set_Animation(eatingAnimation, 1f);
		if ((bool)(UnityEngine.Object)BloodEffect2)
		{
			BloodEffect2.SetActive(true);
		}
		// When eat_time_check reaches eat_time_delay, the meal ends. The blood effect is hidden,
		// the body is told to destroy itself, and the state returns to Idle. Attack_End then
		// clears the target.
		if (!(eat_time_check < eat_time_delay))
		{
			eat_time_check = 0f;
			if ((bool)(UnityEngine.Object)BloodEffect2)
			{
				BloodEffect2.SetActive(false);
			}
			if ((UnityEngine.Object)target != (UnityEngine.Object)null)
			{
				target.SendMessage("Set_Destroy", SendMessageOptions.DontRequireReceiver);
			}
			StartCoroutine_Auto(Attack_End(Monster_States_Gorilla.Idle));
		}
	}

	public virtual Transform Check_Ragdoll()
	{
		Ragdoll_Player ragdoll_Player = (Ragdoll_Player)UnityEngine.Object.FindObjectOfType(typeof(Ragdoll_Player));
		return (!ragdoll_Player) ? null : ragdoll_Player.gameObject.transform;
	}

	public virtual void Ready()
	{
		Set_Animation(readyAnimation, 1f);
	}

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
		if (!(check_time < idle_time))
		{
			UnityEngine.Debug.Log((object)"Idle===============");
			monster_States = Monster_States_Gorilla.Walking;
			freePosition = new Vector3(_transform.position.x + UnityEngine.Random.Range(-10, 10), _transform.position.y, _transform.position.z + UnityEngine.Random.Range(-10, 10));
			check_time = 0f;
			target = null;
			attack_flag = false;
			attack_type = 0;
			attack_Check_flag = false;
			rigidbody.isKinematic = false;
			// Range with ints excludes the upper bound, so the index is always valid. An empty
			// idleAnimation array would yield 0 and fail in the next Idle frame.
			idleAnimation_type = UnityEngine.Random.Range(0, ((Array)idleAnimation).Length);
		}
		else
		{
			// The rigidbody is kinematic while idle so it stays put. Attack_End and the Walking
			// transition make it non-kinematic again.
			Set_Animation(idleAnimation[idleAnimation_type], 1f);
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
			RotateTowardsPosition(freePosition, 180f);
			rigidbody.MovePosition(_transform.position + _transform.TransformDirection(Vector3.forward) * walk_speed * Time.deltaTime);
		}
	}

	public virtual void Attack()
	{
		if ((UnityEngine.Object)target == (UnityEngine.Object)null)
		{
			StartCoroutine_Auto(Attack_End(Monster_States_Gorilla.Idle));
		}
		else if (!(check_time < animation[attackAnimation[attack_type].name].length))
		{
			StartCoroutine_Auto(Attack_End(Monster_States_Gorilla.Idle));
		}
		else if (!attack_flag)
		{
			// ClampForever holds the last frame so IsPlaying stays true until the length timeout
			// above ends the attack.
			animation[attackAnimation[attack_type].name].wrapMode = WrapMode.ClampForever;
			Set_Animation(attackAnimation[attack_type], 1f);
			attack_flag = true;
			effect_Sound.Effect_Sound_Play(5, false);
			float num = Angle();
			_transform.Rotate(0f, num, 0f);
		}
		else if (!animation.IsPlaying(attackAnimation[attack_type].name))
		{
			StartCoroutine_Auto(Attack_End(Monster_States_Gorilla.Idle));
		}
		else if (!attack_Check_flag && !(animation[attackAnimation[attack_type].name].time < animation[attackAnimation[attack_type].name].length / 2f))
		{
			UnityEngine.Debug.Log((object)"Attack_Normal==============================");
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
		// Each hit is cut to damage_max, so at least four capped hits are needed from 100 health.
		if (!(_damage <= damage_max))
		{
			_damage = (int)damage_max;
		}
		health -= _damage;
		Blood();
		// A creature that is eating cannot die. Lethal damage leaves it at 1 health instead.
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
		UnityEngine.Debug.Log((object)"Death======================");
		effect_Sound.Effect_Sound_Stop();
		gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
		gameObject.tag = "Ragdoll";
		animation[deathAnimation.name].wrapMode = WrapMode.Once;
		Set_Animation(deathAnimation, 1f);
		effect_Sound.Effect_Sound_Play(3, false);
		// The camera shake and the final sound wait for the death animation to reach the impact
		// point.
		yield return new WaitForSeconds(2.3f);
		cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);
		effect_Sound.Effect_Sound_Play(0, false);
	}

	public virtual void Blood()
	{
		if ((bool)(UnityEngine.Object)BloodEffect)
		{
			if ((UnityEngine.Object)blood_position == (UnityEngine.Object)null)
			{
				return;
			}
			GameObject gameObject = (UnityEngine.Object.Instantiate(BloodEffect, blood_position.position + Vector3.down, Quaternion.identity) as GameObject);
			gameObject.SendMessage("Set_Blood", 3, SendMessageOptions.DontRequireReceiver);
		}
	}

	public virtual void Chase_Target()
	{
		if ((UnityEngine.Object)target == (UnityEngine.Object)null)
		{
			StartCoroutine_Auto(Attack_End(Monster_States_Gorilla.Idle));
			return;
		}
		Set_Animation(runAnimation, runAnimationSpeed);
		float num = Mathf.Abs(RotateTowardsPosition(target.position, 360f));
		float num2 = Mathf.Clamp01((90f - num) / 90f);
		Vector3 vector = _transform.TransformDirection(Vector3.forward * num2);
		rigidbody.MovePosition(_transform.position + vector * run_speed * Time.deltaTime);
		Vector3 vector2 = _transform.position - target.position;
		if (!(attack_Distance < vector2.magnitude))
		{
			monster_States = Monster_States_Gorilla.Attack;
			check_time = 0f;
			_transform.Rotate(0f, Angle(), 0f);
			attack_type = 0;
		}
	}

	public virtual void Check_Players()
	{
		int num = 0;
		// Each listed player other than this object can become the target. After the first
		// candidate, a later one has an 8 in 11 chance of replacing the current target if it is
		// closer. After each candidate, the loop has a 5 in 11 chance of stopping early.
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator((object)Player_Info.users_info);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is GameObject))
			{
				current = RuntimeServices.Coerce(current, typeof(GameObject));
			}
			GameObject gameObject = (GameObject)current;
			// Entries are matched by name, so any object named the same as this one is skipped.
			if ((UnityEngine.Object)gameObject == (UnityEngine.Object)null || gameObject.gameObject.name == this.gameObject.name)
			{
				continue;
			}
			if (num > 0 && UnityEngine.Random.Range(0, 11) < 8)
			{
				target = Swap_Target(target.gameObject, gameObject.gameObject);
				UnityRuntimeServices.Update(enumerator, (object)gameObject);
			}
			else
			{
				target = gameObject.gameObject.transform;
				UnityRuntimeServices.Update(enumerator, (object)gameObject);
			}
			num++;
			if (UnityEngine.Random.Range(0, 11) > 5)
			{
				break;
			}
		}
		if (num > 0 && (UnityEngine.Object)target != (UnityEngine.Object)null)
		{
			monster_States = Monster_States_Gorilla.Chasing;
			check_time = 0f;
		}
	}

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
		// The idle sound is delayed by 1 s for idle type 0. It is dropped if the state changed
		// during the wait, so a new state is not overlaid with idle audio.
		if (monster_States == Monster_States_Gorilla.Idle)
		{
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
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator((object)Player_Info.users_info);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is GameObject))
			{
				current = RuntimeServices.Coerce(current, typeof(GameObject));
			}
			GameObject gameObject = (GameObject)current;
			if ((UnityEngine.Object)gameObject == (UnityEngine.Object)null || gameObject.gameObject.name == this.gameObject.name)
			{
				continue;
			}
			Vector3 vector = _transform.position - gameObject.gameObject.transform.position;
			UnityRuntimeServices.Update(enumerator, (object)gameObject);
			UnityEngine.Debug.Log((object)RuntimeServices.op_Addition("distance============== ", (object)vector.magnitude));
			UnityEngine.Debug.Log((object)RuntimeServices.op_Addition(" Mathf.Abs( Angle() )============== ", (object)Mathf.Abs(Angle())));
			// The damage check reaches 3 units past attack_Distance and covers players within
			// ±_attack_range degrees of facing. Every player inside that area is hit, not only the
			// target.
			if (!(vector.magnitude > attack_Distance + 3f) && !(Mathf.Abs(Angle(gameObject.transform)) > (float)_attack_range))
			{
				this.gameObject.SendMessage("Send_Damage", (object)gameObject.gameObject);
				UnityRuntimeServices.Update(enumerator, (object)gameObject);
			}
		}
	}

	public virtual Transform Swap_Target(GameObject taget_0, GameObject taget_1)
	{
		Vector3 vector = _transform.position - taget_0.gameObject.transform.position;
		Vector3 vector2 = _transform.position - taget_1.gameObject.transform.position;
		// A tie keeps taget_0, so the current target is not swapped for an equally distant one.
		GameObject gameObject = ((!(vector.magnitude <= vector2.magnitude)) ? taget_1 : taget_0);
		return gameObject.transform;
	}

	public virtual float RotateTowardsPosition(Vector3 targetPos, float rotateSpeed)
	{
		Vector3 vector = transform.InverseTransformPoint(targetPos);
		// Atan2 of the local x and z gives the signed yaw to the point in degrees: positive to the
		// right, 0 straight ahead. 57.29578 converts radians to degrees.
		float num = Mathf.Atan2(vector.x, vector.z) * 57.29578f;
		float num2 = rotateSpeed * Time.deltaTime;
		// The turn per frame is limited to rotateSpeed degrees per second. The unclamped angle is
		// returned so callers can scale speed by it, or snap the rest of the way with Rotate.
		float num3 = Mathf.Clamp(num, 0f - num2, num2);
		transform.Rotate(0f, num3, 0f);
		return num;
	}

	public virtual float Angle()
	{
		if ((UnityEngine.Object)target == (UnityEngine.Object)null)
		{
			return 0f;
		}
		Vector3 vector = transform.InverseTransformPoint(target.position);
		float num = Mathf.Atan2(vector.x, vector.z) * 57.29578f;
		return num;
	}

	public virtual float Angle(Transform _target)
	{
		if ((UnityEngine.Object)_target == (UnityEngine.Object)null)
		{
			return 0f;
		}
		Vector3 vector = transform.InverseTransformPoint(_target.position);
		float num = Mathf.Atan2(vector.x, vector.z) * 57.29578f;
		return num;
	}

	public virtual void Set_Animation(AnimationClip animation_clip, float animation_speed)
	{
		animation[animation_clip.name].speed = animation_speed;
		// Setting clip before CrossFade keeps animation.clip matched to the state. The string
		// overload leaves clip unchanged.
		animation.clip = animation_clip;
		animation.CrossFade(animation_clip.name);
	}

	public virtual void Set_Animation(string animation_clip, float animation_speed)
	{
		animation[animation_clip].speed = animation_speed;
		animation.CrossFade(animation_clip);
	}
}
