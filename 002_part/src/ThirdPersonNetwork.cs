/*
 * Synchronizes a Photon-networked animal driven by ThirdPersonController. Awake splits owner from
 * remote copies. The owner keeps control, sets up the HUD, camera and buttons, and stores its
 * layer name in ObscuredPrefs. Remote copies disable the controller, lose their
 * CharacterController, and are tagged OurWolf or EnemyWolf by comparing their layer with that
 * stored name. OnPhotonSerializeView writes the owner's state, health, pose, scale and animation
 * in a fixed order and reads them back in the same order on remotes, whose Update eases toward the
 * received pose. script_loaded_flag, set at the end of Awake, keeps serialization out until setup
 * has finished.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class ThirdPersonNetwork : Photon.MonoBehaviour
{
	public ThirdPersonController controllerScript;

		/// <summary>
		/// Last received position. Update eases toward it, and it is applied directly on the first
		/// packet or on a position reset.
		/// </summary>
		private Vector3 correctPlayerPos = Vector3.zero;

		private Quaternion correctPlayerRot = Quaternion.identity;

		private int attack_animation_cur;

		/// <summary>
		/// hp from the previous packet; a drop below it triggers a blood effect on the remote copy.
		/// </summary>
		private float temp_hp;

		private bool attackEffect_flag;

		private PlayerSound playerSound;

		private bool first_flag;

		/// <summary>
		/// The owner sends this once as true and then clears it. A remote receiving true snaps
		/// straight to the received pose instead of easing.
		/// </summary>
		private bool position_Reset;

		private bool howl_flag;

		private bool eat_flag;

	private int effect_wolf_fire_flag;

	/// <summary>
	/// Clip name from the previous packet, used to play attack and howl sounds only when the clip
	/// changes.
	/// </summary>
	private string animation_temp;
	
	public Vector2 camera_distance;
	
	private bool script_loaded_flag;

	public virtual void Awake()
	{
		controllerScript = (ThirdPersonController)GetComponent(typeof(ThirdPersonController));
		playerSound=(PlayerSound)GetComponent(typeof(PlayerSound));

		
		
		// Starting at hpmax keeps an early packet from reading as damage.
		temp_hp=controllerScript.hpmax;
		// Control starts off for every copy; only the owner regains it, through CheckTerrain.
		controllerScript.isControllable=false;	
		gameObject.SendMessage("Set_Audio_Distance",controllerScript.size_grade,SendMessageOptions.DontRequireReceiver);
		if(photonView.isMine){
			controllerScript.enabled = true;
			CheckTerrain();
			// The character HUD is switched on only when no map, info or notice popup is open.
			if(!Check_Popup()) Camera.main.SendMessage("CharacterHUD_SetOnOff", true, SendMessageOptions.DontRequireReceiver);
			
			GameObject gameUI_button_attack=GameObject.Find("Button Attack");
			
			if(gameUI_button_attack) gameUI_button_attack.SendMessage("SetTarget",gameObject, SendMessageOptions.DontRequireReceiver);
			
			effect_wolf_fire_flag = ObscuredPrefs.GetInt("EFFECT_WOLF_FIRE");
			if(effect_wolf_fire_flag==0) effect_wolf_fire_flag=1;
			
			if(PhotonNetwork.isMasterClient)
			{
				GameObject mainView = GameObject.Find("Admob");
				if(mainView) mainView.SendMessage("DestroyBannerView",  SendMessageOptions.DontRequireReceiver);
			}
			
			Camera.main.SendMessage("Set_Distance", camera_distance, SendMessageOptions.DontRequireReceiver);
			
			// Stores the owner's layer name, so remote copies created later can compare their
			// layer with it.
			ObscuredPrefs.SetString("USER_WOLF_LAYER",LayerMask.LayerToName(gameObject.layer));
			
			// The owned character animates even off screen; remote copies animate only when their
			// renderers are visible.
			controllerScript._animation.cullingType=AnimationCullingType.AlwaysAnimate;
			
			GameObject go = GameObject.FindWithTag("Button_Pet");
			if (go) {
				// START_CHARACTER is read as 1-based and the pet flags as 0-based. A
				// START_CHARACTER of 3 reads PET_FLAG_2, and a value of 0 or below hides the pet
				// button.
				int start_character = ObscuredPrefs.GetInt("START_CHARACTER") - 1;
				int value = ObscuredPrefs.GetInt("PET_FLAG_" + start_character);
				if (value <= 0)
					go.SetActive(false);
			}
			
			// An owner on the Animal layer retags every other networked character relative to
			// itself.
			if(LayerMask.LayerToName(gameObject.layer)=="Animal")
				Reset_Tag_Animal();
		}
		else
		{
			controllerScript.enabled = false;
			
			string user_wolf_layer = ObscuredPrefs.GetString("USER_WOLF_LAYER");
			if(LayerMask.LayerToName(gameObject.layer)==user_wolf_layer)
				gameObject.tag = "OurWolf";
			else
				gameObject.tag = "EnemyWolf";
			
			Debug.Log("Dinos Online Map PVP: "+Application.loadedLevelName.CompareTo("Dinos Online Map PVP"));
			
			// In the named PVP scene every remote copy is an enemy, whatever its layer.
			if(Application.loadedLevelName.CompareTo("Dinos Online Map PVP")==0)
			gameObject.tag = "EnemyWolf";
			
			Debug.Log("gameObject.tag : "+gameObject.tag);
			
			CharacterController cc = (CharacterController)GetComponent(typeof(CharacterController));
			
			// Without a CharacterController, a remote copy's position comes only from the network
			// easing in Update.
			if(cc) UnityEngine.Object.DestroyImmediate(cc);
			
			// Appends the view ID, so "Wolf(Clone)" with ID 1001 becomes "Wolf(Clone)1001".
			gameObject.name+= photonView.viewID;
			
			
			controllerScript._animation.cullingType=AnimationCullingType.BasedOnRenderers;
		}
		
		// Runs after the tags above, so its raid or desert-scene settings override them.
		Set_Player_Family();
		
		script_loaded_flag=true;
	}
	
	public virtual void Set_Player_Family()
	{
		Debug.Log("gameObject.tag : "+gameObject.tag);
		
		int raidBossFlag = ObscuredPrefs.GetInt("RAID_BOSS_FLAG");
		
		Debug.Log("RAID_BOSS_FLAG: "+raidBossFlag);
		
		bool castle_test_flag=false;
		if(Application.loadedLevelName.CompareTo("Dinos Online Map Desert")==0) 
			castle_test_flag=true;
		
		
		// In a raid or the named desert scene, remote copies become OurWolf and every copy, the
		// owner included, moves to the Player layer.
		if(raidBossFlag>0 || castle_test_flag==true)
		{
			if(!photonView.isMine)
			gameObject.tag = "OurWolf";
			gameObject.layer = LayerMask.NameToLayer("Player");
		}
	}
	
	public virtual void Reset_Tag_Animal()
	{
		Debug.Log("gameObject.layer: "+gameObject.layer);
		
		ThirdPersonNetwork[] controllers = (ThirdPersonNetwork[])UnityEngine.Object.FindObjectsOfType(typeof(ThirdPersonNetwork));
		
		Debug.Log ("controllers: "+controllers.Length);
		
		foreach (ThirdPersonNetwork controller in controllers) {
			
			Debug.Log("controller.gameObject: "+controller.gameObject);
			Debug.Log("controller.gameObject.layer: "+controller.gameObject.layer);
			// Objects tagged Player are skipped; every other copy becomes OurWolf when its layer
			// equals this object's layer, and EnemyWolf otherwise.
			if (controller.gameObject.tag == "Player") {
				continue;
			}
			
			Debug.Log("controller.gameObject.layer: "+controller.gameObject.layer);
			
			if(gameObject.layer == controller.gameObject.layer)
				controller.gameObject.tag = "OurWolf";
			else
				controller.gameObject.tag = "EnemyWolf";
		}
	}
	
	public virtual bool Check_Popup()
	{
		bool check_result = false;
		
		GameObject popup_go = GameObject.FindWithTag("Popup_Map");
		if (popup_go != null)
			check_result = true;
		
		popup_go = GameObject.FindWithTag("Popup_Info");
		if (popup_go != null)
			check_result = true;
		
		popup_go = GameObject.FindWithTag("Popup_Notice");
		if (popup_go != null)
			check_result = true;
		
		return check_result;
	}
	
	/// <summary>
	/// Gives the owner control and hides the progress panel if one is found.
	/// </summary>
	public virtual void CheckTerrain()
	{
		controllerScript.isControllable=true;
		
		GameObject go = GameObject.Find("Panel_Progress");
		if (go)
			go.SetActive(false);
	}

	public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if(!script_loaded_flag) return;
		
		// Writer and reader must handle the same twelve values in the same order and types;
		// changing one side shifts every later value on the other.
		if(stream.isWriting)
		{
			stream.SendNext(controllerScript._characterState);
			stream.SendNext(controllerScript.attack_animation_cur);
			
			stream.SendNext(controllerScript.hp);
			stream.SendNext(controllerScript.hpmax);
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);
			stream.SendNext(position_Reset);
			
			stream.SendNext(controllerScript.body_size);
			
			stream.SendNext(effect_wolf_fire_flag);
			// Sends the name and speed of the Animation's clip, which remotes cross-fade to
			// through Set_Animation.
			stream.SendNext(controllerScript._animation.clip.name);
			stream.SendNext(controllerScript._animation[controllerScript._animation.clip.name].speed);
			
			stream.SendNext(controllerScript._EFFECT_WOLF_FIRE_EX);
			
			// A reset is sent in one packet only.
			if(position_Reset) position_Reset=false;
		}
		else
		{
			controllerScript._characterState = (CharacterState)stream.ReceiveNext();
			attack_animation_cur= (int)stream.ReceiveNext();

			controllerScript.hp= (float)stream.ReceiveNext();
			controllerScript.hpmax= (float)stream.ReceiveNext();
			
			correctPlayerPos = (Vector3)stream.ReceiveNext();
			correctPlayerRot = (Quaternion)stream.ReceiveNext();
			position_Reset = (bool)stream.ReceiveNext();
			
			Set_Scale((float)stream.ReceiveNext());
			
			object fire_flag = stream.ReceiveNext();
			string animation_clip=(string)stream.ReceiveNext();
			float animation_speed = (float)stream.ReceiveNext();
			
			Set_Animation(animation_clip,animation_speed);
			
			
			// Leaving the eat clip hides the second blood effect.
			if(controllerScript.eatAnimation && animation_temp==controllerScript.eatAnimation.name && animation_temp!=animation_clip && controllerScript.BloodEffect2)
				controllerScript.BloodEffect2.SetActive(false);
			
			if(controllerScript._characterState == CharacterState.Attack)
			{
				if(animation_temp!=animation_clip) playerSound.SetAudioPlay2(0,false,1);
			}
			else if(controllerScript._characterState == CharacterState.howl)
			{
				if(animation_temp!=animation_clip) playerSound.SetAudioPlay(2,false);
			}
			
			animation_temp=animation_clip;
			
			controllerScript._EFFECT_WOLF_FIRE_EX = (int)stream.ReceiveNext();
			
			// The first packet places the copy directly, so it doesn't glide from its spawn point,
			// and takes its hp as the baseline.
			if(!first_flag)
			{
				temp_hp=controllerScript.hp;
				first_flag=true;
				transform.position = correctPlayerPos;
				transform.rotation = correctPlayerRot;
				
			}
			
			// Any hp drop since the last packet shows blood on the remote copy.
			if(temp_hp>controllerScript.hp)
			{
				temp_hp=controllerScript.hp;
				controllerScript.Blood();
				
			}
			temp_hp=controllerScript.hp;
			
			if(position_Reset)
			{
				position_Reset=false;
				transform.position = correctPlayerPos;
				transform.rotation = correctPlayerRot;
			}
			

			// The remaining eat-effect handling needs an eat clip.
			if(!controllerScript.eatAnimation) return;
			
			// The second blood effect stays visible exactly while the eat clip is playing.
			if(controllerScript._animation.IsPlaying(controllerScript.eatAnimation.name))
			{
				if(controllerScript.BloodEffect2)
					controllerScript.BloodEffect2.SetActive(true);
			}
			else
			{
				if(controllerScript.BloodEffect2)
					controllerScript.BloodEffect2.SetActive(false);
			}
		}
	}

	public virtual void Update()
	{
		if(!photonView.isMine)
		{
			// Each frame closes deltaTime×5 of the gap, about 0.083 at 60 fps, so the copy catches
			// up smoothly rather than jumping.
			transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime*5);
			transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime*5);
		}
	}
	
	public virtual void Set_Position_Reset(bool flag)
	{
		position_Reset=flag;
	}
	
	public virtual void Set_Scale(float size)
	{
		// Skips the work when the x scale already matches, and caps the size at 2.3, so 3.0
		// becomes 2.3.
		if(size==transform.localScale.x) return;
		if(size>=2.3f) size=2.3f;
		transform.localScale = new Vector3(size,size,size);
	}
	
	public virtual void Set_Animation(string animation_clip, float animation_speed)
	{
		// The clip name must exist in the Animation component, because the indexer looks it up by
		// name.
		controllerScript._animation[animation_clip].speed=animation_speed;
		controllerScript._animation.CrossFade(animation_clip);
	}
	}
