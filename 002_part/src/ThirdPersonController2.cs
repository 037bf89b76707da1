/*
 * Moves a locally controlled animal with a CharacterController. Each Update reads joystick or
 * keyboard input relative to the camera, smooths heading and speed, applies gravity and moves the
 * controller, then picks an idle, walk or run animation from the resulting velocity. Awake must
 * run first: it reads PlayerPrefs to choose the animal and mission, finds the joystick and camera,
 * and calls SetStatus, whose defence and move levels later scale Damage and runSpeed. Damage,
 * Set_HP and the timed regeneration in Set_AutoHP keep hp between 0 and hpmax. At 0 hp the
 * character either reports a ragdoll to a network object or, offline, ends the game and swaps in a
 * ragdoll or a death animation.
 */
using System;
using UnityEngine;

[Serializable]
public class ThirdPersonController2 : MonoBehaviour
{
	/// <summary>
	/// Texture name handed to the ragdoll's LoadResources on an offline death; a null or empty
	/// value leaves the ragdoll's texture as it is.
	/// </summary>
	public string wolf_Texture;

	public float hp = 100;

	public float hpmax = 100;

	/// <summary>
	/// Set to 0 in Update on any frame the character moves while eat_enable is true.
	/// </summary>
	public float eat;

	public float eatmax = 100;

		
	private GUITexture life_bar;

	public AnimationClip idleAnimation;

	public AnimationClip walkAnimation;

	public AnimationClip runAnimation;

	public AnimationClip deathAnimation;

	/// <summary>
	/// Upper bound on the walk clip's playback speed. Update clamps the controller's speed to it,
	/// so at 2 m/s the walk plays at 0.75.
	/// </summary>
	public float walkMaxAnimationSpeed = 0.75f;

	public float runMaxAnimationSpeed = 1.0f;

	private Animation _animation;

	public GameObject ragdoll;

	public GameObject BloodEffect;

	public GameObject FloatingText;

	public GameObject HealEffect;

	/// <summary>
	/// Set to Walking, Running or Idle by UpdateSmoothedMovementDirection and reset to Idle by
	/// Update when the character stands still. Eating zeroes the target speed, and Attack freezes
	/// the animation choice.
	/// </summary>
	public CharacterState _characterState;

	public float walkSpeed = 2.0f;

	public float runSpeed = 6.0f;

	public float inAirControlAcceleration = 3.0f;

	public float gravity = 20.0f;

	public float speedSmoothing = 10.0f;

	public float rotateSpeed = 500.0f;

	private float jumpRepeatTime = 0.05f;

	private float jumpTimeout = 0.15f;

	/// <summary>
	/// Length of the window used by IsGroundedWithTimeout after lastGroundedTime.
	/// </summary>
	private float groundedTimeout = 0.25f;

		/// <summary>
		/// Unit heading on the ground plane, used for both movement and facing. Awake seeds it with
		/// the object's forward, so Quaternion.LookRotation never gets a zero vector from it.
		/// </summary>
		private Vector3 moveDirection = Vector3.zero;

		private float verticalSpeed = 0.0f;

		private float moveSpeed = 0.0f;

		/// <summary>
		/// Result of the last CharacterController.Move. IsGrounded reads it, so input handling and
		/// gravity see the grounded state from the previous frame.
		/// </summary>
		private CollisionFlags collisionFlags;

		private bool jumping;

		private bool jumpingReachedApex = false;

		private Vector3 inAirVelocity = Vector3.zero;

		private float lastGroundedTime;

			public bool isControllable = true;

			private UIJoystick NGUI_Joystic;

			private bool eat_enable;

			private float v;

			private float h;

			private int animal;

			private int level_defence;

			private int level_move;

			private Transform cameraTransform;

			private bool run_walk_flag;

	/// <summary>
	/// True when the NETWORK pref is positive. It decides whether the attack button is removed,
	/// which animal is selected, whether blood effects are capped, and how death is handled.
	/// </summary>
	private bool network_flag;

			private GameObject gameUI_button_attack;

			private int select_animal;

			/// <summary>
			/// Regeneration timer: once it reaches autoHp_Time seconds, Set_AutoHP adds autoHP and
			/// restarts it.
			/// </summary>
			private float autoHP_deltaTime;

