/*
 * Drives a wandering prey animal on whichever client has isControll set. Each Update runs
 * UpdateSmoothedMovementDirection, which advances an idle/walk timer, scans the shared
 * Player_Info.users_info list for anyone close enough to flee from, and eases moveSpeed toward the
 * speed of the current state. The Rigidbody is then moved and the matching clip cross-faded.
 * Damage lowers health and spawns blood; at zero it replaces the animal with a networked ragdoll.
 * Weak_Animals_Remote reads health and the current clip from this component to sync copies on
 * other clients.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;
[Serializable]
public class Weak_Animals : MonoBehaviour
{
	public float	size_grade=1;
	public Transform	blood_position;
	public int	health=10;
	public int	health_Max=10;
	public GameObject	BloodEffect;
	/// <summary>
	/// Set to -99 once the animal dies; Damage checks it so later hits cannot run Death a second
	/// time.
	/// </summary>
	public int	status;
	public GameObject	ragdoll;
	public string	ragdoll_name;
	public AnimationClip[]	idleAnimation;

 int idleAnimation_cur=0;

	public AnimationClip	walkAnimation;
	public AnimationClip	runAnimation;


 Animation _animation;
	public float	runAnimationSpeed=1;
	public   CharacterState _characterState;
	public float	walkSpeed=2;
	public float	trotSpeed=4;
	public float	runSpeed=6;
	public float	inAirControlAcceleration=3;
	public float	gravity=20;
	public float	speedSmoothing=10;
	public float	rotateSpeed=500;
	public float	trotAfterSeconds=3;

 Vector3 moveDirection=Vector3.zero;
 float verticalSpeed=0;
 float moveSpeed=0;
 CollisionFlags collisionFlags;
 bool movingBack=false;
 bool isMoving=false;
 float walkTimeStart=0;
 Vector3 inAirVelocity=Vector3.zero;

	public float	freeWalkTime=10;
	public float	freeWalkTime_during=3;

 /// <summary>
 /// Time of the last idle/walk switch. Starting at 10 means the first walk begins once Time.time
 /// reaches 10 + freeWalkTime, which is 20 seconds with the defaults.
 /// </summary>
 float freeWalkTime_Last=10;

	public Transform[]	raycastPoints;
	public LayerMask	raycastMask;

 int moveRotation=0;
 bool moveRotation_Flag=false;
 Transform mTrans;
 Transform target;
	public float	maxRange=10;
	public float	minRange=5;

 /// <summary>
 /// Set by _CheckCarnivore when a threat is in range. While it is true, a running animal keeps
 /// turning until Angle() reports the threat behind it.
 /// </summary>
 bool Carnivore_flag=false;
 float money_time=1;
 float check_time=0;
	public bool	isControll=true;
	public int	direction_Range=45;

 void Start (){
    // Animals pass through ragdolls on both layers instead of colliding with them.
    Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Animal"),LayerMask.NameToLayer("Ragdoll"));
    Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Animal"),LayerMask.NameToLayer("Ragdoll_No_Eat"));
		moveDirection = transform.TransformDirection(Vector3.forward);
		_animation = GetComponent( typeof(Animation)) as Animation;
		Set_CharacterState_Idle();

        // Per-animal jitter: walks last freeWalkTime_during plus 0 to 2 seconds, and walk and run
        // speeds gain up to 0.5 and 1.
        freeWalkTime_during += (UnityEngine.Random.value)*2f;
        mTrans = transform;

        walkSpeed += UnityEngine.Random.Range(0f, 0.5f);
        runSpeed += UnityEngine.Random.Range(0f, 1f);
    }
    /// <summary>
    /// The float damage is truncated, so 2.9 removes 2 health; health is clamped to 0 before Death
    /// runs.
    /// </summary>
    public void Damage(float _damage)
    {
        if (status == -99) return;
        health -= (int)_damage;

        Blood();
        if (health <= 0)
        {
            status = -99;
            health = 0;
            Death();
        }
    }
    /// <summary>
    /// Tells the current threat and this object's own components about the death through
    /// SendMessage. It then spawns the ragdoll prefab from the Animals folder, named by the
    /// assigned ragdoll object if set and by ragdoll_name otherwise. Finally it passes size_grade
    /// to the ragdoll and destroys this networked object.
    /// </summary>
    public void Death()
    {
        if (target) target.SendMessage("_TriggerExit", SendMessageOptions.DontRequireReceiver);
        gameObject.SendMessage("Last_Damage", SendMessageOptions.DontRequireReceiver);
        Debug.Log("PhotonNetwork.isMasterClient: " + PhotonNetwork.isMasterClient);

        GameObject ragdoll_obj = null;
        if (ragdoll) ragdoll_obj = PhotonNetwork.InstantiateSceneObject("Animals/" + ragdoll.name, transform.position, transform.rotation, 0, null) as GameObject;
        else ragdoll_obj = PhotonNetwork.InstantiateSceneObject("Animals/" + ragdoll_name, transform.position, transform.rotation, 0, null) as GameObject;
        ragdoll_obj.SendMessage("Set_Size_Grade", size_grade, SendMessageOptions.DontRequireReceiver);
        PhotonNetwork.Destroy(gameObject);
    }
    public void Blood()
    {
        if (BloodEffect)
        {
            // Falls back to the animal's own transform and keeps it for later hits; the effect
            // appears one unit below that point.
            if (blood_position == null) blood_position = gameObject.transform;
            var blood_obj = (Instantiate(BloodEffect, blood_position.position + Vector3.down, Quaternion.identity) as GameObject);
            blood_obj.SendMessage("Set_Blood", size_grade, SendMessageOptions.DontRequireReceiver);
        }
    }
    /// <summary>
    /// Alternates Idle and Walking on a timer: Idle lasts freeWalkTime and Walking lasts
    /// freeWalkTime_during. moveRotation picks 0 or 1 to set which way the walk curves. In any
    /// other state, such as Running, the timer is pushed forward every frame, so after fleeing the
    /// animal stays idle for a full freeWalkTime.
    /// </summary>
    void FreeWalk()
    {
        if (_characterState == CharacterState.Idle)
        {
            if (Time.time >= freeWalkTime_Last + freeWalkTime)
            {
                _characterState = CharacterState.Walking;
                freeWalkTime_Last = Time.time;
                moveRotation = UnityEngine.Random.Range(0, 2);
            }
        }
        else if (_characterState == CharacterState.Walking)
        {
            if (Time.time >= freeWalkTime_Last + freeWalkTime_during)
            {
                Set_CharacterState_Idle();
                freeWalkTime_Last = Time.time;
            }
        }
        else freeWalkTime_Last = Time.time;
    }
    public void Set_CharacterState_Idle()
    {
        _characterState = CharacterState.Idle;
        // Range with ints excludes the upper bound, so the index stays valid whenever the array is
        // non-empty.
        idleAnimation_cur = UnityEngine.Random.Range(0, idleAnimation.Length);
    }
    public void UpdateSmoothedMovementDirection()
    {
        Vector3 forward = transform.TransformDirection(Vector3.forward);
        forward.y = 0;
        forward = forward.normalized;
        // Forward rotated 90 degrees clockwise about the vertical axis, which is the animal's flat
        // right-hand direction.
        Vector3 right = new Vector3(forward.z, 0, -forward.x);
        float v = 0;
        float h = 0;

        if (_characterState == CharacterState.Walking)
        {
            v = 1;
            // A tiny sideways part bends the walk into a gentle curve, to the left for 0 and to
            // the right for 1.
            if (moveRotation == 0) h = -0.03f; else h = 0.03f;
        }
        else if (_characterState == CharacterState.Running)
        {
            v = 1;
            if(Carnivore_flag)
            {
                float angle = Angle();
                // Angle() comes from Atan2 and lies in -180..180, so this test passes only for 150
                // to 180 degrees; until then h = 0.5 keeps steering right.
                if (Mathf.Abs(angle-180) <= 30)
                {
                    Carnivore_flag = false;
                }
                else
                {
                    h = 0.5f;
                }
            }
            else
            {
                h = UnityEngine.Random.Range(-0.08f, 0.08f);
            }
        }

        // Are we moving backwards or looking towards the forward direction?
        if (v >= -0.2)
            movingBack = false;
        else
            movingBack = true;


        bool wasMoving = isMoving;
        isMoving = Mathf.Abs(h) > 0.1 || Mathf.Abs(v) > 0.1;

        Vector3 targetDirection = h * right + v * forward;
        if (targetDirection != Vector3.zero)
        {
            // Below 90% of walk speed the heading snaps to the target direction. Faster than that,
            // it turns at rotateSpeed degrees per second, converted to radians for RotateTowards;
            // 500 gives about 8.7 radians per second.
            if (moveSpeed < walkSpeed * 0.9f)
                moveDirection = targetDirection.normalized;
            else
            {
                float _rotateSpeed = rotateSpeed * Mathf.Deg2Rad;

                moveDirection = Vector3.RotateTowards(moveDirection, targetDirection, (_rotateSpeed) * Time.deltaTime,1000);
                moveDirection = moveDirection.normalized;

            }
        }
        // With speedSmoothing 10 at 60 frames per second, curSmooth is about 0.17, so moveSpeed
        // closes roughly a sixth of the gap to targetSpeed each frame.
        float curSmooth = speedSmoothing * Time.deltaTime;
        float targetSpeed = Mathf.Min(targetDirection.magnitude, 1f);

        // State changes happen after the direction and targetSpeed were computed. An idle animal
        // that starts fleeing has targetSpeed 0 here, so it only starts speeding up on the
        // following frame.
        FreeWalk();
        // A running animal with every threat out of range goes idle. targetSpeed is scaled by
        // walkSpeed here because the Running branch below no longer applies.
        if (!CheckCarnivore() && _characterState == CharacterState.Running)
        {
            Set_CharacterState_Idle();
            targetSpeed *= walkSpeed;
        }

        if (_characterState == CharacterState.Walking)
            targetSpeed *= walkSpeed;

        if (_characterState == CharacterState.Running)
            targetSpeed *= runSpeed;

        moveSpeed = Mathf.Lerp(moveSpeed, targetSpeed, curSmooth);

        if (moveSpeed < walkSpeed * 0.3f)
            walkTimeStart = Time.time;
    }
    /// <summary>
    /// Example: a height of 1 with gravity 20 gives sqrt(40), about 6.3 units per second.
    /// </summary>
    public float CalculateJumpVerticalSpeed(float targetJumpHeight)
    {
        // From the jump height and gravity we deduce the upwards speed 
        // for the character to reach at the apex.
        return Mathf.Sqrt(2 * targetJumpHeight * gravity);
    }
    public void Update()
    {
        // Weak_Animals_Remote clears this on clients, which then place the animal from network
        // data instead.
        if (!isControll) return;

        UpdateSmoothedMovementDirection();
        Vector3 movement = moveDirection * moveSpeed + new Vector3(0, verticalSpeed, 0);
        // We always want the movement to be framerate independent.  Multiplying by Time.deltaTime does this.
        movement *= Time.deltaTime;
        GetComponent<Rigidbody>().MovePosition(transform.position + moveDirection * moveSpeed * Time.deltaTime);


        if (_animation)
        {
            if (_characterState == CharacterState.Idle)
            {
                Set_Animation(idleAnimation[idleAnimation_cur], 1);
            }
            else if (_characterState == CharacterState.Walking)
            {
                Set_Animation(walkAnimation, 1);
            }
            else if (_characterState == CharacterState.Running)
            {
                Set_Animation(runAnimation, runAnimationSpeed);
            }
        }
        // moveDirection has no vertical part, so the animal faces along its flat heading.
        transform.rotation = Quaternion.LookRotation(moveDirection);
        // Only an idle animal is left kinematic; every other state hands it back to physics.
        GetComponent<Rigidbody>().isKinematic = true;

        if (_characterState != CharacterState.Idle)
            GetComponent<Rigidbody>().isKinematic = false;
    }
    public float GetSpeed()
    {
        return moveSpeed;
    }
    /// <summary>
    /// Takes as target the first tracked object that _CheckCarnivore accepts; _CheckCarnivore also
    /// switches the state to Running on a hit. Destroyed entries compare equal to null in Unity and
    /// are skipped.
    /// </summary>
    public bool CheckCarnivore()
    {
        bool bFind = false;
        foreach (var i in Player_Info.users_info)
        {
            if (i == null) continue;
            bFind = _CheckCarnivore(i.transform.position);
            if(bFind)
            {
                target = i.gameObject.transform;
                break;
            }
        }
        
        if (!bFind) target = null;
        return bFind;
    }
    /// <summary>
    /// The detection distance is maxRange while running, or when the point lies within
    /// direction_Range degrees of straight ahead; otherwise it is minRange. With the defaults, a
    /// player 7 units behind an idle animal is ignored, but one 7 units ahead starts a flight.
    /// </summary>
    public bool _CheckCarnivore(Vector3 position)
    {
        float _range = minRange;
        if (_characterState == CharacterState.Running)
        {
            _range = maxRange;
        }
        else
        {
            Vector3 target_position = transform.InverseTransformPoint(position);
            float angle = (Mathf.Atan2(target_position.x, target_position.z) * Mathf.Rad2Deg);
            if (direction_Range > Mathf.Abs(angle))
            {
                _range = maxRange;
            }
        }
        
        Vector3 difference = mTrans.position - position;
        float cur_range = difference.magnitude;
        if (_range > cur_range)
        {
            Carnivore_flag = true;
            _characterState = CharacterState.Running;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Falls back to the first object tagged Player when no threat is set, and returns 0 if there
    /// is none. Otherwise it returns the target's horizontal bearing in degrees, positive to the
    /// right.
    /// </summary>
    public float Angle()
    {
        if (target==null)
        {
            GameObject obj=GameObject.FindWithTag("Player");
            if (obj) target = obj.transform;
        }
        if (target==null) return 0;

        Vector3 target_position = transform.InverseTransformPoint(target.position);
        float angle = (Mathf.Atan2(target_position.x, target_position.z) * Mathf.Rad2Deg);
        return angle;
    }
    
    /// <summary>
    /// Toggles this component and the CharacterController together.
    /// </summary>
    public void Set_Weak_Animal_AI(bool flag)
    {
        enabled = flag;
        GetComponent<CharacterController>().enabled = flag;
    }
    /// <summary>
    /// The clip name and state speed set here are what Weak_Animals_Remote sends to other clients.
    /// </summary>
    public void Set_Animation(AnimationClip animation_clip, float animation_speed)
    {
        animation[animation_clip.name].speed = animation_speed;
        animation.clip = animation_clip;
  		animation.CrossFade(animation_clip.name);
    }
}
