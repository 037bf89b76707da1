using UnityEngine;
using System.Collections;

[System.Serializable]
public class Attack_Animals_Gorilla_KingKong_Remote : MonoBehaviour
{
	// 플레이어 PhotonView 연결
	public PhotonView _PhotonView;

	// correct..
	private bool first_flag;
	private Vector3 correctPlayerPos = Vector3.zero;
	private Quaternion correctPlayerRot = Quaternion.identity;

	// 게임 컨트롤러 연결
	public Attack_Animals_Gorilla_KingKong attack_Animals;
	private bool isMaster;

	// MonsterHp 에서 값 받아옴.
	private float health;

	// ==== 사운드 ======
	public Effect_Sound effect_Sound;
	private bool effect_Sound_Flag;
	private bool effect_Sound_Flag_Temp;
	// otherPlayer에서 사용
	private Monster_States_Gorilla monster_States;

	// Player2용 CameraShake
	private GameObject cameraShake;
	private bool Start_Shake_flag;

	public void Start ()
	{
		if(PhotonNetwork.isMasterClient)
			Set_Server();
		else
			Set_Client();

		// This overrides whatever was assigned in the inspector, and a null result makes every
		// received packet return early.
		effect_Sound = (Effect_Sound)gameObject.GetComponent(typeof(Effect_Sound));
		cameraShake = GameObject.FindWithTag("CameraShake");
	}

	// 마스터일때
	public void Set_Server()
	{
		isMaster = true;
		attack_Animals.isControll = true;
		
		// 움직임
		rigidbody.useGravity = true;
		// body_collider
		attack_Animals.body_collider.isTrigger = false;
		// culling
		animation.cullingType = AnimationCullingType.AlwaysAnimate;
	}

	// 마스터가 아닐때
	public void Set_Client()
	{
		isMaster = false;
		attack_Animals.isControll = false;

		// body_collider
		attack_Animals.body_collider.isTrigger = true;
		// culling
		rigidbody.useGravity = false; 
		animation.cullingType = AnimationCullingType.BasedOnRenderers;
	}

