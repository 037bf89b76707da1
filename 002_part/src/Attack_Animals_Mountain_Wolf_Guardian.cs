/*
 * Holds the guardian's health, state fields and clips for its driver script. Blood spawns an
 * effect one unit below a chosen point, and Death turns the body into an uneaten ragdoll that
 * plays its death clip once.
 */
using UnityEngine;
using System.Collections;

// The mountain wolf guardian, driven and synchronised by Attack_Animals_Mountain_Wolf_Guardian_Remote
// (status -99 is death).
[System.Serializable]
public class Attack_Animals_Mountain_Wolf_Guardian : MonoBehaviour
{
    public float health = 100f;

    public bool isControll = false;
    public float check_time = 0f;

    public int status = 0;
    public int attack_type = 0;

    public AnimationClip jump_Start_Animation;
    public AnimationClip deathAnimation;

    public GameObject BloodEffect;
    public Transform blood_position;

    public virtual void Blood()
    {
        //blood
        if (BloodEffect)
        {
            Transform _position = blood_position != null ? blood_position : transform;
            GameObject new_BloodEffect = (GameObject)Instantiate(BloodEffect, _position.position + Vector3.down, Quaternion.identity);
            new_BloodEffect.SendMessage("Set_Blood", 3, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// The coroutine runs to its end on its first step, so StartCoroutine applies the layer, tag
    /// and clip at once.
    /// </summary>
    public virtual IEnumerator Death()
    {
        Debug.Log("Death======================");
        // The body becomes a ragdoll that no hunter picks up to eat.
        gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
        gameObject.tag = "Ragdoll";

        // Once stops the clip at its end instead of looping it.
        animation[deathAnimation.name].wrapMode = WrapMode.Once;
        animation.clip = deathAnimation;
        animation.CrossFade(deathAnimation.name);
        yield break;
    }
}
