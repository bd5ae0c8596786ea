// Stands in for the engine's legacy Animation (clips with lengths set by the scene, states timed in scaled time) and audio (AudioClip, AudioSource).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationClip : Object
	{
		public float length;
		public AnimationClip() { name = ""; }
	}

	public class AnimationState
	{
		internal double start;
		internal float offset, spd = 1;
		internal bool playing;
		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public WrapMode wrapMode;
		public float length => clip.length;

		bool Held => wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever;
		float Raw => playing ? offset + (float)(Time.timeD - start) * spd : offset;
		internal bool Playing
		{
			get
			{
				if (!playing) return false;
				if (Held) return true;
				float t = Raw;
				if (spd >= 0 ? t < length : t > 0) return true;
				// A finished state that is not held keeps its time at the end (length, or 0 when
				// running backward). Unity's Once wrap instead rewinds time to the clip's start
				// when it stops. Begin restarts it from the start either way.
				offset = Mathf.Clamp(t, 0, length);
				playing = false;
				return false;
			}
		}
		void Rebase() { offset = Raw; start = Time.timeD; }
		public float speed { get => spd; set { Rebase(); spd = value; } }
		public float time
		{
			get
			{
				float t = Raw;
				if (wrapMode == WrapMode.Loop && length > 0) return Mathf.Repeat(t, length);
				if (wrapMode == WrapMode.PingPong && length > 0) return Mathf.PingPong(t, length);
				return Mathf.Clamp(t, 0, length);
			}
			set { offset = value; start = Time.timeD; }
		}
		public float normalizedTime { get => length > 0 ? time / length : 0; set => time = value * length; }

		internal void Begin()
		{
			if (!Playing)
			{
				if (spd >= 0 && offset >= length) offset = 0;
				if (spd < 0 && offset <= 0) offset = length;
				start = Time.timeD;
				playing = true;
			}
		}
		internal void Halt() { playing = false; offset = 0; }
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		internal override void AfterClone()
		{
			var old = states;
			states = new Dictionary<string, AnimationState>();
			foreach (var s in old.Values) states[s.name] = new AnimationState { name = s.name, clip = s.clip, wrapMode = s.wrapMode, spd = s.spd };
		}

		internal override void ActiveChanged(bool active) { if (!active) Stop(); else if (playAutomatically) Play(); }

		public void AddClip(AnimationClip clip, string newName)
		{
			states[newName] = new AnimationState { name = newName, clip = clip, wrapMode = wrapMode };
			if (this.clip == null) this.clip = clip;
		}
		public AnimationState this[string name] => states.TryGetValue(name, out var s) ? s : null;

		public bool IsPlaying(string name) => states.TryGetValue(name, out var s) && s.Playing;
		public bool isPlaying { get { foreach (var s in states.Values) if (s.Playing) return true; return false; } }

		public bool Play() => clip != null && Play(StateOf(clip).name);
		/// <summary>
		/// mode is ignored: every other state is halted and rewound. That matches Unity only while
		/// all states share one layer, as they do by default.
		/// </summary>
		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			if (!states.TryGetValue(animation, out var st) || !go.activeInHierarchy) return false;
			foreach (var s in states.Values) if (s != st) s.Halt();
			st.Begin();
			return true;
		}
		public void Stop() { foreach (var s in states.Values) s.Halt(); }

		AnimationState StateOf(AnimationClip c)
		{
			foreach (var s in states.Values) if (s.clip == c) return s;
			AddClip(c, c.name);
			return states[c.name];
		}
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, length = (float)lengthSamples / frequency };
	}

	// Plays in unscaled time: a clip is heard for its length divided by pitch (for ever when looping); one-shots are noted.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop, mute, playOnAwake = true;
		double started = -1;
		public AudioClip LastOneShot { get; private set; }

		public bool isPlaying => started >= 0 && clip != null && (loop || (Time.unscaledD - started) * Math.Abs(pitch) < clip.length);
		public void Play() { started = Time.unscaledD; }
		public void Stop() { started = -1; }
		public void PlayOneShot(AudioClip c) => PlayOneShot(c, 1);
		/// <summary>
		/// Only records the clip, and volumeScale has no effect. The one-shot is never timed, so
		/// isPlaying does not see it, whereas Unity plays it over the source's own clip.
		/// </summary>
		public void PlayOneShot(AudioClip c, float volumeScale) { LastOneShot = c; }
		internal override void AfterClone() { started = -1; LastOneShot = null; }
		internal override void ActiveChanged(bool active) { if (!active) Stop(); else if (playOnAwake && clip != null) Play(); }
	}
}