	// Update is called once per frame
	public void Update ()
	{
		// Master status is checked every frame so a client promoted after a host leaves takes over
		// physics and control.
		if(PhotonNetwork.isMasterClient)
		{
			if( !isMaster )
				Set_Server();

			// Death, Destroy
			if(transform.position.y < -100)
				PhotonNetwork.Destroy(gameObject);
		}
		else
		{
			// Smoothing waits for the first packet, otherwise the monster would drift toward the
			// zero position.
			if(first_flag == true)
			{
				if( !isMaster )
				{
					// Lerp with deltaTime*5 closes about 8% of the gap per frame at 60 fps, so
					// position trails the host and never lands exactly on it.
					transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 5 );
					transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 10);
				}
				else
				if(isMaster == true)
					Set_Client();
			}
		}
	}

	// photonView의 observe를 다른것으로 설정(Monster_Others : PhotonTransformView)
	// Send, Receive.
	public void OnPhotonSerializeView ( PhotonStream stream, PhotonMessageInfo info  )
	{
		// 몬스터는 Player가 존재하지 않아도 움직인다.
		// 그렇기에 Send, Receive는 처리하지만 [값의 변경]은 처리하지 않는다.
		if(stream.isWriting){

			// 전달해줄 내용
			stream.SendNext(attack_Animals.check_time);
			// Receivers read these values with ReceiveNext in exactly this order, so any change
			// here must be made on both sides together.
			stream.SendNext(this.transform.position);
			stream.SendNext(this.transform.rotation);
			// 재생하는 클립이름
			stream.SendNext(animation.clip.name);
			stream.SendNext(animation[animation.clip.name].speed);
			// 체력
			stream.SendNext(attack_Animals.health);
			// 몬스터 상태
			stream.SendNext(attack_Animals.monster_States);
			// Flag
			stream.SendNext(attack_Animals.attack_type);
			stream.SendNext(attack_Animals.idleAnimation_type);
			stream.SendNext(attack_Animals.eat_time_check);
		}
		else{
			// Getting 받아오는 값
			// Client..
			
			// Guard..
			if(attack_Animals == null || effect_Sound == null)
				return;
			
			// Once Death is reached locally the stream is no longer read, so later packets cannot
			// pull the monster out of Death.
			if(attack_Animals.monster_States == Monster_States_Gorilla.Death)
				return;
			
			// Casts must match the sent types in order; a mismatch throws here and leaves the rest
			// of the stream unread.
			attack_Animals.check_time = (float)stream.ReceiveNext();
			this.correctPlayerPos = (Vector3)stream.ReceiveNext();
			this.correctPlayerRot = (Quaternion)stream.ReceiveNext();
			
			string getClipName = (string)stream.ReceiveNext();
			float getClipSpeed = (float)stream.ReceiveNext();
			
			attack_Animals.Set_Animation(getClipName, getClipSpeed);

			// enemy_hp
			float getHp = (float)stream.ReceiveNext();
			
			// 최초 처리정책
			if(first_flag && health > getHp)
				attack_Animals.Blood();
			// Bleeding only plays on a drop after the first packet, so joining mid-fight against a
			// wounded monster shows no hit.
			health = getHp;
			attack_Animals.health = health;
			
			// 몬스터의 상태
			attack_Animals.monster_States = (Monster_States_Gorilla)stream.ReceiveNext();
			attack_Animals.attack_type = (int)stream.ReceiveNext();
			attack_Animals.idleAnimation_type = (int)stream.ReceiveNext();
			attack_Animals.eat_time_check = (float)stream.ReceiveNext();
			
			// 최초 변경시 기본포지션 및 총.
			if( !first_flag ){
				first_flag = true;
				
				// The first packet snaps straight to the host pose; lerping from the spawn point
				// would visibly slide the monster across the map.
				this.transform.position = this.correctPlayerPos;
				this.transform.rotation = this.correctPlayerRot;
			}
			
			// 몬스터의 상태 변경 처리
			// remote Check
			if(monster_States != attack_Animals.monster_States)
			{
				// Any state change cuts the looping sound and clears the flags so the sound of the
				// new state can start once.
				effect_Sound.Effect_Sound_Stop();
				effect_Sound_Flag = false;
				Start_Shake_flag = false;
			}
			
			// otherPlayer_Temp 정보를 지속적으로 남겨둠으로서
			// 몬스터 ui 변경 처리 할 때 { } 부분의 1회 실행을 했는지 안했는지 체크.
			// 멀티는 monster_States 값을 변경시킬 때 { } 만 1회 실행되는 것이 아니라
			// monster_States 값이 1로 유지되면 연속으로 실행할 수 있기 때문이다.
			monster_States = attack_Animals.monster_States;
			
			// remote
			if(attack_Animals.monster_States == Monster_States_Gorilla.Death)
			{
				StartCoroutine(attack_Animals.Death());
			}
			else if(attack_Animals.monster_States == Monster_States_Gorilla.Idle)
			{
				if( !effect_Sound_Flag )
					StartCoroutine(idle_sound());
			}
			else if(attack_Animals.monster_States == Monster_States_Gorilla.Attack)
			{
				if( !effect_Sound_Flag )
				{
					effect_Sound_Flag = true;
					effect_Sound.Effect_Sound_Play(5, false);
					// The shake only fires if the monster is still attacking 1.3 seconds later.
					StartCoroutine(Start_Shake(1.3f));
				}				
			}
			else if(attack_Animals.monster_States == Monster_States_Gorilla.Eating)
			{
				if( !effect_Sound_Flag )
				{
					effect_Sound_Flag = true;
					effect_Sound.Effect_Sound_Play(4, true);
				}				
			}
		}
	}

	public IEnumerator idle_sound()
	{
		// idle animation이 1회실행이 아니라 계속 사운드가 반복 실행되는 것을 방지
		effect_Sound_Flag = true;
		// Type 0 waits one second and skips the sound if the state left Idle meanwhile; other
		// types play at once.
		if(attack_Animals.idleAnimation_type == 0)
		{
			yield return new WaitForSeconds(1);
			if(attack_Animals.monster_States == Monster_States_Gorilla.Idle)
				effect_Sound.Effect_Sound_Play(1, false);
		}
		else
		{
			effect_Sound.Effect_Sound_Play(2, false);
		}
	}

	public IEnumerator Start_Shake(float delay)
	{
		Start_Shake_flag = true;
		yield return new WaitForSeconds(delay);

		// A state change during the delay cancels both the shake and its sound.
		if(attack_Animals.monster_States != Monster_States_Gorilla.Attack) yield break;

		// DontRequireReceiver means a missing Start_Shake handler raises no error, but a scene
		// with no CameraShake tag leaves cameraShake null and this call throws.
		cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);
		effect_Sound.Effect_Sound_Play(0, false);
	}
}
