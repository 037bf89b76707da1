/*
 * Splits one networked wolf between its owning client and remote copies. The owner turns on
 * Pet_Wolf's AI, a solid collider and gravity. Other clients get a trigger collider, no gravity
 * and no AI. OnPhotonSerializeView writes pose, clip, state, grade and fire flag in a fixed order
 * that the reading side consumes in the same order. Remote copies snap to the first snapshot, then
 * smooth toward each later one.
 */
using UnityEngine;

public class Pet_Wolf_Remote : MonoBehaviour
{
	//-------------------------------
	public	PhotonView 		_PhotonView;
	//-------------------------------
	private Vector3 		correctPlayerPos 	= Vector3.zero; 		//We lerp towards this
	private Quaternion 		correctPlayerRot 	= Quaternion.identity;	//We lerp towards this
	//-------------------------------
	private	bool			first_flag;
	
	public	Pet_Wolf		pet_wolf;				//제어 스크립트
	private	float			health;					//체력
	
	private bool			effect_Sound_Flag;		//이펙트 사운드 출력 체크
	private bool			effect_Sound_Flag_Temp;
	
	private	PET_WOLF		pet_state;				//애완동물 상태
	public void Start () 
	{
		//내거일때 제어
		if( _PhotonView.isMine )
		{
			//컨트롤
			pet_wolf.isControll		= true;
			pet_wolf.body_collider.isTrigger = false;
			rigidbody.useGravity	= true;
			
			animation.cullingType 	= AnimationCullingType.AlwaysAnimate;
		}
		else
		{			
			//컨트롤 아님.
			pet_wolf.isControll		= false;
			pet_wolf.body_collider.isTrigger = true;
			rigidbody.useGravity	= false;
			
			animation.cullingType 	= AnimationCullingType.BasedOnRenderers;
		}
	}
	//=======================
	public void Update () 
	{
		if( !_PhotonView.isMine )
		{
			if ( first_flag )
			{
				// Frame-rate-scaled lerps close part of the gap each frame, faster for rotation;
				// they run only after the first snapshot has set a starting pose.
				transform.position 	= Vector3.Lerp( transform.position, correctPlayerPos, Time.deltaTime * 5);
				transform.rotation 	= Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 10);
			}
		}
	}
	
	//=======================
	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting) //본인
        {      
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);
			
			stream.SendNext(animation.clip.name);
            stream.SendNext(animation[animation.clip.name].speed);
			
			stream.SendNext(pet_wolf.pet_state);
			stream.SendNext(pet_wolf.grade);
			
			stream.SendNext(pet_wolf.fire_flag);
        }
        else //원격
        {
			// Returns before reading, so a dead or missing pet ignores the rest of the snapshot.
			if( pet_wolf == null ) return;
			if( pet_wolf.pet_state == PET_WOLF.Death ) return;
			
            // Read order must match the write order above exactly, since values are read back
            // without any names.
            correctPlayerPos = (Vector3)stream.ReceiveNext();
            correctPlayerRot = (Quaternion)stream.ReceiveNext();
			
			string _animation_clip_name = stream.ReceiveNext() as string;
			float _animation_clip_speed = (float)stream.ReceiveNext();
			
			pet_wolf.Set_Animation( _animation_clip_name, _animation_clip_speed);
			
			pet_wolf.pet_state			= (PET_WOLF)stream.ReceiveNext();
			int _grade					= (int)stream.ReceiveNext();
			
			pet_wolf.fire_flag			= (int)stream.ReceiveNext();
			
			pet_wolf.Set_Grade_Data(_grade);
			
			// The first snapshot snaps directly into place so the copy does not slide in from its
			// spawn pose.
			if( !first_flag )
			{
				first_flag		= true;
				transform.position 	= correctPlayerPos;
				transform.rotation 	= correctPlayerRot;
			}
			
			//상태가 다르면 이펙트 사운드 끄도록.
			if( pet_state != pet_wolf.pet_state )
			{
				audio.Stop();
				effect_Sound_Flag 	= false;
			}
			
			pet_state									= pet_wolf.pet_state;
			
			//공격 풀력할때 공격 이펙트 사운드 출력
			if( pet_wolf.pet_state == PET_WOLF.Attack && !effect_Sound_Flag )
			{
				effect_Sound_Flag	= true;
				audio.Play();
			}
        }
    }
	
}
