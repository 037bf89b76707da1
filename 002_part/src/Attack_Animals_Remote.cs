/*
 * Syncs an animal over Photon, with the master client as authority. The master runs physics and
 * streams pose, current clip, speed and health. Other clients mirror it as gravity-free trigger
 * copies that ease toward the last received pose. Set_Server and Set_Client switch the same
 * settings between the two roles, and Update calls them again when the master client changes.
 */
using UnityEngine;

[System.Serializable]
public class Attack_Animals_Remote : MonoBehaviour {
    private PhotonView _PhotonView;
    private bool first_flag = false;

    private Vector3 correctPlayerPos = Vector3.zero;
    private Quaternion correctPlayerRot = Quaternion.identity;
    private Attack_Animals attack_Animals;
    private bool isMaster = false;
    /// <summary>
    /// Assigned in the inspector or found in Start; OnPhotonSerializeView does nothing while it is
    /// null.
    /// </summary>
    public Animation _animation;

    private float health;

    // Start
    public virtual void Start()
    {
        if(_animation == null)
            _animation = GetComponent<Animation>();
        _PhotonView = GetComponent<PhotonView>();
        attack_Animals = GetComponent<Attack_Animals >();
        // Until the first packet, a client copy eases toward where it was spawned.
        correctPlayerPos = transform.position;
        correctPlayerRot = transform.rotation;

        if(PhotonNetwork.isMasterClient)
        {
                Set_Server();
        }else{
                Set_Client();
        }
    }

    public virtual void Set_Server()
    {
        isMaster = true;
        attack_Animals.isControll = true;
        // AlwaysAnimate keeps the authoritative animation advancing even off-screen, so the
        // streamed clip and speed stay current.
        _animation.cullingType = AnimationCullingType.AlwaysAnimate;
        attack_Animals.body_collider.isTrigger = false;
        rigidbody.useGravity = true;
        // Ownership follows the master, so its view is the one that writes the stream.
        _PhotonView.TransferOwnership(PhotonNetwork.masterClient);
    }

    public virtual void Set_Client()
    {
        isMaster = false;
        attack_Animals.isControll = false;
        _animation.cullingType = AnimationCullingType.BasedOnRenderers;
        // A trigger collider without gravity lets the copy follow streamed positions without
        // physics pushing it around.
        attack_Animals.body_collider.isTrigger = true;
        rigidbody.useGravity = false;
    }

    //방장이 join 했을 때.
    public virtual void Update()
    {
        
        if (!PhotonNetwork.isMasterClient) { 
             
             if (!isMaster){
                this.transform.position = Vector3.Lerp(this.transform.position, this.correctPlayerPos, Time.deltaTime * 5);
                this.transform.rotation = Quaternion.Lerp(this.transform.rotation, this.correctPlayerRot, Time.deltaTime * 10);
             }else if(isMaster && first_flag ) {
                    Set_Client();
             }  
        }else{
            // A new master takes authority on its first frame in the role. The master also
            // destroys the animal once it falls below y = -100.
            if(!isMaster)
            {
                Set_Server();
            }

             // 몬스터 좌표 추적
             if(this.transform.position.y < -100)
                    PhotonNetwork.Destroy(this.gameObject);
        }

    }

    // 애니메이션 전송 - 마스터 서버
    public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {   
        if(_animation == null)
            return;
        if(attack_Animals == null)
            return;

        if (stream.isWriting)
        {
            stream.SendNext(this.transform.position);
            stream.SendNext(this.transform.rotation);
            stream.SendNext(_animation.clip.name);
            stream.SendNext(_animation[_animation.clip.name].speed);
            stream.SendNext(attack_Animals.health);
            stream.SendNext(this.transform.localScale.x);
        }
        else
        {
             this.correctPlayerPos = (Vector3)stream.ReceiveNext();
             this.correctPlayerRot = (Quaternion)stream.ReceiveNext();
             var animationName = (string)stream.ReceiveNext ();
             var animationSpeed = stream.ReceiveNext ();

             _animation [animationName].speed = (float)animationSpeed;
             // Setting clip as well keeps the clip name right if this copy later becomes master
             // and writes the stream.
             _animation.clip = _animation.GetClip(animationName);
             _animation.CrossFade(animationName);

             if(attack_Animals.attackAnimation.name == animationName){
                // The sound plays only when the attack clip is at time 0, not on every packet
                // while the attack runs.
                if(_animation[animationName].time == 0)
                    this.audio.Play();
             }

            float health_Temp = (float)stream.ReceiveNext ();
            // A health drop since the last packet calls Blood; the first packet only records the
            // value.
            if (first_flag == true) { 
                if (health > health_Temp) {
                    attack_Animals.Blood ();
                }
            }
            health = health_Temp;
            attack_Animals.health = health;

            //최초 1회 동기화 완료시
            if (first_flag == false) { 
                first_flag = true;
                this.transform.position = this.correctPlayerPos;
                this.transform.rotation = this.correctPlayerRot;
            }
        }
    }
}