			private float autoHp_Time = 10;

			private float autoHP = 3;

			private int mission;

			public virtual void Awake()
			{
				// In one named scene the component removes itself; the return stops the rest of
				// setup from running on it.
				if(Application.loadedLevelName=="Life Of Black Tiger Scene Animals")
				{
					UnityEngine.Object.Destroy(this);
					return;
				}
				
				// Offline play has no attack button, so it is removed if present.
				if(PlayerPrefs.GetInt("NETWORK")>0) network_flag=true;
				else
				{
					gameUI_button_attack=GameObject.Find("Button Attack");
					Debug.Log("gameUI_button_attack: "+gameUI_button_attack);
					if(gameUI_button_attack) UnityEngine.Object.Destroy(gameUI_button_attack);
				}
				
				mission = PlayerPrefs.GetInt("MISSION");
				// A GAME_TYPE of 1 takes the mission number from OPEN_MISSION instead of MISSION.
				if(PlayerPrefs.GetInt("GAME_TYPE")==1)
					mission = PlayerPrefs.GetInt("OPEN_MISSION");
				
				select_animal = PlayerPrefs.GetInt("SELECT_ANIMAL_CUR");
				// Offline play ignores the saved selection: animal 18 by default, 21 for mission
				// 24, and 8 for mission 33 and above. This must come before SetStatus, which
				// builds its pref keys from select_animal.
				if(!network_flag)
				{
					select_animal=18;
					if(mission==24) select_animal=21;
					else if(mission>=33) select_animal=8;
				}
				
				// Player-layer colliders skip collisions with each other and with the
				// Ragdoll_No_Eat layer.
				Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Player"));
				Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Ragdoll_No_Eat"));
				
				// Starts the heading at the current facing, so the first LookRotation in Update
				// keeps the spawn orientation.
				moveDirection = transform.TransformDirection(Vector3.forward);
				
				_animation = (Animation)GetComponent(typeof(Animation));
				
				// Outside the OSX editor, an object tagged NGUI_JOYSTICK must exist, because
				// UpdateSmoothedMovementDirection reads this joystick every frame on those
				// platforms.
				if (Application.platform != RuntimePlatform.OSXEditor)
				{
					Debug.Log("ThirdPersonController2 ==============");
					NGUI_Joystic = (UIJoystick)GameObject.FindWithTag("NGUI_JOYSTICK").GetComponent("UIJoystick");
				}
				
				((CharacterController)GetComponent(typeof(CharacterController))).detectCollisions = false;
				
				animal = PlayerPrefs.GetInt("PLAYER_ANIMAL");
				
				SetStatus();
				
				cameraTransform = (Transform)GameObject.Find("Camera").GetComponent(typeof(Transform));
				// Input directions are measured against the main camera's transform.
				cameraTransform = Camera.main.transform;
			}
			
			public virtual void SetStatus()
			{
				
				// When control is off, level_defence stays at its default and runSpeed is left
				// unchanged.
				if(!isControllable) return;
				
				// Keys are the prefix, the animal index and a digit (1 for defence, 2 for move).
				// For animal 18 this gives "ANIMAL_STATUS_LEVEL 181" and "ANIMAL_STATUS_LEVEL
				// 182".
				level_defence=PlayerPrefs.GetInt("ANIMAL_STATUS_LEVEL "+select_animal+"1");
				level_move=PlayerPrefs.GetInt("ANIMAL_STATUS_LEVEL "+select_animal+"2");
				
				// Each move level adds 0.1, so level 5 lifts 6.0 to 6.5. The addition accumulates
				// over repeated calls.
				runSpeed+=level_move*0.1f;
				
				// Regeneration per tick is 3% of hpmax, for example 3 hp at hpmax 100.
				autoHP = hpmax*0.03f;
			}
			
