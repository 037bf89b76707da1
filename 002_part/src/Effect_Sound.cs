using UnityEngine;

// Plays a monster's sound effects by index on its own AudioSource (called directly by every monster
// script and its remote copy).
[System.Serializable]
public class Effect_Sound : MonoBehaviour
{
    public AudioClip[] clips;

    public virtual void Effect_Sound_Play(int index, bool loop)
    {
        AudioSource source = GetComponent<AudioSource>();
        source.clip = clips[index];
        source.loop = loop;
        source.Play();
    }

    public virtual void Effect_Sound_Stop()
    {
        GetComponent<AudioSource>().Stop();
    }
}
