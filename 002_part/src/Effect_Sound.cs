using UnityEngine;

// Plays a monster's sound effects by index on its own AudioSource (called directly by every monster
// script and its remote copy).
[System.Serializable]
public class Effect_Sound : MonoBehaviour
{
    public AudioClip[] clips;

    public virtual void Effect_Sound_Play(int index, bool loop)
    {
        // An index with no clip is ignored (the Demon plays attack_type + 2).
        if (clips == null || index < 0 || index >= clips.Length)
            return;

        AudioSource source = GetComponent<AudioSource>();
        if (source == null)
            source = gameObject.AddComponent<AudioSource>();

        source.clip = clips[index];
        source.loop = loop;
        source.Play();
    }

    public virtual void Effect_Sound_Stop()
    {
        AudioSource source = GetComponent<AudioSource>();
        if (source != null)
            source.Stop();
    }
}
