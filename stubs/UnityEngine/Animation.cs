// Stand-in for Unity's Animation, AnimationState, AnimationClip, TrackedReference, WrapMode, QueueMode and PlayMode:
// no pose, only timing; a clip "plays" for its length (1 s unless set) in scaled time, at the state's speed. Only the
// clips the object was given have states: a missing one is null from the indexer and plays nothing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }

		// a clip's events call a function of the animated object's scripts when the clip passes their time
		public void AddEvent(AnimationEvent evt)
		{
			events.Add(evt);
		}
	}

	public sealed class AnimationEvent
	{
		public string functionName { get; set; }
		public float time { get; set; }
	}

	public class TrackedReference
	{
		/// <summary>
		/// Only a null check in this stub; Unity's TrackedReference also converts to false once the
		/// native object it tracks is gone.
		/// </summary>
		public static implicit operator bool(TrackedReference exists)
		{
			return exists != null;
		}
	}

	public sealed class AnimationState : TrackedReference
	{
		internal bool playing;
		internal Animation owner;

		public string name { get; set; }
		public AnimationClip clip { get; internal set; }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public bool enabled { get { return playing; } set { playing = value; } }
		public float weight { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip.length; } }

		public float normalizedTime
		{
			get { return length > 0 ? time / length : 0; }
			set { time = value * length; }
		}

		internal bool Loops
		{
			get
			{
				WrapMode m = wrapMode != WrapMode.Default ? wrapMode : clip.wrapMode != WrapMode.Default ? clip.wrapMode : owner.wrapMode;
				return m == WrapMode.Loop || m == WrapMode.PingPong || m == WrapMode.ClampForever;
			}
		}
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		List<AnimationState> queue = new List<AnimationState>();
		AnimationClip defaultClip;

		public WrapMode wrapMode { get; set; }
		public bool playAutomatically { get; set; } = true;

		public AnimationClip clip
		{
			get { return defaultClip; }
			set
			{
				defaultClip = value;
				if (value != null && !states.ContainsKey(value.name))
					AddClip(value, value.name);
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			states[newName] = new AnimationState { name = newName, clip = clip, owner = this };
		}

		// a clip the object does not have has no state: null, which converts to false
		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				states.TryGetValue(name, out s);
				return s;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (var s in states.Values)
					if (s.playing)
						return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s;
			return states.TryGetValue(name, out s) && s.playing;
		}

		public bool Play()
		{
			if (defaultClip != null)
				return Play(defaultClip.name);
			foreach (var name in states.Keys)
				return Play(name);
			return false;
		}

		// a missing clip plays nothing
		public bool Play(string animation)
		{
			var s = this[animation];
			if (s == null)
				return false;
			// Every other state stops here; Unity's Play with the default PlayMode.StopSameLayer
			// stops only the animations on the same layer.
			foreach (var other in states.Values)
				other.playing = false;
			queue.Clear();
			s.time = 0;
			s.playing = true;
			return true;
		}

		/// <summary>
		/// Both CrossFade overloads just call Play, so the switch is instant and any fadeLength is
		/// ignored; Unity blends the clips' weights over the fade time, 0.3 s by default.
		/// </summary>
		public void CrossFade(string animation)
		{
			Play(animation);
		}

		public void CrossFade(string animation, float fadeLength)
		{
			Play(animation);
		}

		public AnimationState PlayQueued(string animation)
		{
			return PlayQueued(animation, QueueMode.CompleteOthers);
		}

		public AnimationState PlayQueued(string animation, QueueMode queue)
		{
			var s = this[animation];
			if (s == null)
				return null;
			if (queue == QueueMode.PlayNow || !isPlaying)
				Play(animation);
			else
				this.queue.Add(s);
			return s;
		}

		public AnimationState CrossFadeQueued(string animation)
		{
			return PlayQueued(animation, QueueMode.CompleteOthers);
		}

		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue)
		{
			return PlayQueued(animation, queue);
		}

		public void Stop()
		{
			foreach (var s in states.Values)
			{
				s.playing = false;
				s.time = 0;
			}
			queue.Clear();
		}

		public void Stop(string name)
		{
			AnimationState s;
			if (states.TryGetValue(name, out s))
			{
				s.playing = false;
				s.time = 0;
			}
		}

		public int GetClipCount()
		{
			return states.Count;
		}

		public IEnumerator GetEnumerator()
		{
			return new List<AnimationState>(states.Values).GetEnumerator();
		}

		// run by the Engine each frame after Update
		internal void Tick(float dt)
		{
			bool ended = false;
			foreach (var s in states.Values)
			{
				if (!s.playing)
					continue;
				float before = s.time;
				s.time += dt * s.speed;
				foreach (var e in s.clip.events.ToArray())
					if (e.time >= before && e.time < s.time)
						gameObject.SendMessage(e.functionName, SendMessageOptions.DontRequireReceiver);
				if (!s.Loops && (s.speed >= 0 ? s.time >= s.length : s.time <= 0))
				{
					s.playing = false;
					s.time = 0;
					ended = true;
				}
			}
			if (ended && !isPlaying && queue.Count > 0)
			{
				var next = queue[0];
				queue.RemoveAt(0);
				next.time = 0;
				next.playing = true;
			}
		}

		internal override void OnCloned(Component source, Func<object, object> copy)
		{
			var src = (Animation)source;
			states = new Dictionary<string, AnimationState>();
			foreach (var kv in src.states)
				states[kv.Key] = new AnimationState { name = kv.Value.name, clip = kv.Value.clip, owner = this, speed = kv.Value.speed, wrapMode = kv.Value.wrapMode };
			queue = new List<AnimationState>();
			defaultClip = src.defaultClip;
		}
	}

	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public enum QueueMode
	{
		CompleteOthers = 0,
		PlayNow = 2
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}
}
