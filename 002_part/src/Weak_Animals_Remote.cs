/*
 * Keeps one network-synced animal consistent across clients. The master client owns the PhotonView
 * and runs the Weak_Animals simulation, while other clients switch it off and ease toward the
 * positions received in OnPhotonSerializeView. Writes and reads use the same fixed order
 * (position, rotation, clip name, clip speed, health), so a change to one side needs the same
 * change to the other. Update also switches roles when this client gains or loses master status.
 */
using UnityEngine;
using System;

[Serializable]
public class Weak_Animals_Remote : MonoBehaviour
{
    PhotonView _PhotonView;
    bool first_flag = false;
    Vector3 correctPlayerPos = Vector3.zero; //We lerp towards this
    Quaternion correctPlayerRot = Quaternion.identity; //We lerp towards this
    Weak_Animals weak_Animals;
    bool isMaster = false;
    float health = 0;

    public void Start()
    {
        _PhotonView = GetComponent<PhotonView>();
        weak_Animals = GetComponent<Weak_Animals>();
        // Until the first packet, a client copy eases toward where it was spawned.
        correctPlayerPos = transform.position;
        correctPlayerRot = transform.rotation;
        if (PhotonNetwork.isMasterClient)
        {
            Set_Server();
        }
        else
        {
            Set_Client();
        }
    }
    public void Set_Server()
    {
        isMaster = true;
        weak_Animals.isControll = true;
        // Keeps the animation running off-screen so the clip name and speed sent to clients stay
        // current.
        animation.cullingType = AnimationCullingType.AlwaysAnimate;
        GetComponent<Rigidbody>().useGravity = true;
        GetComponent<Rigidbody>().isKinematic = false;
        // The owner is the side whose stream writes, so ownership must match the client that
        // simulates.
        _PhotonView.TransferOwnership(PhotonNetwork.masterClient);
    }
    public void Set_Client()
    {
        isMaster = false;
        weak_Animals.isControll = false;
        animation.cullingType = AnimationCullingType.BasedOnRenderers;
        // Gravity is off so physics does not fight the position easing in Update.
        GetComponent<Rigidbody>().useGravity = false;
    }
    public void Update()
    {
        if (!PhotonNetwork.isMasterClient)
        {
            // At 60 frames per second, the lerp factors below are about 0.08 for position and 0.17
            // for rotation per frame.
            if (!isMaster)
            {
                // Update remote player (smooth this, this looks good, at the cost of some accuracy)
                transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 5);
                transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 10);
            }
            else
            {
                // A client still set up as master reverts only after a packet has arrived, so it
                // has a received position to ease toward.
                if (isMaster && first_flag)
                {
                    Set_Client();
                }
            }
        }
        else
        {
            if (!isMaster)
            {
                Set_Server();
            }
            // An animal that falls below y = -100 is removed for everyone.
            if(transform.position.y<(-100))
            {
                PhotonNetwork.Destroy(gameObject);
            }
        }
    }
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (animation == null) return;
        if (weak_Animals == null) return;

        if (stream.isWriting)
        {
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);

            stream.SendNext(animation.clip.name);
            stream.SendNext(animation[animation.clip.name].speed);

            stream.SendNext(weak_Animals.health);
        }

        else
        {
            correctPlayerPos = (Vector3)stream.ReceiveNext();
            correctPlayerRot = (Quaternion)stream.ReceiveNext();

            object animation_clip_name = stream.ReceiveNext();
            object animation_clip_speed = stream.ReceiveNext();
            
            animation[((String)animation_clip_name)].speed = (float)animation_clip_speed;
            animation.clip = animation.GetClip((String)animation_clip_name);
            animation.CrossFade((String)animation_clip_name);
            // Convert.ToSingle is used because health is sent as a boxed int, and unboxing that
            // straight to float would throw.
            float _getHealth=Convert.ToSingle(stream.ReceiveNext());
            // Blood shows only for drops after the first packet, so old damage does not spawn
            // blood on a newly synced copy.
            if (first_flag && health > _getHealth)
            {
                weak_Animals.Blood();
            }
            health = _getHealth;
            weak_Animals.health = (int)health;
            if (!first_flag)
            {
                // The first packet snaps the transform so the copy does not slide in from its
                // spawn point.
                first_flag = true;
                transform.position = correctPlayerPos;
                transform.rotation = correctPlayerRot;
            }
        }


    }
}
