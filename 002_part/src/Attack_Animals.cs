/*
 * Keeps an attacking animal's health, control flag, body collider and attack clip for its driver
 * script, and spawns its blood effect on request.
 */
using UnityEngine;

// A plain attacking animal, driven and synchronised by Attack_Animals_Remote.
[System.Serializable]
public class Attack_Animals : MonoBehaviour
{
    public float health = 100f;

    public bool isControll = false;

    public Collider body_collider;

    public AnimationClip attackAnimation;

    public GameObject BloodEffect;
    public Transform blood_position;

    public virtual void Blood()
    {
        //blood
        if (BloodEffect)
        {
            // With no blood point set, the animal's own position is used, and the effect appears
            // one unit below it.
            Transform _position = blood_position != null ? blood_position : transform;
            GameObject new_BloodEffect = (GameObject)Instantiate(BloodEffect, _position.position + Vector3.down, Quaternion.identity);
            new_BloodEffect.SendMessage("Set_Blood", 3, SendMessageOptions.DontRequireReceiver);
        }
    }
}
