/*
 * Drives a boss demon as a per-frame state machine: while isControll is set, Check_State advances
 * shared timers and runs one handler for the current Monster_States_Demon value. Idle and walking
 * alternate on timers until Check_Players picks a player from Player_Info.users_info. Chasing then
 * branches by distance into melee, flame, jump or fireball attacks, and a long chase starts a
 * series of charging runs. Handlers leave a state through Attack_End, which zeroes check_time and
 * the per-attack flags, so each state times itself from zero. Damage lowers health, unlocks the
 * flame attack at half health and enters Death at zero.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;

[Serializable]
public class Attack_Animals_Demon : MonoBehaviour
{
    // Inspector properties
    public float health = 100f;
    public float health_Max = 100f;
    /// <summary>
    /// Cap on a single hit, set in Start; it works out to 10000/360 for any nonzero health_Max, so
    /// about 27.78.
    /// </summary>
    private float damage_max;

    public float walk_speed = 1f;
    public float run_speed = 3f;
    public float attack_Distance = 0.8f;

    public GameObject BloodEffect;
    public Transform blood_position;
    public int blood_size = 5;

    private Transform _transform;
    public bool isControll = false;
    /// <summary>
    /// Seconds spent in the current state. Every transition zeroes it, and most handlers compare it
    /// with a clip length or a fixed delay.
    /// </summary>
    public float check_time = 0f;


    public AnimationClip[] idleAnimation;
    /// <summary>
    /// Index into idleAnimation used by Idle; Idle sets it back to 0 each time it hands over to
    /// Walking.
    /// </summary>
    public int idleAnimation_type = 0;

    public AnimationClip walkAnimation;
    public AnimationClip runAnimation;

    public AnimationClip[] attackAnimation;
    public AnimationClip deathAnimation;

    public AnimationClip flameAnimation;
    private bool flameAnimation_flag = false;
    public AnimationClip idleflameAnimation;

    public AnimationClip jump_AttackAnimation;
    private bool jump_AttackAnimation_flag = false;

    public AnimationClip running_AttackAnimation;

    public AnimationClip fireballAnimation;
    private bool fireballAnimation_flag = false;

    
    public float runAnimationSpeed = 1f;

    private float idle_time = 3f;
    private float walk_time = 5f;
    private float attack_time = 1f;

    /// <summary>
    /// Random wander point chosen by Idle and steered toward by Warking.
    /// </summary>
    private Vector3 freePosition;

    /// <summary>
    /// Current player being pursued. Attack_End clears it unless the next state is Chasing.
    /// </summary>
    private Transform target;
    private bool attack_flag = false;

    public int attack_type = 0;

    /// <summary>
    /// Ensures Attack and Flame apply their hit check only once per swing, at the clip's midpoint.
    /// </summary>
    private bool attack_Check_flag = false;

    private Effect_Sound effect_Sound;

    private GameObject cameraShake;

    public Monster_States_Demon monster_States;

    public int monster_pattern = 0;

    public CapsuleCollider body_collider;

    public ParticleSystem[] flame_ParticleSystems;

    /// <summary>
    /// Charge budget for one running-attack series. Running_Attack_Ready copies it from the player
    /// list count and counts charges in running_attack_count_temp.
    /// </summary>
    public int running_attack_count = 0;    
    public int running_attack_count_temp = 0; 

    public bool running_attack_ready_flag = false;

    /// <summary>
    /// Seconds of accumulated Chasing before Check_State switches to Running_Attack_Ready; the
    /// timer keeps counting in every state and resets only when this fires.
    /// </summary>
    public float running_attack_time = 180f;

    public float running_attack_check_time = 0f;

    public GameObject fireball;
    public Transform fireball_transform;
    /// <summary>
    /// Point in the fireball clip, in animation seconds, at which the projectile is launched.
    /// </summary>
    public float fireball_time = 1f;

    public float flame_check_time = 0f;
    public float flame_time = 30f;
    /// <summary>
    /// Set by Damage once health falls to half of health_Max; Chase_Target offers the flame attack
    /// only after that, and at most once per flame_time seconds.
    /// </summary>
    public bool flame_flag = false;
    public virtual void Start()
    {
        _transform = transform;

        cameraShake = GameObject.FindWithTag("CameraShake");

        effect_Sound = (Effect_Sound)gameObject.GetComponent(typeof(Effect_Sound));

        Set_flame_ParticleSystems(0);

        // Example: health_Max 100 gives 100 / 3.6 = 27.78; health_Max cancels out, so the cap does
        // not scale with it.
        damage_max = health_Max / (360 * health_Max / 10000);

    }

    public virtual void Update()
    {
        // While this is false the demon is frozen: no handler runs and none of the timers advance.
        if (!isControll)
            return;

        Check_State();
        
    }

    public virtual void Check_State()
    {
        // All three timers advance every frame regardless of state. Only check_time is reset on
        // each transition, while the running-attack and flame timers keep counting until they
        // trigger.
        check_time += Time.deltaTime;
        running_attack_check_time += Time.deltaTime;
        flame_check_time += Time.deltaTime;

        if (monster_States == Monster_States_Demon.Idle)
            Idle();
        else if (monster_States == Monster_States_Demon.Walking)
            Warking();
        else if (monster_States == Monster_States_Demon.Chasing)
            Chase_Target();
        else if (monster_States == Monster_States_Demon.Attack)
            Attack();
        else if (monster_States == Monster_States_Demon.Flame)
            Flame();
        else if (monster_States == Monster_States_Demon.End_Flame)
            End_Flame();
        else if (monster_States == Monster_States_Demon.Jump_Attack)
            Jump_Attack();
        else if (monster_States == Monster_States_Demon.Jump_Attack_End)
            Jump_Attack_End();
        else if (monster_States == Monster_States_Demon.Running_Attack_Ready)
            Running_Attack_Ready();
        else if (monster_States == Monster_States_Demon.Running_Attack)
            Running_Attack();
        else if (monster_States == Monster_States_Demon.Fireball)
            Fireball();

        // These checks run after the handler, so a state set this frame is seen here. A Walking
        // demon looks for players every frame, and a Chasing one goes through Attack_End into a
        // charge series when running_attack_check_time reaches running_attack_time.
        if (monster_States == Monster_States_Demon.Walking)
            Check_Players();
        else if (monster_States == Monster_States_Demon.Chasing && running_attack_check_time >= running_attack_time)
        {
            running_attack_check_time = 0;
            Attack_End(Monster_States_Demon.Running_Attack_Ready);
        }
        
    }

    public virtual void Fireball()
    {
        if (target == null)
        {
            Attack_End(Monster_States_Demon.Idle);
        }
        else
        {
            Set_Animation(fireballAnimation, 1);

            // Ends at clip length measured by check_time in real seconds; fireballAnimation_flag
            // keeps the launch below to a single shot per Fireball state.
            if (check_time >= animation[fireballAnimation.name].length)
            {
                Attack_End(Monster_States_Demon.Idle);
            }
            else if (!fireballAnimation_flag && animation[fireballAnimation.name].time >= fireball_time)
            {
                float angle = this.transform.position.y;
                if (target != null)
                    angle = Angle(target);

                _transform.Rotate(0f, angle, 0f);
                fireballAnimation_flag = true;
                // Aims three units above the target's pivot.
                Fire_Air_Ball(target.position + Vector3.up * 3);
            }
            
        }
    }

    public virtual void Fire_Air_Ball(Vector3 target)
    {
        // A zero vector is taken as "no target", and nothing is spawned.
        if (target == Vector3.zero)
            return;

        // Spawned through Photon under the "Particles/" resource path by the prefab's name, so the
        // projectile exists for all clients; it gets its destination through a Set_Target message.
        GameObject fa = (PhotonNetwork.Instantiate("Particles/" + fireball.name, fireball_transform.position, Quaternion.identity, 0) as GameObject);

        fa.SendMessage("Set_Target", target, SendMessageOptions.DontRequireReceiver);

        // Integer Random.Range excludes its upper bound, so this plays sound 2 or 3.
        effect_Sound.Effect_Sound_Play(UnityEngine.Random.Range(2, 4), false);
    }

    public virtual void Idle()
    {
        if (check_time >= idle_time)
        {
            monster_States = Monster_States_Demon.Walking;

            // Integer Random.Range gives offsets from -10 to 9 on x and z, keeping the current
            // height.
            freePosition = new Vector3(_transform.position.x + UnityEngine.Random.Range(-10, 10), _transform.position.y, _transform.position.z + UnityEngine.Random.Range(-10, 10));
            check_time = 0;

            target = null;
            attack_flag = false;
            attack_type = 0;
            attack_Check_flag = false;
            // The body is kinematic only while idling, so it cannot be pushed around then; leaving
            // Idle makes it physical again.
            rigidbody.isKinematic = false;
            idleAnimation_type = 0;
        }
        else
        {
            Set_Animation(idleAnimation[idleAnimation_type], 1);
            rigidbody.isKinematic = true;
        }

    }

    public virtual void Warking()
    {
        if (check_time >= walk_time)
        {
            monster_States = Monster_States_Demon.Idle;
            check_time = 0;
        }
        else
        {
            Set_Animation(walkAnimation, 1);

            // Turns at most 180 degrees per second toward the wander point while always moving
            // straight ahead at walk_speed.
            RotateTowardsPosition(freePosition, 180);

            float gravity = -10f;
            Vector3 moveDirection = _transform.TransformDirection(Vector3.forward) + new Vector3(0, gravity, 0);

            GetComponent<Rigidbody>().MovePosition(_transform.position + _transform.TransformDirection(Vector3.forward) * walk_speed * Time.deltaTime);
        }

    }

    public virtual void Running_Attack_Ready()
    {
        // The setup in this block runs once per series. Only Attack_End into Idle or Flame clears
        // running_attack_ready_flag, so the counters survive the loop between Running_Attack and
        // Running_Attack_Ready.
        if (!running_attack_ready_flag)
        {
            running_attack_ready_flag = true;

            // One charge per entry in the player list, counting entries that Check_Players would
            // skip.
            running_attack_count = Player_Info.users_info.Count;
            running_attack_count_temp = 0;

            // Player layers are ignored while charging so the demon can pass through players;
            // Attack_End into Idle restores the collisions.
            Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player"), true);
            Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_1"), true);
            Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_2"), true);
            Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_3"), true);
        }

        // Check_Players returns before setting Chasing while in this state, so here it only picks
        // a new target for the next charge.
        Check_Players();

        if (target == null)
        {
            Attack_End(Monster_States_Demon.Idle);
        }
        else
        {
            running_attack_count_temp += 1;

            Debug.Log("running_attack_count_temp: " + running_attack_count_temp);
            Debug.Log("running_attack_count: " + running_attack_count);

            // Example: with three player entries, charges 1 to 3 proceed, and the fourth pass ends
            // the series in Idle.
            if (running_attack_count_temp > running_attack_count)
            {
                Attack_End(Monster_States_Demon.Idle);
            }
            else
            {
                monster_States = Monster_States_Demon.Running_Attack;
                // The looping charge sound and camera shake last until Attack_End stops both.
                effect_Sound.Effect_Sound_Play(0, true);
                cameraShake.SendMessage("Set_Shake", true, SendMessageOptions.DontRequireReceiver);
            }

        }

    }

    public virtual void Running_Attack()
    {
        if (target == null)
        {
            Attack_End(Monster_States_Demon.Idle);
        }
        else
        {
            // Clip plays at double speed, matching the doubled run speed below.
            Set_Animation(running_AttackAnimation, 2);

            float newAngle = 0;
            Vector3 forward = Vector3.zero;

            newAngle = Mathf.Abs(RotateTowardsPosition(target.position,360));

            // Forward speed falls off with the turn still needed: 0 degrees gives full speed, 45
            // gives half, and 90 or more stops forward motion so the demon turns in place.
            float forwardSpeed = Mathf.Clamp01((90 - newAngle) / 90);

            forward = _transform.TransformDirection(Vector3.forward * forwardSpeed);

            float gravity = -10f;
            Vector3 moveDirection = _transform.TransformDirection(Vector3.forward) + new Vector3(0, gravity, 0);

            GetComponent<Rigidbody>().MovePosition(_transform.position + forward * run_speed * 2 * Time.deltaTime);

            Vector3 v = (_transform.position - target.position);

            if (attack_Distance >= v.magnitude)
            {
                Check_Multiple_Attack(45);
                // Each hit returns to Running_Attack_Ready, which picks a new target and counts
                // the next charge.
                Attack_End(Monster_States_Demon.Running_Attack_Ready);
            }
        }
    }

    public virtual void Jump_Attack()
    {
        if (target == null)
        {
            Attack_End(Monster_States_Demon.Idle);
        }
        else
        {
            // Reaching the clip length means the leap landed: the hit is checked once here and the
            // demon pauses in Jump_Attack_End.
            if (check_time >= animation[jump_AttackAnimation.name].length)
            {

                check_time = 0;
                monster_States = Monster_States_Demon.Jump_Attack_End;

                Check_Multiple_Attack(45);
            }
            else if (!jump_AttackAnimation_flag)
            {
                jump_AttackAnimation_flag = true;

                Set_Animation(jump_AttackAnimation, 1);

                if (target != null && target != null)
                    _transform.Rotate(0f, Angle(target), 0f);
                // The leap is a one-time forward impulse of 800 in local space, applied after
                // snapping to face the target.
                GetComponent<Rigidbody>().AddRelativeForce(Vector3.forward * 800);

                effect_Sound.Effect_Sound_Play(4, false);
            }
            else
            {
                // If the clip stops before check_time reaches its length, the jump is abandoned
                // without a hit.
                if (!animation.IsPlaying(jump_AttackAnimation.name))
                    Attack_End(Monster_States_Demon.Idle);
            }
        }
    }

    public virtual void Jump_Attack_End()
    {
        Set_Animation(idleflameAnimation, 1);

        // Holds the pose for just over 0.1 s, then resumes Chasing; Jump_Attack set its state
        // directly, so the current target is kept.
        if (check_time > 0.1f)
            Attack_End(Monster_States_Demon.Chasing);

    }

    public virtual void Attack()
    {
        if (target == null)
        {
            Attack_End(Monster_States_Demon.Idle);
        }
        else
        {
            // ClampForever below holds the last frame and keeps the clip playing, so the swing
            // actually ends on this real-time check.
            if (check_time >= animation[attackAnimation[attack_type].name].length)
            {
                Attack_End(Monster_States_Demon.Idle);
            }
            else if (!attack_flag)
            {
                attack_flag = true;
                animation[attackAnimation[attack_type].name].wrapMode = WrapMode.ClampForever;
                Set_Animation(attackAnimation[attack_type], 1);

                // Sound index follows the chosen attack: attack_type 0 plays sound 2, 1 plays
                // sound 3, and so on.
                effect_Sound.Effect_Sound_Play(attack_type + 2, false);

                float newAngle = Angle();
                _transform.Rotate(0f, newAngle, 0f);
            }
            else
            {
                if (!animation.IsPlaying(attackAnimation[attack_type].name))
                    Attack_End(Monster_States_Demon.Idle);
                else if (!attack_Check_flag && animation[attackAnimation[attack_type].name].time >= animation[attackAnimation[attack_type].name].length / 2)
                {
                    Debug.Log("Attack_Normal==============================");

                    attack_Check_flag = true;
                    // Melee hits anyone within 45 degrees either side of the facing direction; see
                    // Check_Multiple_Attack for the distance.
                    Check_Multiple_Attack(45);
                }
            }
        }

    }

    public virtual void Flame()
    {
        // Emission is set every frame to the clip length value, giving the full flame rate that
        // End_Flame then winds down.
        Set_flame_ParticleSystems(animation[flameAnimation.name].length);

        if (check_time >= animation[flameAnimation.name].length)
        {
            Attack_End(Monster_States_Demon.End_Flame);
        }
        else if (!flameAnimation_flag)
        {
            flameAnimation_flag = true;

            Set_Animation(flameAnimation, 1);

            effect_Sound.Effect_Sound_Play(1, false);
        }
        else
        {
            if (!animation.IsPlaying(flameAnimation.name))
                Attack_End(Monster_States_Demon.End_Flame);
            else if (!attack_Check_flag && animation[flameAnimation.name].time >= animation[flameAnimation.name].length / 2)
            {
                Debug.Log("Attack Flame==============================");

                attack_Check_flag = true;
                // A 90-degree half-angle gives a 180-degree frontal arc, and Check_Multiple_Attack
                // also extends reach by 10 while in Flame.
                Check_Multiple_Attack(90);
            }
        }


    }

    public virtual void End_Flame()
    {
        Set_Animation(idleflameAnimation, 1);
        // Emission fades linearly over one more clip length. Example: a 2 s clip at 0.5 s into
        // End_Flame gives a rate of 1.5, and at 2 s it reaches 0 and the demon goes to Walking.
        float emissionRate = animation[flameAnimation.name].length - check_time;
        if (emissionRate <= 0)
        {
            emissionRate = 0;
            Attack_End(Monster_States_Demon.Walking);
        }
        Set_flame_ParticleSystems(emissionRate);
    }

    public virtual void Set_flame_ParticleSystems(float _emissionRate)
    {
        foreach (ParticleSystem pc in flame_ParticleSystems)
        {
            pc.emissionRate = _emissionRate;
        }
    }

    public virtual void Damage(float _damage)
    {
        // Once dead, all further damage is ignored, so Death runs only once.
        if (monster_States == Monster_States_Demon.Death)
            return;

        // Example: a hit of 40 exceeds the cap of about 27.78 and is cut to 27, because the cap is
        // truncated to an integer.
        if (_damage > damage_max)
            _damage = (int)damage_max;

        this.health -= _damage;

        //blood
        Blood();

        if (this.health <= 0)
        {
            // Death_Boss is sent to components on this object before the state changes. The state
            // machine has no Death branch, so the demon stops acting after this.
            gameObject.SendMessage("Death_Boss", SendMessageOptions.DontRequireReceiver);
            monster_States = Monster_States_Demon.Death;
            check_time = 0;
            this.health = 0;
            Death();
        }
        else if (this.health <= health_Max/2)
            flame_flag = true;
    }

    public virtual void Death()
    {
        Debug.Log("Death======================");
        // The new layer and tag mark the body as a ragdoll for other code.
        gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
        gameObject.tag = "Ragdoll";
        effect_Sound.Effect_Sound_Play(6, false);

        animation[deathAnimation.name].wrapMode = WrapMode.Once;
        // Plays once at half speed, so the death clip takes twice its length.
        Set_Animation(deathAnimation, 0.5f);
    }

    public virtual void Blood()
    {
        //blood
        if (BloodEffect)
        {
            // Falls back to the demon's own transform and keeps that assignment for later hits.
            if (blood_position == null)
                blood_position = gameObject.transform;

            // Spawned locally, not through Photon, one unit below the chosen point; blood_size is
            // passed on through Set_Blood.
            GameObject new_BloodEffect = (GameObject)Instantiate(BloodEffect, blood_position.position + Vector3.down, Quaternion.identity);

            new_BloodEffect.SendMessage("Set_Blood", blood_size, SendMessageOptions.DontRequireReceiver);
        }
    }

    public virtual void Chase_Target()
    {
        if (target == null)
        {
            Attack_End(Monster_States_Demon.Idle);
        }
        else
        {
            // Chasing uses the same angle-based speed falloff as Running_Attack, at single
            // run_speed.
            Set_Animation(runAnimation, runAnimationSpeed);

            float newAngle = 0;
            Vector3 forward = Vector3.zero;

            newAngle = Mathf.Abs(RotateTowardsPosition(target.position, 360));

            float forwardSpeed = Mathf.Clamp01((90 - newAngle) / 90);

            forward = _transform.TransformDirection(Vector3.forward * forwardSpeed);

            float gravity = -10f;
            Vector3 moveDirection = _transform.TransformDirection(Vector3.forward) + new Vector3(0, gravity, 0);

            GetComponent<Rigidbody>().MovePosition(_transform.position + forward * run_speed * Time.deltaTime);

            Vector3 v = (_transform.position - target.position);

            if (attack_Distance >= v.magnitude)
            {
                // In melee range the flame attack wins only when flame_flag is set and at least
                // flame_time seconds have passed since the last one; otherwise a random clip from
                // attackAnimation is chosen.
                if(flame_flag && flame_check_time >= flame_time)
                {
                    flame_check_time = 0;
                    Attack_End(Monster_States_Demon.Flame);
                } 
                else
                {
                    monster_States = Monster_States_Demon.Attack;
                    attack_type = UnityEngine.Random.Range(0, attackAnimation.Length);
                }

                check_time = 0;

                
            }
            else if (v.magnitude <= attack_Distance * 3 && v.magnitude >= attack_Distance * 2)
            {
                monster_States = Monster_States_Demon.Jump_Attack;
                check_time = 0;
            }

            // Every branch above zeroes check_time, so this fires only when five seconds of
            // chasing pass without reaching melee or jump range.
            if (check_time >= 5)
            {
                check_time = 0;
                monster_States = Monster_States_Demon.Fireball;
            }

            // After the capped turn, the demon snaps fully to face the target.
            if (target != null)
                _transform.Rotate(0f, Angle(target), 0f);
        }
    }

    public virtual void Check_Players()
    {
        int users = 0;

        foreach (GameObject user in Player_Info.users_info)
        {
            if (user == null)
                continue;

            if (user.gameObject.name == gameObject.name)
                continue;

            // The first valid player always becomes the target. Each later one replaces it
            // outright with chance 3/11; otherwise the nearer of the two is kept.
            if (users > 0 && UnityEngine.Random.Range(0,11) < 8)
            {
                this.target = Swap_Target(this.target.gameObject, user.gameObject);
            }
            else
            {
                this.target = user.gameObject.transform;
            }
            
            users++;
            // After each accepted player the scan stops with chance 5/11, so later entries in the
            // list are considered less often.
            if (UnityEngine.Random.Range(0, 11) > 5)
            {
                break;
            }

        }

        if (monster_States == Monster_States_Demon.Running_Attack_Ready)
            return;

        // Finding any player switches to Chasing and restarts its timer; with none, the current
        // state is left unchanged.
        if (users > 0 && target != null)
        {
            monster_States = Monster_States_Demon.Chasing;
            check_time = 0;
        }

    }

    /// <summary>
    /// Every state change through here clears all per-attack flags, and the target too, so the
    /// next state must pick a new one; only Chasing keeps pursuing the current target.
    /// </summary>
    public virtual void Attack_End(Monster_States_Demon _status)
    {
        this.monster_States = _status;
        check_time = 0;
        // Leaving a state must also stop the looping sound and camera shake started for charges.
        if (_status != Monster_States_Demon.Chasing) target = null;
        attack_flag = false;
        attack_type = 0;
        attack_Check_flag = false;
        rigidbody.isKinematic = false;

        flameAnimation_flag = false;
        jump_AttackAnimation_flag = false;
        fireballAnimation_flag = false;

        effect_Sound.Effect_Sound_Stop();

        // Idle and Flame are the states that end a running-attack series; entering them allows the
        // next Running_Attack_Ready to set up afresh.
        if (monster_States == Monster_States_Demon.Idle || monster_States == Monster_States_Demon.Flame)
            running_attack_ready_flag = false;

        if (monster_States == Monster_States_Demon.Idle)
        {
            Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player"), false);
            Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_1"), false);
            Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_2"), false);
            Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_3"), false);
            effect_Sound.Effect_Sound_Play(5, false);
        }

        cameraShake.SendMessage("Set_Shake", false, SendMessageOptions.DontRequireReceiver);

        
    }

    public virtual void Check_Multiple_Attack(int _attack_range)
    {
        float attack_Distance_new = 0;

        foreach (GameObject user in Player_Info.users_info)
        {
            if (user == null)
                continue;

            if (user.gameObject.name == gameObject.name)
                continue;

            Vector3 v = (_transform.position - user.gameObject.transform.position);

            Debug.Log("distance============== " + v.magnitude);
            Debug.Log(" Mathf.Abs( Angle() )============== " + Mathf.Abs(Angle()));

            // Example: attack_Distance 0.8 gives a hit radius of 3.8, or 13.8 while in Flame.
            if (monster_States == Monster_States_Demon.Flame)
                attack_Distance_new = 10f;


            if (v.magnitude <= attack_Distance + 3f + attack_Distance_new && Mathf.Abs(Angle(user.transform)) <= _attack_range)
            {
                // Damage is not applied here; the Send_Damage message goes to components on this
                // object with the player as argument.
                gameObject.SendMessage("Send_Damage", user.gameObject);

            }

        }
    }

    public virtual Transform Swap_Target(GameObject taget_0, GameObject taget_1)
    {
        Vector3 v_0 = (_transform.position - taget_0.gameObject.transform.position);
        Vector3 v_1 = (_transform.position - taget_1.gameObject.transform.position);

        // Ties go to the first argument, so the current target is kept when distances are equal.
        GameObject target = v_0.magnitude <= v_1.magnitude ? taget_0 : taget_1;

        return target.transform;
    }

    public virtual float RotateTowardsPosition(Vector3 targetPos, float rotateSpeed)
    {
        // The target is converted to local space, so Atan2(x, z) yields a signed heading in
        // degrees from -180 to 180, with positive meaning to the right.
        Vector3 relative = transform.InverseTransformPoint(targetPos);
        float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
        float maxAngle = rotateSpeed * Time.deltaTime;
        float newAngle = Mathf.Clamp(angle, -maxAngle, maxAngle);
        transform.Rotate(0, newAngle, 0);
        // Returns the full remaining angle, not the clamped step. Example: a target 90 degrees
        // right at 360 deg/s and 0.02 s per frame turns 7.2 degrees and returns 90.
        return angle;
    }



    /// <summary>
    /// Heading to the stored target, or 0 when there is none.
    /// </summary>
    public virtual float Angle()
    {
        float angle;
        if (target == null)
        {
            angle = 0;
        }
        else
        {
            Vector3 relative = transform.InverseTransformPoint(target.position);
            angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
        }
        return angle;
    }

    public virtual float Angle(Transform _target)
    {
        float angle;
        if (_target == null)
        {
            angle = 0;
        }
        else
        {
            Vector3 relative = transform.InverseTransformPoint(_target.position);
            angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
        }
        return angle;
    }

    public virtual void Set_Animation(AnimationClip animation_clip, float animation_speed)
    {
        // The speed is set on the clip's state before crossfading, and the clip also becomes the
        // default clip of the Animation component.
        animation[animation_clip.name].speed = animation_speed;
        animation.clip = animation_clip;
        animation.CrossFade(animation_clip.name);
    }

    public virtual void Set_Animation(string animation_clip, float animation_speed)
    {
        animation[animation_clip].speed = animation_speed;
        animation.CrossFade(animation_clip);
    }
}
