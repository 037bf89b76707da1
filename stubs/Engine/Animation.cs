// Stand-in for UnityEngine.Animation (legacy), AnimationState, AnimationClip, WrapMode and
// AnimationCullingType. Nothing is sampled: a state only keeps time. Clips come from the host
// (AddClip); the frame loop calls Tick after coroutines, which advances every playing state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1 }

	public class AnimationClip : Object
	{
		public float length { get; set; }
	}

	public sealed class AnimationState
	{
		internal AnimationClip clip;
		internal bool playing;
		float _time;

		internal AnimationState(AnimationClip clip) { this.clip = clip; }

		public float time { get { return _time; } }
		public float length { get { return clip == null ? 0f : clip.length; } }
		public float speed { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }

		internal void Start() { if (!playing) { playing = true; _time = 0f; } }
		internal void Stop() { playing = false; _time = 0f; }

		internal void Tick(float dt)
		{
			_time += dt * speed;
			if (wrapMode == WrapMode.Loop) { if (length > 0f) _time %= length; }
			else if (wrapMode != WrapMode.ClampForever && wrapMode != WrapMode.PingPong && _time >= length) Stop();
		}
	}

	public class Animation : Behaviour
	{
		List<AnimationClip> clips = new List<AnimationClip>();
		List<string> names = new List<string>();
		[NonSerialized] Dictionary<string, AnimationState> states;

		public AnimationClip clip { get; set; }
		public AnimationCullingType cullingType { get; set; } = AnimationCullingType.BasedOnRenderers;

		// Per instance, built from the clip list (a clone builds its own).
		Dictionary<string, AnimationState> States
		{
			get
			{
				if (states == null)
				{
					states = new Dictionary<string, AnimationState>();
					for (int i = 0; i < names.Count; i++) states[names[i]] = new AnimationState(clips[i]);
				}
				return states;
			}
		}

		// Host-side: adds a clip under its name (replacing one of that name); the first becomes `clip`.
		public void AddClip(AnimationClip clip)
		{
			int i = names.IndexOf(clip.name);
			if (i >= 0) { clips[i] = clip; }
			else { names.Add(clip.name); clips.Add(clip); }
			States[clip.name] = new AnimationState(clip);
			if (this.clip == null) this.clip = clip;
		}

		public AnimationState this[string name]
		{
			get { return name != null && States.TryGetValue(name, out var s) ? s : null; }
		}

		public AnimationClip GetClip(string name)
		{
			int i = names.IndexOf(name);
			return i < 0 ? null : clips[i];
		}

		AnimationState Find(string name)
		{
			var s = this[name];
			if (s == null) Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
			return s;
		}

		// No blending: the clip starts at time 0 unless already playing, and the others stop.
		public void CrossFade(string animation)
		{
			var s = Find(animation);
			if (s == null) return;
			foreach (var o in States.Values) if (o != s && o.playing) o.Stop();
			s.Start();
		}

		public void Blend(string animation)
		{
			Find(animation)?.Start();
		}

		public bool IsPlaying(string name)
		{
			var s = this[name];
			return s != null && s.playing;
		}

		internal void Tick(float dt)
		{
			if (!_enabled || states == null) return;
			foreach (var s in states.Values) if (s.playing) s.Tick(dt);
		}
	}
}
