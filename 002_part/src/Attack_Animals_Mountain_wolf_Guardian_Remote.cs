/*
 * Keeps a networked mountain wolf guardian in step over Photon. The owning client streams its
 * timer, pose, current clip and speed, health, status and attack type. Other copies ease toward
 * the received pose in Update, and OnPhotonSerializeView replays from the received status the
 * animation, bleeding, death, sounds and camera shake. The packet reader relies on the components
 * that Start caches. Each status change resets the one-shot sound, shake and jump flags, so each
 * status plays its effects once.
 */
using UnityEngine;

[System.Serializable]
public class Attack_Animals_Mountain_Wolf_Guardian_Remote : MonoBehaviour {
    private PhotonView _PhotonView;
    /// <summary>
    /// Set after the first received packet. Until then no hit is inferred from health, and the pose
    /// snaps instead of easing.
    /// </summary>
    private bool first_flag = false;

    private Vector3 correctPlayerPos = Vector3.zero;
    private Quaternion correctPlayerRot = Quaternion.identity;
    private Attack_Animals_Mountain_Wolf_Guardian attack_Animals;
    private bool isMaster = false;

    /// <summary>
    /// Health from the previous packet, compared with the next one to detect damage.
    /// </summary>
    private float health;

    // Start
    public virtual void Start()
    {
        _PhotonView = GetComponent<PhotonView>();
        attack_Animals = GetComponent<Attack_Animals_Mountain_Wolf_Guardian>();
        // Until the first packet, a remote copy eases toward where it was spawned.
        correctPlayerPos = transform.position;
        correctPlayerRot = transform.rotation;

        // Only the owner drives the wolf logic; other copies just mirror it with isControll false.
        if (_PhotonView.isMine) {
            isMaster = true;
            attack_Animals.isControll = true;
        }else {
            attack_Animals.isControll = false;
        }

        effect_Sound = gameObject.GetComponent<Effect_Sound>();
        cameraShake = GameObject.FindWithTag("CameraShake");
    }

    public virtual void Update()
    {
        if (!_PhotonView.isMine)
        {
            // Lerp by deltaTime*5 closes a fixed share of the remaining gap each frame, about 8%
            // at 60 fps (1/60*5), which smooths motion between packets. Rotation uses 10, about
            // 17%.
            this.transform.position = Vector3.Lerp(this.transform.position, this.correctPlayerPos, Time.deltaTime *  5);
            this.transform.rotation = Quaternion.Lerp(this.transform.rotation, this.correctPlayerRot, Time.deltaTime * 10);
        }else {
            // Covers ownership that arrives after Start: this copy takes control on the first
            // frame it becomes the owner.
            if(!isMaster){
                isMaster = true;
                attack_Animals.isControll = true;
            }
        }
    }

