/*
 * Splits the wyvern between Photon clients: the master client runs the AI in Attack_Animals_Wyvern
 * and streams its state, and the other clients disable the AI and copy pose, animation, health and
 * state from the stream. Start picks the role, and Update switches roles when the master changes.
 * On receivers, state changes also drive the sounds that the AI would otherwise play.
 */
using UnityEngine;

[System.Serializable]
public class Attack_Animals_Wyvern_Remote : MonoBehaviour {
	public PhotonView  _PhotonView;
	/// <summary>
	/// Set by the first received packet; until then Update does not interpolate and no blood is
	/// shown.
	/// </summary>
	private bool first_flag;
	private Vector3 correctPlayerPos = Vector3.zero;
	private Quaternion correctPlayerRot = Quaternion.identity;
	public Attack_Animals_Wyvern attack_Animals;
	/// <summary>
	/// Role this instance last configured; Update compares it with PhotonNetwork.isMasterClient to
	/// detect a master handover.
	/// </summary>
	private bool isMaster;
	private float health;//체력
	public Effect_Sound effect_Sound;
	/// <summary>
	/// Allows one sound per state entry; cleared when a received state differs from the last one.
	/// </summary>
	private bool effect_Sound_Flag;
	private bool effect_Sound_Flag_Temp;
	private Monster_States_Wyvern monster_States;
	
	public void Start() {
				if (PhotonNetwork.isMasterClient) Set_Server();
		else Set_Client();
		effect_Sound = (Effect_Sound)GetComponent(typeof(Effect_Sound));
	}
	
	public void Set_Server() {
		isMaster = true;
		attack_Animals.isControll = true;
		rigidbody.useGravity = true;
		attack_Animals.body_collider.isTrigger = false;
		
		// Mirrors what the AI set for the current state, so a new master that takes over
		// mid-flight keeps gravity off only while Flying_Target and keeps player collisions off
		// through landing.
		if(attack_Animals.monster_States == Monster_States_Wyvern.Flying_Target) rigidbody.useGravity = false;
		else rigidbody.useGravity = true;
		
		if(attack_Animals.monster_States == Monster_States_Wyvern.Flying_Target || attack_Animals.monster_States == Monster_States_Wyvern.Legs_to_Landing){
			Physics.IgnoreLayerCollision(this.gameObject.layer, LayerMask.NameToLayer("Player"), true);
			Physics.IgnoreLayerCollision(this.gameObject.layer, LayerMask.NameToLayer("Player_1"),true);
			Physics.IgnoreLayerCollision(this.gameObject.layer, LayerMask.NameToLayer("Player_2"),true);
			Physics.IgnoreLayerCollision(this.gameObject.layer, LayerMask.NameToLayer("Player_3"),true);
		}
		// The master keeps animating when off screen, because the state checks poll IsPlaying and
		// clip time.
		this.animation.cullingType = AnimationCullingType.AlwaysAnimate; 
	}
	
	public void Set_Client() {
		isMaster = false;
		attack_Animals.isControll = false;
		// As a trigger with no gravity, the copy does not push players or fall away from streamed
		// positions.
		attack_Animals.body_collider.isTrigger = true;
		rigidbody.useGravity = false;
		this.animation.cullingType = AnimationCullingType.BasedOnRenderers;
	}
	
	public void Update() {
		if(!PhotonNetwork.isMasterClient) {
			if(first_flag == true) {
				if(!isMaster){
					// Moves part way each frame toward the last received pose: position at
					// 5*deltaTime, rotation at 10*deltaTime.
					transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 5);
					transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 10);
				}else if(isMaster == true) Set_Client();	
			}
		}else{
			if(!isMaster) Set_Server();
			// Only the master destroys, through PhotonNetwork, so the removal reaches all clients.
			if(transform.position.y < -100)PhotonNetwork.Destroy(this.gameObject);//지형지물에서 못나오는 몬스터는 사라지도록 처리
		}
	}
	
	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){
		if (stream.isWriting) {
			// Receivers read these values in this exact order; any change here must be matched in
			// the reading branch below.
			stream.SendNext(attack_Animals.check_time);
    			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);
			stream.SendNext(animation.clip.name);
			stream.SendNext(animation[animation.clip.name].speed);
			stream.SendNext(attack_Animals.health);
			stream.SendNext(attack_Animals.monster_States);
			stream.SendNext(attack_Animals.attack_type);
			stream.SendNext(attack_Animals.fly_target);
			stream.SendNext(attack_Animals.target_flying_Attack);
			
			stream.SendNext(attack_Animals.idleAnimation_type);
		}else{
			if(attack_Animals == null || effect_Sound == null)return;
			// Once the wyvern is dead locally, later packets are ignored.
			if(attack_Animals.monster_States == Monster_States_Wyvern.Death)return;
			
			attack_Animals.check_time = (float)stream.ReceiveNext();
			correctPlayerPos = (Vector3)stream.ReceiveNext();
			correctPlayerRot = (Quaternion)stream.ReceiveNext();
			string _clip = (string)stream.ReceiveNext();
			float _speed =  (float)stream.ReceiveNext();
			attack_Animals.Set_Animation(_clip,_speed);
			float _health =  (float)stream.ReceiveNext();
			// A drop in health since the previous packet shows blood; the first packet only
			// records the value.
			if(first_flag && health > _health)attack_Animals.Blood();//체력이 감소, 혈흔을 보여줌
			health = _health;
			attack_Animals.health = health;
			attack_Animals.monster_States = (Monster_States_Wyvern)stream.ReceiveNext();
			attack_Animals.attack_type = (int)stream.ReceiveNext();
			attack_Animals.fly_target = (Vector3)stream.ReceiveNext();
			attack_Animals.target_flying_Attack = (Vector3)stream.ReceiveNext();
			attack_Animals.idleAnimation_type = (int)stream.ReceiveNext();
			if(!first_flag){
				first_flag = true;
				// The first packet snaps the pose so that interpolation does not start from the
				// initial placement.
				transform.position = correctPlayerPos;
				transform.rotation = correctPlayerRot;
			}
			
			if(monster_States != attack_Animals.monster_States){
				effect_Sound.Effect_Sound_Stop();
				effect_Sound_Flag = false;
			}
			
			monster_States = attack_Animals.monster_States;
			if(attack_Animals.monster_States == Monster_States_Wyvern.Death){
				attack_Animals.Death();
			}else if(attack_Animals.monster_States == Monster_States_Wyvern.Flying_Target ){//날아갈때
				if(!effect_Sound_Flag){
					effect_Sound_Flag = true;
					effect_Sound.Effect_Sound_Play(0,true);
				}
			}else if(attack_Animals.monster_States == Monster_States_Wyvern.Idle){
				if(!effect_Sound_Flag){
					effect_Sound_Flag = true;
					if(attack_Animals.idleAnimation_type == 0)effect_Sound.Effect_Sound_Play(1,false);
					else effect_Sound.Effect_Sound_Play(2,false);
				}
			}else if(attack_Animals.monster_States == Monster_States_Wyvern.Attack){
				if(!effect_Sound_Flag){
					effect_Sound_Flag = true;
					if(attack_Animals.attack_type == 1 || attack_Animals.attack_type == 2)effect_Sound.Effect_Sound_Play(3,false);
					else if(attack_Animals.attack_type == 0 || attack_Animals.attack_type == 3)effect_Sound.Effect_Sound_Play(4,false);
				}
			}
		}
	}
}
