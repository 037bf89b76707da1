/*
 * Drives a networked creature character in Unity. It reads joystick, keyboard and touch input
 * relative to the camera, moves a CharacterController with smoothed speed, gravity and buffered
 * jumps, and picks legacy Animation clips from a CharacterState value. SetStatus builds damage,
 * run speed, max HP and defence from ObscuredPrefs upgrade levels and boss clears, always starting
 * from the base values stored in Awake. The trigger callbacks track one current target, a list of
 * target roots and an edible ragdoll. Update plays random attack swings that deal damage partway
 * through each clip, and FixedUpdate fills an eat meter that heals when full. Most links to other
 * components go through SendMessage by name, and Awake returns early for copies not owned through
 * the PhotonView, which leaves their controller, camera and stats unset.
 */
using System;
using System.Collections;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class ThirdPersonController : MonoBehaviour
{
    /// <summary>
    /// Selects the growth rate and scale cap in Set_Body_Size and Set_Scale, and the base camera
    /// offset. Kinds 0 and 1 grow faster and may reach scale 2.0; all other kinds stop at 1.5.
    /// </summary>
    public int dino_kind;
    /// <summary>
    /// Rebuilt by Set_Scale as size_grade_origianl plus the scale above 1, so a base grade of 1 at
    /// scale 1.4 gives 1.4. It is sent to blood effects and compared with prey size when catching.
    /// </summary>
    public float size_grade = 1f;
    /// <summary>
    /// Captured in Awake, for the owning copy only, before any scaling, so repeated Set_Scale calls
    /// do not stack growth.
    /// </summary>
    private float size_grade_origianl;

    public Transform blood_position;
    public float damage = 3f;
    /// <summary>
    /// damage_temp, hpmax_temp and runSpeed_temp hold the inspector values. SetStatus recomputes
    /// from them, so calling it again with the same saved levels gives the same stats instead of
    /// stacking bonuses.
    /// </summary>
    private float damage_temp;
    public float hp = 100f;
    public float hpmax = 100f;
    private float hpmax_temp;

    /// <summary>
    /// Eat progress runs from 0 to eatmax at eat_spped units per second of fixed time. With the
    /// defaults of 100 and 30, a meal takes about 3.3 seconds.
    /// </summary>
    public float eat;
    public float eatmax = 100f;
    public float eat_spped = 30f;
    /// <summary>
    /// Blood instance spawned at the eaten body once per meal. It is tested for null so that no
    /// second copy appears while eating continues.
    /// </summary>
    private GameObject eat_blood;
    /// <summary>
    /// Collider of the ragdoll being eaten. The trigger callbacks set it, and it is cleared when
    /// the meal finishes or the body leaves the trigger.
    /// </summary>
    private Collider eat_animal;

    public AnimationClip idleAnimation;
    public AnimationClip walkAnimation;
    public AnimationClip runAnimation;
    public AnimationClip jumpPoseAnimation;
    public AnimationClip eatAnimation;
    public float eatAnimationSpeed = 1;
    public AnimationClip howlAnimation;

    /// <summary>
    /// _attackAnimation and _attackAnimationSpeed are indexed together by attack_animation_cur, so
    /// both arrays need the same length and at least one entry before the first attack.
    /// </summary>
    public AnimationClip[] _attackAnimation;
    public float[] _attackAnimationSpeed;

    public AnimationClip hitAnimation;

    public float walkMaxAnimationSpeed = 1;
    public float runMaxAnimationSpeed = 1.0f;
    public float howlAnimationSpeed = 1.0f;

    public Animation _animation;

    // The prefab of the ragdoll to spawn when the character is killed.
    public GameObject ragdoll;

    // The prefab of the attackEffect
    public GameObject attackEffect;
    public GameObject attackEffect2;

    // The speed of the attackEffect 큰값일수록 어택이팩트 빠르게 보임
    public float attack_time = 2.0f;

    public Transform attack_position;
    private bool attackEffect_flag;

    /// <summary>
    /// attackAnimal is the single target that the swing turns toward and damages. attackAnimal_flag
    /// marks the slot as taken, and it also blocks eating while a target is near.
    /// </summary>
    public Collider attackAnimal;
    private bool attackAnimal_flag;
    /// <summary>
    /// Roots of every target seen in OnTriggerStay, without duplicates, used for area damage by
    /// Send_Attack_AttackAnimals.
    /// </summary>
    private ArrayList attackAnimals = new ArrayList();

    //컨트롤러를 누르고 있는지 안누르고 있는지 구분하기위한 플레그
    private bool attack_flag;

    public GameObject BloodEffect;
    public GameObject BloodEffect2;
    public GameObject HealEffect;
    
    /// <summary>
    /// UpdateSmoothedMovementDirection picks Idle, Walking, Running or Attack from input on each
    /// grounded frame. Update adds Eating and howl, and its animation block reads this value to
    /// choose clips.
    /// </summary>
    public CharacterState _characterState;

    // The speed when walking
    public float walkSpeed = 2.0f;
    public float runSpeed = 6.0f;
    private float runSpeed_temp = 6.0f;

    public float jumpHeight = 1.0f;
    /// <summary>
    /// Also acts as the trampoline switch: Jump_Weightless lowers gravity to 1 and later restores
    /// it to 20.
    /// </summary>
    private float gravity = 20.0f;
    private float speedSmoothing = 10.0f;
    private float rotateSpeed = 500.0f;
    private float trotAfterSeconds = 3.0f;
    public bool canJump = true;
    /// <summary>
    /// jumpRepeatTime blocks a new jump for 0.05 seconds after the last one. jumpTimeout keeps a
    /// press buffered for 1 second, so a press made just before landing still jumps.
    /// </summary>
    private float jumpRepeatTime = 0.05f;
    private int jumpTimeout = 1;

    // The current move direction in x-z
    private Vector3 moveDirection = Vector3.zero;

    // The current vertical speed
    private float verticalSpeed = 0.0f;
    // The current x-z move speed
    private float moveSpeed = 0.0f;

    // The last collision flags returned from controller.Move
    private CollisionFlags collisionFlags;

    // Are we jumping? (Initiated with jump button and not grounded yet)
    private bool jumping = false;
    private bool jumpingReachedApex = false;

    private float walkTimeStart = 0.0f;

    /// <summary>
    /// Starting at -10 puts the last press far in the past, so no jump is buffered at start.
    /// </summary>
    private float lastJumpButtonTime = -10.0f;
    private float lastJumpTime = -1.0f;
    private float lastJumpStartHeight = 0.0f;

    /// <summary>
    /// Added to every move and zeroed on each grounded frame.
    /// </summary>
    private Vector3 inAirVelocity = Vector3.zero;

    private float lastGroundedTime = 0.0f;

    public bool isControllable = true;

    /// <summary>
    /// Found by tag in Set_NGUI_Joystic. While it is null, UpdateSmoothedMovementDirection searches
    /// again each frame and uses the keyboard axes.
    /// </summary>
    public UIJoystick NGUI_Joystic;

    private bool eat_enable;

    /// <summary>
    /// v and h keep the last input between frames; the eat check in Update reads them after
    /// movement has used them.
    /// </summary>
    private float v;
    private float h;

    /// <summary>
    /// Upgrade levels for the selected character, loaded in SetStatus. Attack scales damage,
    /// defence is subtracted from incoming hits, move adds run speed and strength scales max HP.
    /// </summary>
    private int level_attack;
    private int level_defence;
    private int level_move;
    private int level_strength;

    /// <summary>
    /// Widens the prey size limit in Check_Catch_Animal by 0.028 per level.
    /// </summary>
    private int level_mouse;

    private Transform cameraTransform;	// The current transform of the camera

    private bool run_walk_flag;

    private PlayerSound sound;

    public int attack_animation_cur;

    /// <summary>
    /// True while a body hangs on the HingeJoint. It blocks eating and any second catch until
    /// Release_Animal runs.
    /// </summary>
    private bool catch_animal_flag;
    public GameObject catch_animal;

    /// <summary>
    /// On water maps this follows the current input strength while the character is at or below y
    /// 0.8. Everywhere else it is 0.
    /// </summary>
    public float water_splash_speed;
    private bool water_splash_flag;

    private int mission;
    private float autoHP_deltaTime;
    /// <summary>
    /// Passive regeneration adds autoHP points once per autoHp_Time seconds spent below max. With 3
    /// and 10, that is 0.3 HP per second.
    /// </summary>
    private float autoHp_Time = 10;
    private float autoHP = 3;
    private int game_type;
    /// <summary>
    /// Sent to the eaten body and passed to Set_HP, where any positive value restores full HP.
    /// </summary>
    private int eat_value = 30;

    public float body_size = 1;
    /// <summary>
    /// Inspector x scale recorded in Awake; Set_Body_Size adds grade growth on top of it.
    /// </summary>
    private float body_size_temp;

    private CharacterController controller;
    /// <summary>
    /// Counts controllable time since Awake. Damage ignores hits until this passes 3 seconds.
    /// </summary>
    private float respawn_time;
    public int _EFFECT_WOLF_FIRE_EX;

    public Transform camera_target;

    private bool hit_flag;
    private bool trampoline_flag;
    /// <summary>
    /// Multiplies the height of the next jump started while trampoline_flag is set.
    /// </summary>
    private int trampoline_force;

    /// <summary>
    /// Set when a heavy hit wrote DAMAGE_FORCE, so that Damage can clear the value again if the
    /// character survives.
    /// </summary>
    private bool damage_AddForce_flag;

    /// <summary>
    /// When set, SetStatus stops after damage and leaves speed, HP and size alone, and Damage skips
    /// the heavy-hit force.
    /// </summary>
    public bool change_mode_flag;

    /// <summary>
    /// Respawn point used when the character falls below y -1000. It sits one unit above the start
    /// so the controller does not begin inside the floor.
    /// </summary>
    private Vector3 init_position;

    /// <summary>
    /// The order matters. The temp values are copied before SetStatus runs, hpmax_temp is copied
    /// before hpmax is overwritten, and hp is set to the new maximum only after SetStatus.
    /// </summary>
    public virtual void Awake()
    {
        init_position = transform.position + Vector3.up;

        body_size_temp = gameObject.transform.localScale.x;

        PhotonView photonView = (PhotonView) GetComponent(typeof(PhotonView));


        // Layer collision rules apply to the whole physics scene, so they run for every copy,
        // owned or not, before the early return.
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Animal"),
            LayerMask.NameToLayer("Ragdoll"), true);
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Animal"),
            LayerMask.NameToLayer("Ragdoll_No_Eat"), true);

        Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Ragdoll_No_Eat"));

        // The hit clip holds its last frame, so Update can see its time reach its length and clear
        // hit_flag. The looping clips repeat until another clip replaces them.
        if(hitAnimation)
			_animation [hitAnimation.name].wrapMode = WrapMode.ClampForever;
		if(eatAnimation)
			_animation [eatAnimation.name].wrapMode = WrapMode.Loop;
		if(idleAnimation)
			_animation [idleAnimation.name].wrapMode = WrapMode.Loop;
		if(walkAnimation)
			_animation [walkAnimation.name].wrapMode = WrapMode.Loop;
        if(runAnimation)
            _animation [runAnimation.name].wrapMode = WrapMode.Loop;
        if(howlAnimation)
            _animation [howlAnimation.name].wrapMode = WrapMode.Loop;

        if (BloodEffect2) BloodEffect2.SetActive(false);

        // Copies owned by another client stop here, so their controller, sound, camera and stats
        // remain unset.
        if (!photonView.isMine) return;

        size_grade_origianl = size_grade;

        controller = (CharacterController) (GetComponent(typeof (CharacterController)));
        // Splash speed is tracked only in the scene with this exact name.
        if (Application.loadedLevelName == "4Force Online Map Water") water_splash_flag = true;

        damage_temp = damage;
        runSpeed_temp = runSpeed;

        Physics.IgnoreLayerCollision(gameObject.layer,
            LayerMask.NameToLayer("Ragdoll_No_Eat"));
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Player"),
            LayerMask.NameToLayer("Fish"));

        sound = (PlayerSound) GetComponent(typeof (PlayerSound));

        // The character starts facing its current forward, so the first rotation does not snap.
        moveDirection = transform.TransformDirection(Vector3.forward);

        Debug.Log("ThirdPersonController ==============");
        Set_NGUI_Joystic();
        hpmax_temp = hpmax;
        SetStatus();
        hp = hpmax;

        cameraTransform =
            (Transform) GameObject.Find("Camera").GetComponent(typeof (Transform));

        // Movement is measured against the main camera's transform.
        cameraTransform = Camera.main.transform;
        // Enables the howl button through the camera; a message with no receiver is ignored.
        Camera.mainCamera.SendMessage("Set_Button_Howl", true, SendMessageOptions.DontRequireReceiver);

        respawn_time = 0;

        if(camera_target!=null) 
            Camera.mainCamera.SendMessage("Set_Camera_Target", camera_target, SendMessageOptions.DontRequireReceiver);



    }

    public virtual void Set_NGUI_Joystic()
    {
        GameObject joysitc = GameObject.FindWithTag("NGUI_JOYSTICK");
        if (joysitc) NGUI_Joystic = (UIJoystick) joysitc.GetComponent("UIJoystick");
    }

    public virtual void SetStatus()
    {
        // Instances that are not controllable keep their inspector stats.
        if (!isControllable) return;

        // START_CHARACTER is stored 1-based and the keys below use the 0-based index; a stored 3
        // reads STATUS_LEVEL_0_2.
        int start_character = ObscuredPrefs.GetInt("START_CHARACTER") - 1;
        level_attack = ObscuredPrefs.GetInt("STATUS_LEVEL_0_" + start_character);
        level_defence = ObscuredPrefs.GetInt("STATUS_LEVEL_1_" + start_character);
        level_move = ObscuredPrefs.GetInt("STATUS_LEVEL_2_" + start_character);
        level_strength = ObscuredPrefs.GetInt("STATUS_LEVEL_3_" + start_character);

        level_mouse = ObscuredPrefs.GetInt("STATUS_LEVEL_5_" + start_character);

        int player_assist = ObscuredPrefs.GetInt("PLAYER_ASSIST_" + start_character);

        // Example: base 3, attack level 5 and assist 10 give 3 + (3 × 0.5 + 0.03) = 4.53. The
        // assist term is added flat and is not scaled by the base.
        damage = damage_temp +
                 (damage_temp * (level_attack * 0.1f) + (player_assist * 0.003f));
        // Other components on this object receive the new damage before any early return.
        gameObject.SendMessage("Set_Damage", damage, SendMessageOptions.DontRequireReceiver);

        if (change_mode_flag) return;

        // Example: a base of 6 with move level 20 gives 6.2.
        runSpeed = runSpeed_temp + level_move * 0.01f;

        // Example: a base of 100 with strength level 4 gives 100 + 100 × 4 × 0.25 = 200.
        hpmax = hpmax_temp + hpmax_temp * level_strength * 0.25f;

        // Only body_size changes here; Update applies it through Set_Scale on its next frame.
        Set_Body_Size();

        float health_bonus_count = 0;
        float defence_bonus_count = 0;
        float strength_bonus_count = 0;
        int i = 0;

        // Each cleared boss adds one percent. Group 0 (12 bosses) adds health, group 1 (7) adds
        // defence, group 2 (3) adds both, and group 3 (1) adds strength and defence. The totals
        // are at most 15 percent health, 11 percent defence and 1 percent damage.
        for (i = 0; i < 12; i++)
        {
            int boss_clear = ObscuredPrefs.GetInt("BOSS_CLEAR_HELLGATE_0_" + i);
            if (boss_clear > 0)
            {
                health_bonus_count += 1;
            }
        }

        for (i = 0; i < 7; i++)
        {
            int boss_clear = ObscuredPrefs.GetInt("BOSS_CLEAR_HELLGATE_1_" + i);
            if (boss_clear > 0)
            {
                defence_bonus_count += 1;
            }
        }

        for (i = 0; i < 3; i++)
        {
            int boss_clear = ObscuredPrefs.GetInt("BOSS_CLEAR_HELLGATE_2_" + i);
            if (boss_clear > 0)
            {
                defence_bonus_count += 1;
                health_bonus_count += 1;
            }
        }

        for (i = 0; i < 1; i++)
        {
            int boss_clear = ObscuredPrefs.GetInt("BOSS_CLEAR_HELLGATE_3_" + i);
            if (boss_clear > 0)
            {
                strength_bonus_count += 1;
                defence_bonus_count += 1;
            }
        }

        Debug.Log("health_bonus_count: " + health_bonus_count);
        Debug.Log("defence_bonus_count: " + defence_bonus_count);
        Debug.Log("strength_bonus_count: " + strength_bonus_count);

        // Example: hpmax 200 with all 15 health clears becomes 230. Defence 10 with 11 clears
        // becomes 11.1, which the int cast truncates to 11.
        hpmax += hpmax * ((health_bonus_count / 100));
        level_defence = (int) (level_defence + level_defence * ((defence_bonus_count / 100)));
        damage += damage * ((strength_bonus_count / 100));
    }


    /// <summary>
    /// Returns false on every path; the real results are in moveDirection, moveSpeed,
    /// _characterState and water_splash_speed. Speed changes only on grounded or trampoline frames,
    /// so in the air moveSpeed keeps its last value and momentum carries through a jump.
    /// </summary>
    public virtual bool UpdateSmoothedMovementDirection()
    {
        var grounded = IsGrounded();

        var cameraForward = cameraTransform.TransformDirection(Vector3.forward);
        cameraForward.y = 0;
        cameraForward = cameraForward.normalized;
        // Rotates the flattened camera forward 90 degrees clockwise around Y to get camera right;
        // forward (0,0,1) becomes (1,0,0).
        var cameraRight = new Vector3(cameraForward.z, 0, -cameraForward.x);

        // In the Mac editor the keyboard axes are read first, and a connected joystick then
        // overrides them.
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            v = Input.GetAxisRaw("Vertical");
            h = Input.GetAxisRaw("Horizontal");
        }

        if (NGUI_Joystic != null)
        {
            v = NGUI_Joystic.position.y;
            h = NGUI_Joystic.position.x;
        }
        else
        {
            Set_NGUI_Joystic();
        }

        // Each axis falls back to the keyboard on its own when the joystick leaves it at zero.
        if (v == 0) v = Input.GetAxisRaw("Vertical");
        if (h == 0) h = Input.GetAxisRaw("Horizontal");

        // Example: h 1 and v 0 move along camera right; h 0.6 and v 0.8 give a unit vector between
        // right and forward.
        var targetDirection = h*cameraRight + v*cameraForward;

        if (grounded || trampoline_flag)
        {
            if (targetDirection != Vector3.zero)
            {
                // The turn step is rotateSpeed × deltaTime radians, about 8 radians at 60 fps, so
                // the turn is effectively immediate.
                moveDirection = Vector3.RotateTowards(moveDirection, targetDirection,
                    rotateSpeed*Time.deltaTime, 0);
                moveDirection = moveDirection.normalized;
                // Any directional input resets the state to Idle here, so Eating survives the
                // check below only while the stick and keys are released.
                _characterState = CharacterState.Idle;
            }

            var currentSmooth = speedSmoothing*Time.deltaTime;
            // Input length is capped at 1, so a diagonal key press (length about 1.41) moves no
            // faster than a straight one.
            var targetSpeed = Mathf.Min(targetDirection.magnitude, 1.0f);


            if (water_splash_flag)
            {
                water_splash_speed = targetSpeed;
                // Above y 0.8 the character counts as out of the water.
                if (transform.position.y > 0.8f) water_splash_speed = 0;
            }
            else
            {
                water_splash_speed = 0;
            }

            if (_characterState != CharacterState.Eating) _characterState = CharacterState.Idle;

            //====================Test
            if (Application.platform == RuntimePlatform.OSXEditor && Input.GetButtonDown("Fire3") &&
                catch_animal_flag)
            {
                // In the Mac editor, pressing Fire3 while holding prey drops it and skips this
                // frame's speed update.
                Release_Animal();
                return false;
            }

            // Holding attack stops movement; the smoothing below still eases moveSpeed toward
            // zero.
            if (attack_flag)
            {
                targetSpeed = 0;
                _characterState = CharacterState.Attack;
            }
            else if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift) || (Input.touchCount > 1) ||  (Mathf.Abs(v) + Mathf.Abs(h) > 1))
            {
                // Running is chosen by shift, a second touch, or joystick input whose |v| + |h|
                // exceeds 1. A stick at (0.8, 0.6) sums to 1.4 and runs; one at (0.5, 0.3) walks.
                targetSpeed *= runSpeed;
                _characterState = CharacterState.Running;
            }
            else if (_characterState != CharacterState.Eating)
            {
                targetSpeed *= walkSpeed;
                _characterState = CharacterState.Walking;
            }


            // Eating pins the target speed at zero so the character stays on the body.
            if (_characterState == CharacterState.Eating) targetSpeed = 0;

            // Each frame closes speedSmoothing × deltaTime of the gap. At 60 fps that is about
            // 0.17, so going from 0 toward 6 reaches about 1 on the first frame.
            moveSpeed = Mathf.Lerp(moveSpeed, targetSpeed, currentSmooth);
        }

        return false;
    }

    public virtual void ApplyJumping()
    {
        // A short lockout after each jump keeps one press from firing twice.
        if (lastJumpTime + jumpRepeatTime > Time.time) return;


        if (IsGrounded())
        {
            // Jumps if a press from Update, JumpOn or Jump_Weightless happened within jumpTimeout
            // seconds.
            if (Time.time < lastJumpButtonTime + jumpTimeout)
            {
                // Bigger bodies jump higher; at scale 1.5 the target height gains 0.5.
                verticalSpeed = CalculateJumpVerticalSpeed(jumpHeight + (transform.localScale.x - 1));
                DidJump();
            }
        }
    }

    /// <summary>
    /// Grounded frames zero the vertical speed so it cannot build up while standing; in the air it
    /// drops by gravity per second. Nothing changes while not controllable.
    /// </summary>
    public virtual void ApplyGravity()
    {
        if (isControllable) //don't move player at all if not controllable.
            if (IsGrounded())
                verticalSpeed = 0;
            else
                verticalSpeed -= gravity*Time.deltaTime;
    }

    /// <summary>
    /// Solves v = √(2 × h × g) with gravity scaled by body size; height 1, gravity 20 and scale 1
    /// give √40 ≈ 6.3. A pending trampoline multiplies the height once and is then consumed.
    /// </summary>
    public virtual float CalculateJumpVerticalSpeed(float targetJumpHeight)
    {
        if (trampoline_flag)
        {
            targetJumpHeight *= trampoline_force;
            trampoline_flag = false;
        }
        // Trampoline example: gravity 1 and force 100 turn height 1 into 100, giving √200 ≈ 14.1.
        return Mathf.Sqrt(2*targetJumpHeight*(gravity*transform.localScale.x));
    }

    public virtual void DidJump()
    {
        jumping = true;
        jumpingReachedApex = false;
        lastJumpTime = Time.time;
        lastJumpStartHeight = transform.position.y;
        // Setting the press time to -10 consumes the buffered press, so landing does not trigger
        // another jump.
        lastJumpButtonTime = -10;
    }

    /// <summary>
    /// Turning low gravity on also queues a jump now, so the next grounded frame launches with the
    /// trampoline multiplier. Turning it off restores gravity 20 and clears any queued press.
    /// </summary>
    public virtual void Jump_Weightless(bool flag)
    {
        if (flag)
        {
            lastJumpButtonTime = Time.time;
            trampoline_flag = true;
            gravity = 1;
            trampoline_force = 5;
            trampoline_force = 100;
        }
        else
        {
            lastJumpButtonTime = -10;
            trampoline_flag = false;
            gravity = 20;
            trampoline_force = 0;
        }
    }

    /// <summary>
    /// Runs only while controllable, in this order: scale, input, direction, gravity, jump, Move.
    /// The collision flags returned by Move decide IsGrounded for the rest of this frame and the
    /// next.
    /// </summary>
    public virtual void Update()
    {
        if (!isControllable) return;

        respawn_time += Time.deltaTime;

        // Called every frame; Set_Scale returns at once when the scale already equals the size.
        Set_Scale(body_size);

        if (Input.GetButtonDown("Jump")) lastJumpButtonTime = Time.time;
        if (Input.GetButtonDown("Fire3")) AttackON();
        if (Input.GetButtonUp("Fire3")) AttackOFF();

        UpdateSmoothedMovementDirection();

        ApplyGravity();
        ApplyJumping();

        // Example: direction (0,0,1), speed 6, vertical -2 and no air velocity give (0,-2,6) units
        // per second before the deltaTime scaling.
        var movement = moveDirection*moveSpeed + new Vector3(0, verticalSpeed, 0) + inAirVelocity;

        movement *= Time.deltaTime;

        collisionFlags = controller.Move(movement);

        //================================ANIMATION

        Vector3 obj_pos;
        if (_animation)
        {
            if (_characterState == CharacterState.Jumping)
                Set_Animation(runAnimation, runMaxAnimationSpeed);
            else if (_characterState == CharacterState.Attack)
            {
                // The current clip's speed and Once wrap mode are set again on every frame of the
                // attack state.
                _animation[_attackAnimation[attack_animation_cur].name].speed = _attackAnimationSpeed[attack_animation_cur];
                _animation[_attackAnimation[attack_animation_cur].name].wrapMode = WrapMode.Once;

                // A Once clip sits at time 0 before it plays and after it ends, so a new swing
                // starts each time the previous one finishes while attack is held.
                if (_animation[_attackAnimation[attack_animation_cur].name].time == 0f)
                {
                    // A successful catch ends the attack and skips the rest of this frame.
                    if (Check_Catch_Animal())
                    {
                        _characterState = CharacterState.Idle;
                        attack_flag = false;
                        return;
                    }

                    if (sound) sound.SetAudioPlay(0, false);
                    attackEffect_flag = true;

                    // With int arguments the upper bound is excluded, so every index from 0 to
                    // Length - 1 can be picked.
                    attack_animation_cur = UnityEngine.Random.RandomRange(0, _attackAnimation.Length);
                    Set_Animation(_attackAnimation[attack_animation_cur],
                        _attackAnimationSpeed[attack_animation_cur]);

                    // Starting a swing cancels any meal.
                    TriggerExit();
                }
                // The hit lands at length / attack_time into the clip; with 2.0 and a 1.2-second
                // clip, that is 0.6 seconds. attackEffect_flag limits it to one hit per swing.
                if (attackEffect_flag &&
                    (_animation[_attackAnimation[attack_animation_cur].name].time >=
                     _animation[_attackAnimation[attack_animation_cur].name].length / attack_time))
                {
                    if (attackAnimal)
                    {

                        // Faces the target at impact; the rotation block below applies this on
                        // grounded frames.
                        moveDirection = attackAnimal.transform.position - transform.position;
                        moveDirection.y = 0;

                    }
                    if (attack_position)
                    {
                        obj_pos = attack_position.position;
                        if (attackEffect)
                            Instantiate(attackEffect, obj_pos, transform.rotation);
                    }

                    attackEffect_flag = false;
                    // Damage reaches the target through a Send_Damage receiver on this object.
                    // Nothing is sent while the target slot is empty.
                    if (attackAnimal_flag && attackAnimal) gameObject.SendMessage("Send_Damage",attackAnimal.gameObject);
                }
            }
            else if (controller.velocity.sqrMagnitude < 0.01f)
            {
                //=============howl
                if (_characterState == CharacterState.howl)
                {
                    // The howl state returns to Idle once the howl clip stops playing.
                    if (!_animation.IsPlaying(howlAnimation.name)) _characterState = CharacterState.Idle;
                }
                else
                {
                    // Standing still after a hit plays the hit clip until it reaches its end. With
                    // no hit clip, the flag is dropped at once.
                    if (hit_flag == true)
                    {

                        if (hitAnimation != null)
                        {
                            Set_Animation(hitAnimation, 1);
                            if (
                                _animation[hitAnimation.name].time >=
                                _animation[hitAnimation.name].length) hit_flag = false;
                        }
                        else
                        {
                            hit_flag = false;
                        }
                    }
                    if (!hit_flag) Set_Animation(idleAnimation, 1);

                    _characterState = CharacterState.Idle;

                    // With no meal, the idle clip crossfades in. With a meal, eating starts only
                    // when input is nearly zero (|v| + |h| ≤ 0.1).
                    if (!eat_enable) _animation.CrossFade(idleAnimation.name);
                    else if (Mathf.Abs(v) + Mathf.Abs(h) <= 0.1f)
                    {
                        Set_Animation(eatAnimation, eatAnimationSpeed);
                        _characterState = CharacterState.Eating;

                        if (sound) sound.Check_AudioPlay(1, true, true);
                    }
                }
            }
            else
            {
                if (_characterState == CharacterState.Running)
                {
                    // Clip speed follows the actual controller speed up to the cap. Moving at 0.5
                    // units per second plays the run clip at 0.5, and any faster speed plays at
                    // the cap.
                    _animation[runAnimation.name].speed = Mathf.Clamp(controller.velocity.magnitude, 0, runMaxAnimationSpeed);
                    Set_Animation(runAnimation, _animation[runAnimation.name].speed);
                }
                else if (_characterState == CharacterState.Walking)
                {
                    _animation[walkAnimation.name].speed = Mathf.Clamp(controller.velocity.magnitude, 0, walkMaxAnimationSpeed);
                    Set_Animation(walkAnimation, _animation[walkAnimation.name].speed);
                }

                // Moving cancels a pending hit reaction.
                hit_flag = false;
            }
        }


        // ANIMATION sector

        // ROTATION
        if (IsGrounded())
        {
            // LookRotation needs a non-zero vector, so an empty direction is replaced with +x.
            if(moveDirection==Vector3.zero)
            {
                Debug.Log("+++++++++++++++++++++++++===============moveDirection " + moveDirection);
                moveDirection = new Vector3(1, 0, 0);
            }
            transform.rotation = Quaternion.LookRotation(moveDirection);
        }
        else
        {
            var xzMove = movement;
            xzMove.y = 0;

            // In the air the body turns toward horizontal movement only when this frame's step
            // exceeds about 0.03 units, which avoids jitter on tiny steps.
            if (xzMove.sqrMagnitude > 0.001f)
            {
                transform.rotation = Quaternion.LookRotation(xzMove);
            }
        }

        // We are in jump mode but just became grounded
        if (IsGrounded())
        {
            // DidLand is sent once per jump, on the first grounded frame after it.
            lastGroundedTime = Time.time;
            inAirVelocity = Vector3.zero;
            if (jumping)
            {
                jumping = false;
                SendMessage("DidLand", SendMessageOptions.DontRequireReceiver);
            }
        }

        //============Auto_HP
        Set_AutoHP();


        // Falling out of the world puts the character back at its start.
        if(transform.position.y <= -1000) transform.position = init_position;
    }

    /// <summary>
    /// Unity calls this for each collider the CharacterController touches during Move.
    /// </summary>
    public virtual void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (hit.moveDirection.y > 0.01f)
        {
        }
    }


    public virtual float GetSpeed()
    {
        return moveSpeed;
    }

    /// <summary>
    /// Reads the flags from the most recent controller.Move, so it is false before the first Move.
    /// </summary>
    public virtual bool IsGrounded()
    {
        return (collisionFlags & CollisionFlags.CollidedBelow) != 0;
    }

    public virtual Vector3 GetDirection()
    {
        return moveDirection;
    }

    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset, so new instances get
    /// the Player tag.
    /// </summary>
    public virtual void Reset()
    {
        gameObject.tag = "Player";
    }

    /// <summary>
    /// The blood effect spawns at blood_position, so that transform must be set whenever
    /// BloodEffect is. The effect is scaled through Set_Blood with size_grade.
    /// </summary>
    public virtual void Blood()
    {

        if (BloodEffect)
        {
            Debug.Log("Blood===============");
            GameObject prefab =
                Instantiate(BloodEffect, blood_position.position, Quaternion.identity) as GameObject;
            prefab.SendMessage("Set_Blood", size_grade, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Stores the force under DAMAGE_FORCE and sets the flag that lets Damage clear the value again
    /// after a survived hit.
    /// </summary>
    public virtual void Damage_AddForce(int _force)
    {
        damage_AddForce_flag = true;
        ObscuredPrefs.SetInt("DAMAGE_FORCE", _force);
    }

    public virtual void Set_AddForce(int _direction, int _force)
    {
        Damage_AddForce(_force);
    }

    /// <summary>
    /// Hits are ignored during the first 3 controllable seconds and after death. The steps run in
    /// order: blood, heavy-hit force, defence, clamping, subtraction.
    /// </summary>
    public virtual void Damage(float damage)
    {
        if (respawn_time <= 3) return;
        if (hp <= 0) return;

        Debug.Log("Damage: " + damage);

        Blood();

        if(!change_mode_flag)
        {
            // A hit of 1000 or more stores its amount as DAMAGE_FORCE.
            if (damage >= 1000) Set_AddForce(1, (int)damage);
        }



        // Example: a 20-point hit against defence 10 becomes 17. Defence above the hit leaves 1.
        damage -= this.level_defence * 0.3f;
        if (damage <= 0) damage = 1;
        // One hit takes at most hpmax - 1; with hpmax 200, a 5000-point hit deals 199, so a
        // full-health character survives any single hit.
        if (damage >= hpmax) damage = hpmax - 1;

        hp -= damage;
        if (hp <= 0) hp = 0;

        if (hp <= 0)
        {
            // On death the HUD is hidden, Last_Damage is sent, the death count rises and the
            // ragdoll prefab path is stored under RAGDOLL_NAME just before Master_Join is
            // messaged. The ragdoll field must therefore be set.
            Camera.main.SendMessage("CharacterHUD_SetOnOff", false, SendMessageOptions.DontRequireReceiver);

            gameObject.SendMessage("Last_Damage", SendMessageOptions.DontRequireReceiver);

            int PLAYER_DEATH = ObscuredPrefs.GetInt("PLAYER_DEATH") + 1;
            ObscuredPrefs.SetInt("PLAYER_DEATH", PLAYER_DEATH);

            GameObject master_join = GameObject.Find("Master_Join");

            ObscuredPrefs.SetString("RAGDOLL_NAME", "Players/" + ragdoll.gameObject.name);

            if (master_join) master_join.SendMessage("Network_Create_Ragdoll", gameObject, SendMessageOptions.DontRequireReceiver);

            ObscuredPrefs.SetInt("GORILLA_FLAG", 0);


            Debug.Log("TRICERATOPS_FLAG: " + ObscuredPrefs.GetInt("TRICERATOPS_FLAG"));
            if (ObscuredPrefs.GetInt("TRICERATOPS_FLAG") > 0)
            {
                ObscuredPrefs.SetInt("TRICERATOPS_FLAG", 0);
                Create_Popup_Ex("Popup_Point_New");
            }

            //=====================포인트상자 돌이 터지기위한 조건
            int start_character =
                ObscuredPrefs.GetInt("START_CHARACTER") - 1;

            int grade = ObscuredPrefs.GetInt("PLAYER_GRADE_" + start_character);

            Debug.Log("PLAYER_GRADE: " + grade);

            // Characters at grade 20 or below also add a death point.
            if (grade <= 20)
            {
                int PLAYER_DEATH_POINT_COUNT = ObscuredPrefs.GetInt("PLAYER_DEATH_POINT_COUNT") + 1;
                ObscuredPrefs.SetInt("PLAYER_DEATH_POINT_COUNT", PLAYER_DEATH_POINT_COUNT);
            }
        }

        else if (damage_AddForce_flag) ObscuredPrefs.SetInt("DAMAGE_FORCE", 0);

        // Every accepted hit, fatal or not, arms the hit animation, and the force flag is dropped
        // either way.
        hit_flag = true;
        damage_AddForce_flag = false;


    }


    /// <summary>
    /// The popup tag doubles as the resource name. An existing object with that tag prevents a
    /// second copy; otherwise the loaded prefab is placed under HUDRoot_Popup.go.
    /// </summary>
    public virtual void Create_Popup_Ex(string popup)
    {
        Debug.Log("Create_Popup_Ex===================");


        GameObject prefab;
        GameObject obj = GameObject.FindWithTag(popup);

        if (obj) return;

        prefab = Instantiate(Resources.Load(popup), Vector3.zero, Quaternion.identity) as GameObject;
        NGUITools.AddChild_NoCreateObject(HUDRoot_Popup.go, prefab);
    }


    /// <summary>
    /// Advances a meal only while the state is Eating, eating is enabled and the body collider
    /// exists. Otherwise it hides the blood and ends a meal whose body has gone.
    /// </summary>
    public virtual void FixedUpdate()
    {
        if (_characterState == CharacterState.Eating && eat_enable && eat_animal)
        {
            // The first tick of a meal turns toward the body and shows the attached blood effect.
            if (eat == 0)
            {
                moveDirection = eat_animal.transform.position - transform.position;
                moveDirection.y = 0;

                if (BloodEffect2) BloodEffect2.SetActive(true);
            }

            // The ground blood spawns once, from the second tick on.
            if ((eat_blood == null) && eat > 0)
            {
                eat_blood = (GameObject) Instantiate(BloodEffect, eat_animal.transform.position, eat_animal.transform.rotation);
            }

            eat += Time.fixedDeltaTime*eat_spped;

            if (eat >= eatmax)
            {
                _characterState = CharacterState.Idle;

                Debug.Log("=============eat_animal: " + eat_animal.gameObject.transform.root);
                Debug.Log("=============eat_animal.name.CompareTo: " +
                          (eat_animal.gameObject.transform.root.name.CompareTo("CONGRESSMAN")));

                bool flag_gorilla = true;

                // A body whose root is named CONGRESSMAN gives no Send_Eat, heal or experience.
                // Instead Master_Join receives Create_Gorilla with this transform, and this
                // networked object is destroyed.
                if ((eat_animal.gameObject.transform.root.name.CompareTo("CONGRESSMAN") == 0))
                    flag_gorilla = false;

                if (flag_gorilla)
                    eat_animal.transform.root.SendMessage("Send_Eat", (float)eat_value, SendMessageOptions.DontRequireReceiver);

                // Meal state is cleared before healing, so the next tick cannot finish the same
                // meal twice.
                eat_animal = null;
                eat = 0;
                eat_enable = false;
                if (BloodEffect2) BloodEffect2.SetActive(false);

                if (HealEffect)
                    Instantiate(HealEffect, transform.position + Vector3.up, transform.rotation);

                // A positive value passed to Set_HP restores full HP.
                if (flag_gorilla)
                    Set_HP(eat_value);

                if (flag_gorilla)
                    gameObject.SendMessage("Eat_Exp_Point", SendMessageOptions.DontRequireReceiver);

                //============NetWork
                if (!flag_gorilla)
                {
                    GameObject master_join = GameObject.Find("Master_Join");
                    if (master_join) master_join.SendMessage("Create_Gorilla", gameObject.transform, SendMessageOptions.DontRequireReceiver);
                    PhotonNetwork.Destroy(gameObject);
                }
            }
        }
        else
        {
            if (BloodEffect2) BloodEffect2.SetActive(false);
            if (_characterState == CharacterState.Eating && !eat_animal) TriggerExit();
        }
    }

    /// <summary>
    /// Runs as a coroutine so it can wait before starting the eating sound. Roots tagged OurWolf
    /// and this body's own colliders are skipped.
    /// </summary>
    public virtual IEnumerator OnTriggerEnter(Collider other)
    {
        if (other.gameObject.transform.root.tag == "OurWolf") yield break;
        if ((other.gameObject.transform.root.gameObject == gameObject)) yield break;

        if ((LayerMask.LayerToName(other.gameObject.layer) == "Animal") || (other.tag == "Target") ||
            (other.tag == "EnemyWolf") ||  (other.tag == "Fantasy_AttackAnimal")
            )
        {
            // Only the first target is kept; later ones wait until the slot is cleared.
            if (!attackAnimal_flag && attackAnimal==null)
            {
                attackAnimal_flag = true;

                attackAnimal = other;
            }
        }
        else
        {
            // A collider on a ragdoll layer was a live target that has died; clearing it stops
            // swings from aiming at the body.
            if ((LayerMask.LayerToName(other.gameObject.layer) == "Ragdoll") ||
                (LayerMask.LayerToName(other.gameObject.layer) == "Ragdoll_No_Eat"))
                if (attackAnimal ==other) attackAnimal = null;

            // A meal starts only when the root is on the Ragdoll layer, no meal is active, no
            // target is held, attack is not pressed, no prey is held and an eat clip exists.
            if ((LayerMask.LayerToName(other.transform.root.gameObject.layer) == "Ragdoll") && eat_enable==false)
            {
                Debug.Log("attackAnimal_flag: " + attackAnimal_flag);
                Debug.Log("attack_flag: " + attack_flag);
                Debug.Log("catch_animal_flag: " + catch_animal_flag);

                if (attackAnimal_flag || attack_flag || catch_animal_flag) yield break;

                Debug.Log("eatAnimation: " + eatAnimation);
                if (eatAnimation == null) yield break;

                eat_enable = true;
                eat_animal = other;
                eat = 0;

                if (sound)
                {
                    // After 0.5 seconds the eating sound starts, but only if Update has entered
                    // Eating by then.
                    yield return new WaitForSeconds(0.5f);
                    if (_characterState == CharacterState.Eating) sound.SetAudioPlay(1,true);
                }
            }
        }
    }
    /// <summary>
    /// Runs each physics step while overlapping. It mirrors OnTriggerEnter, but also fills
    /// attackAnimals, ends a meal once a target is held, and requires the body to be within 5 units
    /// before eating.
    /// </summary>
    public virtual IEnumerator OnTriggerStay(Collider other)
    {
        if (other.gameObject.transform.root.tag == "OurWolf") yield break;
        if ((other.gameObject.transform.root.gameObject == gameObject)) yield break;

        if ((LayerMask.LayerToName(other.gameObject.layer) == "Animal") || (other.tag == "Target") ||
            (other.tag == "EnemyWolf") ||  (other.tag == "Fantasy_AttackAnimal")
            )
        {
            Add_AttackAnimals(other.transform.root.gameObject);

            if (!attackAnimal_flag && attackAnimal == null)
            {
                attackAnimal_flag = true;

                attackAnimal = other;
            }
            else
            {
                // A held target interrupts any meal, and a flag left set with no target is reset
                // through _TriggerExit.
                if (attackAnimal_flag && eat_enable) TriggerExit();
                if (attackAnimal_flag && attackAnimal == null) _TriggerExit();
            }
        }
        else
        {
            if ((LayerMask.LayerToName(other.gameObject.layer) == "Ragdoll") ||
                (LayerMask.LayerToName(other.gameObject.layer) == "Ragdoll_No_Eat"))
                if (attackAnimal == other) attackAnimal = null;

            if ((LayerMask.LayerToName(other.transform.root.gameObject.layer) == "Ragdoll") && eat_enable==false)
            {
                if (attackAnimal_flag || attack_flag || catch_animal_flag) yield break;
                if (eatAnimation == null) yield break;

                Vector3 offset = transform.position - other.transform.position;
                // Distance is measured between pivots; a body 6 units away is not eaten.
                if (offset.magnitude > 5f) yield break;

                eat_enable = true;
                eat_animal = other;
                eat = 0;

                if (sound)
                {
                    yield return new WaitForSeconds(0.5f);
                    if (_characterState == CharacterState.Eating) sound.SetAudioPlay(1, true);
                }
            }
        }
    }


    public virtual void Remove_AttackAnimals(GameObject obj)
    {
        if (attackAnimals.Contains(obj))
            attackAnimals.Remove(obj);
    }

    public virtual void Add_AttackAnimals(GameObject obj)
    {
        if (attackAnimals.Contains(obj)) return;
        attackAnimals.Add(obj);
    }

    /// <summary>
    /// Sends Send_Damage for each collected root that still exists (destroyed objects test false),
    /// then empties the list so the next area hit starts fresh.
    /// </summary>
    public virtual void Send_Attack_AttackAnimals()
    {
        GameObject obj = null;
        for (int i = 0; i < attackAnimals.Count; i++)
        {
            obj = attackAnimals[i] as GameObject;
            if (obj) gameObject.SendMessage("Send_Damage", obj.gameObject);
        }
        attackAnimals.Clear();
    }

    /// <summary>
    /// Leaving any target frees the target slot, even if the slot held a different collider.
    /// Leaving a ragdoll collider cancels the meal and stops the sounds.
    /// </summary>
    public virtual void OnTriggerExit(Collider other)
    {
        if (other.gameObject.transform.root.gameObject == gameObject) return;


        if ((LayerMask.LayerToName(other.gameObject.layer) == "Animal") || (other.tag == "Target") ||
            (other.tag == "EnemyWolf") ||  (other.tag == "Fantasy_AttackAnimal")
            )
        {
            Remove_AttackAnimals(other.transform.root.gameObject);
            attackAnimal_flag = false;
            attackAnimal = null;
        }
        else
        {
            if ((LayerMask.LayerToName(other.gameObject.layer) == "Ragdoll") ||
                (LayerMask.LayerToName(other.gameObject.layer) == "Ragdoll_No_Eat"))
            {
                if (attackAnimal == other) attackAnimal = null;
                eat_enable = false;
                eat_animal = null;
                eat = 0;
                if (sound) sound.AudioStop();
                if (BloodEffect2) BloodEffect2.SetActive(false);
                if (_characterState == CharacterState.Eating) _characterState = CharacterState.Idle;
            }
            // A flag left set with an empty slot after a ragdoll leaves is cleared.
            if ((LayerMask.LayerToName(other.gameObject.layer) == "Ragdoll")
                && attackAnimal == null && attackAnimal_flag)
            {
                attackAnimal_flag = false;
            }
        }
     
    }



    /// <summary>
    /// Cancels a meal only when one is active and leaves targets untouched; _TriggerExit does the
    /// opposite and also stops sounds.
    /// </summary>
    public virtual void TriggerExit()
    {
        if (eat_enable)
        {
            eat_enable = false;
            eat_animal = null;
            eat = 0;
            if (sound) sound.AudioStop();
            if (BloodEffect2) BloodEffect2.SetActive(false);
            if (_characterState == CharacterState.Eating) _characterState = CharacterState.Idle;

        }
    }

    public virtual void _TriggerExit()
    {
        attackAnimal_flag = false;
        attackAnimal = null;
        if (sound) sound.AudioStop();
    }



    //======================================사냥감 잡을수있는 여부 체크
    public virtual bool Check_Catch_Animal()
    {
        if (catch_animal_flag) return false;

        if (eat_animal == null) eat_enable = false;
        if (attackAnimal == null && attackAnimal_flag) attackAnimal_flag = false;

        if (eat_enable)
        {
            Ragdoll_Animals ragdoll =
                (Ragdoll_Animals) eat_animal.gameObject.transform.root.gameObject.GetComponent(typeof (Ragdoll_Animals));

            if (ragdoll)
            {
                // Prey with a grade above size_grade × (2 + 0.028 × level_mouse) cannot be lifted,
                // and the meal is dropped; grade 1 with level 10 allows up to 2.28.
                if (ragdoll.size_grade > size_grade * (2 + level_mouse * 0.028f))
                {
                    eat_enable = false;
                    return false;
                }
            }

            CatchPoint catch_point =
                (CatchPoint)
                    eat_animal.transform.root.gameObject.GetComponentInChildren(typeof (CatchPoint));

            // A body without a CatchPoint stays a meal and is not lifted.
            if (!catch_point) return false;

            Component[] bodies =
                    eat_animal.transform.root.gameObject.GetComponentsInChildren(typeof (Rigidbody));
            // Moving every rigidbody to Ragdoll_No_Eat keeps the held body out of the Ragdoll eat
            // checks; Awake turned off collisions between this object's layer and that one.
            foreach (Rigidbody ragdoll_body in bodies)
                ragdoll_body.gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");

            // The first HingeJoint among this object's children is linked to the CatchPoint
            // rigidbody, so one must exist.
            HingeJoint joint = (HingeJoint)gameObject.GetComponentInChildren((typeof(HingeJoint)));

            Rigidbody connectedbody = (Rigidbody)catch_point.gameObject.GetComponent(typeof(Rigidbody));
            joint.connectedBody = connectedbody;
            catch_animal = eat_animal.transform.root.gameObject;
            catch_animal_flag = true;
            // Set_Hunter passes this object to the caught body, and TriggerExit then clears the
            // meal state.
            catch_animal.SendMessage("Set_Hunter", gameObject, SendMessageOptions.DontRequireReceiver);

            TriggerExit();

            return true;
        }
        return false;
    }

    /// <summary>
    /// Undoes Check_Catch_Animal: it sends Set_Time_Destroy and Reset_Hunter to the held body,
    /// returns its rigidbodies to the Ragdoll layer and disconnects the joint. With nothing held it
    /// only clears the flags.
    /// </summary>
    public virtual void Release_Animal()
    {
        catch_animal_flag = false;

        HingeJoint joint = (HingeJoint) GetComponentInChildren((typeof (HingeJoint)));
        Debug.Log("============================joint : " + joint);

        if ((joint != null) && joint.connectedBody)
        {
            Debug.Log("============================joint.connectedBody : " + joint.connectedBody);

            GameObject obj = joint.connectedBody.transform.root.gameObject;
            obj.transform.root.gameObject.SendMessage("Set_Time_Destroy", SendMessageOptions.DontRequireReceiver);
            obj.transform.root.gameObject.SendMessage("Reset_Hunter", SendMessageOptions.DontRequireReceiver);

            Component[] bodies =
                    obj.transform.root.gameObject.GetComponentsInChildren(typeof (Rigidbody));
            foreach (Rigidbody ragdoll_body in bodies) ragdoll_body.gameObject.layer = LayerMask.NameToLayer("Ragdoll");
        }
        if (joint != null) joint.connectedBody = null;
        catch_animal = null;
        Debug.Log("Release_Animal==================================");
    }

    /// <summary>
    /// Pressing attack drops any held prey and cancels the hit reaction.
    /// </summary>
    public virtual void AttackON()
    {
        attack_flag = true;
        hit_flag = false;
        Release_Animal();
    }

    public virtual void AttackOFF()
    {
        attack_flag = false;
        if (sound) sound.AudioStop();
    }

    /// <summary>
    /// A positive value restores full HP whatever its size. A negative value goes through Damage
    /// with its defence and limits, and zero does nothing.
    /// </summary>
    public virtual void Set_HP(float heal)
    {
        if (heal > 0) hp = hpmax;
        else if (heal < 0) Damage(-heal);

        if (heal > 0) Camera.mainCamera.SendMessage("Enabled_Eat", SendMessageOptions.DontRequireReceiver);
    }


    public virtual void Set_HP_Full()
    {
        hp = hpmax;
        if (HealEffect)
            Instantiate(HealEffect, transform.position + Vector3.up, transform.rotation);
    }

    /// <summary>
    /// Example: after 10 accumulated seconds below max, hp rises by 3, clamped at hpmax. The timer
    /// advances only while below max and not dead.
    /// </summary>
    public virtual void Set_AutoHP()
    {
        if (!isControllable) return;
        if (_characterState == CharacterState.Death) return;
        if (hp >= hpmax) return;

        autoHP_deltaTime += Time.deltaTime;
        if (autoHP_deltaTime >= autoHp_Time)
        {
            autoHP_deltaTime = 0;
            this.hp += this.autoHP;
            if (this.hp > hpmax) hp = hpmax;

        }
    }

    /// <summary>
    /// Coroutine that turns off control for the length of the howl clip, so Update returns early
    /// and the howl state holds. It faces the target first. Without a howl clip, control returns at
    /// once, and the idle clip blends in at the end.
    /// </summary>
    public virtual IEnumerator PlayHowl()
    {
        Debug.Log("===============PlayHowl");

        isControllable = false;

        if (attackAnimal)
        {
            moveDirection = attackAnimal.transform.position - transform.position;
            moveDirection.y = 0;
            transform.rotation = Quaternion.LookRotation(moveDirection);
        }

        _characterState = CharacterState.howl;
        if (howlAnimation)
        {
            Set_Animation(howlAnimation, howlAnimationSpeed);
            if (sound) sound.SetAudioPlay(2,false);
            yield return new WaitForSeconds(howlAnimation.length);
        }
        isControllable = true;
        _animation.Blend(idleAnimation.name);
    }

    /// <summary>
    /// Returns the signed yaw in degrees from this object's forward to the point: 0 straight ahead,
    /// +90 directly right, -90 directly left, ±180 behind. The transform is left as it is.
    /// </summary>
    public virtual float RotateTowardsPosition(Vector3 targetPos, float rotateSpeed)
    {
        Vector3 relative = transform.InverseTransformPoint(targetPos);
        var angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
        return angle;
    }

    public virtual void SetRun_Walk()
    {
        if (run_walk_flag) run_walk_flag = false;
        else run_walk_flag = true;
    }

    public virtual void Set_isControllable(bool flag)
    {
        isControllable = flag;
    }

    public virtual void Set_Texture(string name)
    {

    }

    /// <summary>
    /// Example: grade 30 adds 0.52 for kinds 0 and 1 and 0.2 for other kinds; Set_Scale caps the
    /// result later.
    /// </summary>
    public virtual void Set_Body_Size()
    {
        int player_grade = ObscuredPrefs.GetInt("PLAYER_GRADE_" + (ObscuredPrefs.GetInt("START_CHARACTER") - 1));

        if (dino_kind==0 || dino_kind==1) body_size = body_size_temp + (player_grade * 0.017333332f);
        else body_size = body_size_temp + (player_grade * 0.006666667f);
    }

    /// <summary>
    /// Caps the scale by kind, applies it uniformly, rebuilds size_grade and moves the camera back
    /// and up in proportion to growth.
    /// </summary>
    public virtual void Set_Scale(float size)
    {
        if (size == transform.localScale.x) return;

        if (dino_kind == 0 || dino_kind == 1)
        {
            if (size > 2.0f) size = 2.0f;
        }
        else
        {
            if (size > 1.5f) size = 1.5f;
        }

        transform.localScale = new Vector3(size,size,size);
        size_grade = size_grade_origianl + (size - 1);

        Vector2 camera_v2;
        if (dino_kind == 0) camera_v2 = new Vector2(2, 7);
        else if (dino_kind == 1) camera_v2 = new Vector2(3, 8);
        else if (dino_kind == 2) camera_v2 = new Vector2(5, 10);
        else if (dino_kind == 3) camera_v2 = new Vector2(5, 10);
        else camera_v2 = new Vector2(4, 9);

        // Each unit of scale above 1 adds 3 to both camera values; kind 0 at scale 1.5 goes from
        // (2, 7) to (3.5, 8.5).
        float high_and_distance = (size - 1) * 3;

        camera_v2 = new Vector2(camera_v2.x + high_and_distance, camera_v2.y + high_and_distance);

        Camera.mainCamera.SendMessage("Set_Distance", camera_v2, SendMessageOptions.DontRequireReceiver);


    }

    /// <summary>
    /// Jump press from the UI. It is ignored during an attack and otherwise buffered like the
    /// keyboard jump.
    /// </summary>
    public virtual void JumpOn()
    {
        if (_characterState == CharacterState.Attack) return;

        lastJumpButtonTime = Time.time;
    }


    /// <summary>
    /// A speed of 0 or less keeps the clip's previous speed. The clip also becomes the component's
    /// default clip before it crossfades in.
    /// </summary>
    public virtual void Set_Animation(AnimationClip animation_clip, float animation_speed)
    {
        if (animation_speed > 0) _animation[animation_clip.name].speed = animation_speed;
        _animation.clip = animation_clip;
        _animation.CrossFade(animation_clip.name);
    }
        

   


    /// <summary>
    /// Draws a red 17-unit wire sphere around the character in the editor while the object is
    /// selected.
    /// </summary>
    public virtual void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, 17);
    }
}
