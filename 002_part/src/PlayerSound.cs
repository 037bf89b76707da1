/*
 * Plays one of the clips listed in the inspector on the required AudioSource, reached through the
 * legacy audio property. The SetAudioPlay variants set pitch, volume and pan, then pass the clip
 * to AudioPlay. Check_AudioPlay decides whether to start, stop or leave the current clip.
 */
using UnityEngine;
using System;

[Serializable]
[RequireComponent(typeof(AudioSource))]
public class PlayerSound : MonoBehaviour
{
	public AudioClip[]	audio_clip;
	public float	audio_volume=1;
	public float	audio_pitch=1;
    void Start()
    {
    }	
	public void Set_Audio_Distance(float _distance)
	{
 		// The minimum distance becomes three times the argument, so 2 gives 6.
 		audio.minDistance = _distance+_distance*2;
	}
	public void SetAudioPlay2(int num, bool loop, int panLevel)
	{
		 audio.pitch = audio_pitch;
		 audio.volume =audio_volume;
		 audio.panLevel = panLevel;
		 // Only an index below the array length plays; a larger one does nothing.
		 if (audio_clip.Length >= num + 1) AudioPlay(audio_clip[num], loop);
	}
	
	public void SetAudioPlay(int num, bool loop)
	{

		 audio.pitch = audio_pitch;
		 audio.volume = 1;
		 audio.panLevel = 0;
		 if (audio_clip.Length >= num + 1) AudioPlay(audio_clip[num], loop);
	}
	
	public void AudioPlay(AudioClip clip, bool loop)
	{
		 // A disabled AudioSource is left as it is: no clip, loop flag or playback change.
		 if(!audio.enabled)	return;
		 audio.clip=clip;
		 audio.loop=loop;
		 audio.Play();
	}
	
	public void AudioStop()
	{
		 audio.Stop();
	}

    /// <summary>
    /// Plays clip num when no clip or a different clip is loaded. When that clip is already loaded,
    /// flag false stops it, and flag true restarts it only if it has finished.
    /// </summary>
    public void Check_AudioPlay(int num, bool loop, bool flag)
	{
		if (audio.clip == null || audio.clip.name != audio_clip[num].name)
			SetAudioPlay(num, loop);
		else if (!flag)
			audio.Stop();
		else if (!audio.isPlaying)
			SetAudioPlay(num, loop);
	}
}