    // 애니메이션 전송 - 마스터 서버
    public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // The reader must pull these eight values in this exact order, since ReceiveNext reads
        // them by position.
        if (stream.isWriting)
        {
            stream.SendNext(attack_Animals.check_time);
            stream.SendNext(this.transform.position);
            stream.SendNext(this.transform.rotation);
            stream.SendNext(this.animation.clip.name);
            stream.SendNext(this.animation[this.animation.clip.name].speed);
            stream.SendNext(attack_Animals.health);
            stream.SendNext(attack_Animals.status);
            stream.SendNext(attack_Animals.attack_type);
        }
        else{
            if(attack_Animals == null)
                return;
            if (attack_Animals.status == -99)    //이미 사망한 상태이면 갱신을 멈춤
                return;

            attack_Animals.check_time = (float)stream.ReceiveNext ();

            this.correctPlayerPos = (Vector3)stream.ReceiveNext();
            this.correctPlayerRot = (Quaternion)stream.ReceiveNext();

            var animationName = (string)stream.ReceiveNext ();
            var animationSpeed = stream.ReceiveNext ();

            this.animation [animationName].speed = (float)animationSpeed;

            // The jump start clip is cross-faded only once per status, so repeated packets don't
            // restart it. jumpAnimation_flag is cleared when the status changes.
            if(animationName == attack_Animals.jump_Start_Animation.name)
            {
                if(!jumpAnimation_flag)
                {
                    jumpAnimation_flag = true;
                    this.animation.CrossFade(animationName);
                }
            }else{
                this.animation.CrossFade(animationName);
            }

            float health_Temp = (float)stream.ReceiveNext ();
            // A drop since the last packet calls Blood, e.g. 100 then 80. The first packet only
            // records the value.
            if (first_flag == true) { 
                if (health > health_Temp) {
                    attack_Animals.Blood ();
                }
            }
            health = health_Temp;
            attack_Animals.health = health;

            attack_Animals.status = (int)stream.ReceiveNext();
            attack_Animals.attack_type = (int)stream.ReceiveNext ();

            //최초 1회 동기화 완료시
            if (first_flag == false) { 
                first_flag = true;
                // The first packet snaps the copy to the real pose instead of gliding there from
                // the spawn point.
                this.transform.position = this.correctPlayerPos;
                this.transform.rotation = this.correctPlayerRot;
            }

            // status holds the previous packet's status. Any change stops the current sound and
            // rearms the sound, shake and jump flags.
            if(status != attack_Animals.status)
            {
                effect_Sound.Effect_Sound_Stop();
                effect_Sound_Flag = false;
                Start_Shake_flag = false;
                jumpAnimation_flag = false;
            }
            status = attack_Animals.status;

            // Death starts once, because the next packet returns early at the -99 check above.
            if(attack_Animals.status == -99)  // 몬스터 죽음
            {
                StartCoroutine(attack_Animals.Death());
            }else if(attack_Animals.status == 1) // 찾는중
            {
                // effect_Sound_Flag makes each status play its sound once rather than on every
                // packet.
                if(!effect_Sound_Flag)
                {
                    effect_Sound_Flag = true;
                    effect_Sound.Effect_Sound_Play(0,false);
                    cameraShake.SendMessage("Start_Shake",SendMessageOptions.DontRequireReceiver);
                }
            }else if(attack_Animals.status == 2 || attack_Animals.status == 7) // 이동중 // 타겟에게 이동
            {
                if(!effect_Sound_Flag)
                {
                    effect_Sound_Flag = true;
                    effect_Sound.Effect_Sound_Play(1,false);
                }
            }else if(attack_Animals.status == 3) // 따라감 // 애니메이션끝나고 따라감
            {
                if(!effect_Sound_Flag)
                {
                    effect_Sound_Flag = true;
                    effect_Sound.Effect_Sound_Play(5,false);
                }
            }else if(attack_Animals.status == 5) // 탐지완료
            { 
                if(!effect_Sound_Flag)
                {
                    effect_Sound_Flag = true;
                    effect_Sound.Effect_Sound_Play(2,true);
                }
            }else if(attack_Animals.status == 6) // 공격중
            {  
                if (!effect_Sound_Flag)
                {
                    effect_Sound_Flag = true;
                    effect_Sound.Effect_Sound_Play(3,false);
                }
                // While a shake is active, it is rearmed when the attack clip time reads 0.
                if(Start_Shake_flag)    //카메라 흔들림시
                {
                        if(attack_Animals.attack_type == 1)
                        {
                                if(this.animation[animationName.ToString()].time == 0) // 애니메이션 끝나면
                                {      
                                    Start_Shake_flag = false;   
                                }
                        }else if(attack_Animals.attack_type == 5)
                        {
                                if(this.animation[animationName.ToString()].time == 0) // 애니메이션 끝나면
                                {      
                                    Start_Shake_flag = false;   
                                }
                        }
                }
                if(!Start_Shake_flag)   //카메라 흔들리지 않을시
                {
                        if(attack_Animals.attack_type == 1) // 공격타입에 따라서
                        {
                                var clip_time = this.animation[animationName.ToString()].time;
                                // Type 1 shakes at half the clip, e.g. 1.0 s into a 2 s clip. Type
                                // 5 below shakes at a fifth, 0.4 s.
                                if( clip_time >= this.animation[animationName.ToString()].length/2 ) // 일정 프레임 이상 넘어가면
                                {      
                                    Start_Shake_flag = true;
                                    cameraShake.SendMessage("Start_Shake",SendMessageOptions.DontRequireReceiver);
                                    effect_Sound.Effect_Sound_Play(0,false);
                                    
                                }
                        }else if(attack_Animals.attack_type == 5) // 공격타입에 따라서
                        {
                                var clip_time = this.animation[animationName.ToString()].time;
                                if( clip_time >= this.animation[animationName.ToString()].length/5 ) // 일정 프레임 이상 넘어가면
                                {      
                                    Start_Shake_flag = true;
                                    cameraShake.SendMessage("Start_Shake",SendMessageOptions.DontRequireReceiver);
                                    effect_Sound.Effect_Sound_Play(0,false);
                                }
                        }
                }
            }  
        }
    }

    /// <summary>
    /// Cached in Start; these effect fields are used only by the packet reader.
    /// </summary>
    private Effect_Sound effect_Sound;
    private bool effect_Sound_Flag = false;
    private bool effect_Sound_Flag_Temp = false;
    /// <summary>
    /// Status from the previous received packet, used to detect changes.
    /// </summary>
    private int status;

    private GameObject cameraShake;
    private bool Start_Shake_flag = false;
    private bool jumpAnimation_flag = false;
}