			/// <summary>
			/// Builds a camera-relative target direction from input. Only while grounded does it
			/// turn moveDirection toward that direction and ease moveSpeed toward a walk or run
			/// target; in the air both keep their last values.
			/// </summary>
			public virtual void UpdateSmoothedMovementDirection()
			{
				bool isGrounded = IsGrounded();
				Vector3 forward = cameraTransform.TransformDirection(Vector3.forward);
				// Flattening keeps a tilted camera from steering the character into or away from
				// the ground.
				forward.y = 0;
				forward = forward.normalized;
				
				// The camera's forward rotated 90° clockwise about Y: a forward of (0,0,1) gives a
				// right of (1,0,0).
				Vector3 right = new Vector3(forward.z, 0, -forward.x);
				
				v = Input.GetAxisRaw("Vertical");
				h = Input.GetAxisRaw("Horizontal");
				
				if (Application.platform != RuntimePlatform.OSXEditor)
				{
					v = NGUI_Joystic.position.y;
					h = NGUI_Joystic.position.x;
				}
				
				// Joystick values replace keyboard values, but each axis falls back to the
				// keyboard when the joystick reads exactly zero on it.
				if(v==0) v = Input.GetAxisRaw("Vertical");
				if(h==0) h = Input.GetAxisRaw("Horizontal");
				
				Vector3 targetDirection = h*right + v*forward;
				
				
				if(isGrounded)
				{
					if(targetDirection != Vector3.zero)
					{
						// rotateSpeed is used as radians per second here. At 60 fps one step is
						// about 8.3 rad, more than a half turn, so the heading reaches the input
						// direction within a frame.
						moveDirection = Vector3.RotateTowards(moveDirection, targetDirection, rotateSpeed*Time.deltaTime, 0);
						moveDirection = moveDirection.normalized;
						
						if(_characterState!=CharacterState.Eating) _characterState = CharacterState.Idle;
						
					}
					
					float curSmooth = speedSmoothing * Time.deltaTime;
					
					// Keyboard diagonals have a magnitude of about 1.41 and are capped at 1.
					float targetSpeed = Mathf.Min(targetDirection.magnitude, 1.0f);
					
					if(_characterState!=CharacterState.Eating) _characterState = CharacterState.Idle;
					
					// Running is chosen when Shift is held, two or more touches are active, or
					// |v|+|h| exceeds 1. For example (0.8, 0.5) sums to 1.3 and runs, while (0.6,
					// 0.3) walks. This branch overrides Eating; the walk branch keeps it.
					if(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift) ||
					   Input.touchCount>1 || Mathf.Abs(v)+Mathf.Abs(h)>1.0f
					   )
					{
						targetSpeed *= runSpeed;
						_characterState = CharacterState.Running;
					}
					else
					{
						if(_characterState!=CharacterState.Eating)
						{
							targetSpeed *= walkSpeed;
							_characterState = CharacterState.Walking;
						}
					}
					
					
					// While eating, the target speed is 0, so moveSpeed eases down to a stop.
					if(_characterState == CharacterState.Eating) targetSpeed = 0;
					
					
					// Each frame closes a speedSmoothing×deltaTime share of the gap, for example
					// 10×0.016 = 0.16.
					moveSpeed = Mathf.Lerp(moveSpeed, targetSpeed, curSmooth);
				}
			}
			
			public virtual void ApplyJumping()
			{
				
			}
			
			public virtual void ApplyGravity()
			{
				
				if (isControllable)
				{
					if (jumping && !jumpingReachedApex && verticalSpeed > 0.0f)
					{
						jumpingReachedApex = true;
						SendMessage("DidJumpReachApex", SendMessageOptions.DontRequireReceiver);
					}
					
					// On the ground, vertical speed is zeroed. In the air it grows downward by
					// gravity each second, for example by 0.4 per frame at 20 and 50 fps.
					if(IsGrounded())
						verticalSpeed = 0.0f;
					else
						verticalSpeed -= gravity * Time.deltaTime;
				}
			}
			
			public virtual float CalculateJumpVerticalSpeed (float targetJumpHeight)
			{
				// Launch speed from v² = 2gh: a height of 2 with a gravity of 20 gives √80 ≈ 8.94.
				return Mathf.Sqrt (2 * targetJumpHeight * gravity);
			}
			
			public virtual void DidJump()
			{
				
			}

			public virtual void Update()
			{
				if (!isControllable) return;
				
				UpdateSmoothedMovementDirection();
				ApplyGravity();
				ApplyJumping();
				
				// All three terms are per-second velocities, which is why the sum is scaled by
				// deltaTime before Move.
				Vector3 movement = moveDirection*moveSpeed + new Vector3(0,verticalSpeed,0) + inAirVelocity;
				
				movement *= Time.deltaTime;
				
				CharacterController controller = (CharacterController)GetComponent(typeof(CharacterController));
				
				// These flags drive IsGrounded on the next frame.
				collisionFlags = controller.Move(movement);
				
				if(_animation)
				{
					// During an attack the current animation is left alone.
					if(_characterState==CharacterState.Attack){}
					else if( controller.velocity.sqrMagnitude < 0.1f)
					{
						_animation.CrossFade(idleAnimation.name);
						_characterState=CharacterState.Idle;
					}
					else
					{
						if(eat_enable) eat=0;
						
						
						if(_characterState==CharacterState.Running)
						{
							_animation[runAnimation.name].speed = Mathf.Clamp(controller.velocity.magnitude, 0.0f, runMaxAnimationSpeed);
							_animation.CrossFade(runAnimation.name);
						}
						else if(_characterState==CharacterState.Walking)
						{
							_animation[walkAnimation.name].speed = Mathf.Clamp(controller.velocity.magnitude, 0.0f, walkMaxAnimationSpeed);
							_animation.CrossFade(walkAnimation.name);
						}
					}
				}
				// Facing follows moveDirection only on the ground, so the body keeps its rotation
				// in the air.
				if(IsGrounded())
				{
					transform.rotation = Quaternion.LookRotation(moveDirection);
				}
				
				Set_AutoHP();
			}
			
			public virtual void OnControllerColliderHit (ControllerColliderHit hit)
			{
				if (hit.moveDirection.y > 0.01f)
					return;
			}
			
			public virtual float GetSpeed ()
			{
				return moveSpeed;
			}
			
			public virtual bool IsGrounded ()
			{
				return (collisionFlags & CollisionFlags.CollidedBelow) != 0;
			}
			
			public virtual Vector3 GetDirection ()
			{
				return moveDirection;
			}
			
			public virtual bool IsGroundedWithTimeout ()
			{
				return lastGroundedTime + groundedTimeout > Time.time;
			}
			
			/// <summary>
			/// Unity calls Reset in the editor when the component is added or reset; it sets the
			/// Player tag.
			/// </summary>
			public virtual void Reset ()
			{
				gameObject.tag = "Player";
			}

			public virtual void Blood()
			{
				// Online, every hit spawns the effect. Offline, it spawns only while four or fewer
				// objects tagged Blood exist.
				if (network_flag)
				{
					GameObject.Instantiate(BloodEffect, transform.position, transform.rotation);
					
				}
				else
				{
					GameObject[] bloodObjects = GameObject.FindGameObjectsWithTag("Blood");
					if (bloodObjects.Length <=4)
					{
						GameObject.Instantiate(BloodEffect, transform.position, transform.rotation);
					}
				}
				
			}
			
			public virtual void Damage(float damage)
			{
				
				Debug.Log ("Damage: "+damage);
				
				// Blood plays before the control check, so hits on an uncontrollable character
				// still bleed.
				Blood ();
				
				Debug.Log ("isControllable: "+isControllable);
				
				if(!isControllable) return;
				
				// Each defence level removes 1%, then positive damage is scaled by 0.1. At level
				// 20, 50 damage becomes 40 and then 4. A level above 100 makes damage negative,
				// which skips the scaling and raises hp.
				damage-=damage*level_defence*0.01f;
				if(damage>0) damage*=0.1f;
				
				hp-=damage;
				if(hp<=0) hp=0;
				
				if(hp<=0)
				{
					// Online death increments DEATH_COUNT, stores the ragdoll path as "Players/"
					// plus its name, and asks Master_Join to create it. isControllable is left on.
					if(network_flag)
					{
						CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("DEATH_COUNT", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("DEATH_COUNT")+1);
						
						GameObject masterJoin = GameObject.Find("Master_Join");
						
						CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("RAGDOLL_NAME", "Players/" + ragdoll.gameObject.name);
						
						if(masterJoin) masterJoin.SendMessage("Network_Create_Ragdoll", gameObject, SendMessageOptions.DontRequireReceiver);
					}
					else
					{
						// Offline death turns control off first, so movement, regeneration and
						// further damage stop, then tells the camera the game is over.
						isControllable=false;
						Camera.main.SendMessage("Set_GameOver", true, SendMessageOptions.DontRequireReceiver);
						
						if(ragdoll)
						{
							GameObject ragdollObject = (GameObject)GameObject.Instantiate(ragdoll, transform.position, transform.rotation);
							
							ragdollObject.tag="Player";
							
							if(!string.IsNullOrEmpty(wolf_Texture))
							{
								// When a texture name is set, the ragdoll must have a
								// LoadResources component among its children.
								ragdollObject.GetComponentInChildren<LoadResources>().ChangeTexture(wolf_Texture);
							}
							
							// The ragdoll replaces this object. Without a ragdoll, the death
							// animation plays on the object, which stays in place.
							UnityEngine.Object.Destroy(gameObject);
						}
						else _animation.CrossFade(deathAnimation.name);
						
					}
				}
			}
			
			public virtual void OnApplicationPause(bool pause)
			{
			}
			
			public virtual void OnApplicationQuit()
			{
				EndTime();
			}
			
			public virtual void EndTime()
			{
				
			}
			
			public virtual void CheckTime()
			{
				
			}
			
			public virtual void Hunting(Collider other)
			{
				
			}
			
			/// <summary>
			/// Zeroes five saved time, life and hunger counters.
			/// </summary>
			public virtual void Init_Date()
			{
				PlayerPrefs.SetInt ("DATETIME_HOUR",0);
				PlayerPrefs.SetInt ("DayOfYear",0);
				PlayerPrefs.SetInt ("WOLF_LIFE", 0);
				PlayerPrefs.SetInt ("PLAYER_LIFE", 0);
				PlayerPrefs.SetInt ("PLAYER_HUNGRY", 0);
			}
			
			public virtual void Set_GameUI()
			{
				
			}
			
			public virtual void FixedUpdate()
			{
			}
			
			public virtual void OnTriggerEnter(Collider other)
			{
				
			}
			
			public virtual void OnTriggerStay(Collider other)
			{
			}
			
			public virtual void OnTriggerExit(Collider other)
			{
				
			}
			
			public virtual void AttackON()
			{
				
			}
			
			public virtual void AttackOFF()
			{
				
			}
			
			public virtual void ShowPoint(int point)
			{
				
			}

			public virtual void AddFloatingText(Vector3 pos, string text, Color color)
			{
				
				if(FloatingText)
				{
					
				}
			}
			
			public virtual void AddFloatingText(Vector3 pos, string text)
			{
				
			}
			
			/// <summary>
			/// Adds heal, capped at hpmax. A negative value is not floored at 0.
			/// </summary>
			public virtual void Set_HP(float heal)
			{
				hp+=heal;
				if(hp>hpmax) hp=hpmax;
			}
			
			public virtual void Set_AutoHP()
			{
				
				if(!isControllable) return;
				
				if(_characterState==CharacterState.Death) return;
				
				// At full health the timer pauses without being reset. If 6 s had built up, the
				// next tick comes 4 s after hp next drops.
				if(hp>=hpmax) return;
				
				autoHP_deltaTime+=Time.deltaTime;
				if(autoHP_deltaTime>=autoHp_Time)
				{
					autoHP_deltaTime=0;
					hp+=autoHP;
					if(hp>hpmax) hp=hpmax;
				}
			}
			
			public virtual void Set_StateIDLE()
			{
				_characterState=CharacterState.Idle;
				
				_animation.CrossFade(idleAnimation.name);
			}
			
			public virtual void Set_isControllable(bool flag)
			{
				isControllable = flag;
			}
			
			public virtual void PlayHowl()
			{
				
			}
			
			/// <summary>
			/// Returns the signed yaw, in degrees, from local forward to the target without turning
			/// the transform. A target straight to the right gives 90; one behind and to the left
			/// gives about -135.
			/// </summary>
			public virtual float RotateTowardsPosition(Vector3 targetPos, float rotateSpeed)
			{
				Vector3 relativePos = transform.InverseTransformPoint(targetPos);
				return Mathf.Atan2 (relativePos.x, relativePos.z)*Mathf.Rad2Deg;
			}
			
			public virtual void SetRun_Walk()
			{
				// Flips run_walk_flag on each call.
				if(run_walk_flag) run_walk_flag=false;
				else run_walk_flag=true;
			}
	}
