// Stand-in for UnityEngine.AudioSource and AudioClip. Nothing is heard: a source keeps its settings
// and, after Play, counts as playing until Stop or, when not looping, for its clip's length.
using System;
using StandIns;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	public class AudioSource : Behaviour
	{
		[NonSerialized] bool playing;
		[NonSerialized] double started;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public float panLevel { get; set; } = 1f;
		public float minDistance { get; set; } = 1f;
		public bool playOnAwake { get; set; } = true;

		public bool isPlaying
		{
			get { return playing && clip != null && (loop || Engine.time - started < clip.length - 1e-6); }
		}

		public void Play()
		{
			playing = clip != null;
			started = Engine.time;
		}

		public void Stop() { playing = false; }
	}
}
