// Stand-in for UnityEngine's ParticleSystem, Animation (+AnimationState, AnimationEvent), AudioSource and AudioClip: playing state kept on game time, nothing drawn or heard.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	// Play-on-awake systems and automatic animations start when first looked at on an active object.
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position;
			public Vector3 velocity;
			public float size;
			public float lifetime;
			public float startLifetime;
		}

		public bool loop = true, playOnAwake = true, enableEmission = true;
		public float duration = 5f, emissionRate = 10f, startDelay, startLifetime = 5f, startSize = 1f, startSpeed = 5f;
		public Color startColor = Color.white;
		public int maxParticles = 1000;
		bool touched, playing, paused;
		float simulated, played, toEmit;
		Particle[] particles = new Particle[0];

		public bool isPlaying { get { Advance(); return playing && !paused; } }

		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Family(withChildren))
			{
				ps.Advance();
				if (!ps.playing)
					ps.played = ps.toEmit = 0f;
				ps.touched = ps.playing = true;
				ps.paused = false;
			}
		}

		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Family(withChildren))
			{
				ps.Advance();
				ps.touched = true;
				ps.playing = ps.paused = false;
			}
		}

		public void Pause(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Family(withChildren))
			{
				ps.Advance();
				ps.touched = ps.paused = true;
			}
		}

		public void Clear(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Family(withChildren))
				ps.particles = new Particle[0];
		}

		public int GetParticles(Particle[] into)
		{
			Advance();
			int n = Math.Min(into.Length, particles.Length);
			Array.Copy(particles, into, n);
			return n;
		}

		public void SetParticles(Particle[] from, int size)
		{
			particles = from.Take(size).ToArray();
		}

		IEnumerable<ParticleSystem> Family(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		}

		// Brings the system up to the current game time: ages, moves and drops particles, and emits new ones while playing.
		void Advance()
		{
			float now = Time.time, dt = now - simulated;
			simulated = now;
			if (!touched && gameObject.activeInHierarchy)
			{
				touched = true;
				playing = playOnAwake;
				dt = 0f;
			}
			if (paused || dt <= 0f)
				return;
			List<Particle> live = new List<Particle>();
			foreach (Particle p in particles)
			{
				Particle q = p;
				q.lifetime -= dt;
				q.position += q.velocity * dt;
				if (q.lifetime > 0f)
					live.Add(q);
			}
			if (playing)
			{
				// Each new particle is aged from the moment it was emitted within this step.
				float from = Mathf.Max(played, startDelay);
				played += dt;
				float to = loop ? played : Mathf.Min(played, startDelay + duration);
				if (enableEmission && emissionRate > 0f && to > from)
				{
					float step = 1f / emissionRate, at = from + (1f - toEmit) * step;
					if (at < to - startLifetime)
						at += Mathf.Ceil((to - startLifetime - at) / step) * step;
					Vector3 v = transform.rotation * Vector3.forward * startSpeed;
					for (; at <= to; at += step)
						if (live.Count < maxParticles && played - at < startLifetime)
							live.Add(new Particle { position = transform.position + v * (played - at), velocity = v, size = startSize, lifetime = startLifetime - (played - at), startLifetime = startLifetime });
					toEmit = (to - (at - step)) * emissionRate;
				}
				if (!loop && played >= startDelay + duration && live.Count == 0)
					playing = false;
			}
			particles = live.ToArray();
		}
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	[Serializable]
	public class AnimationState
	{
		public string name;
		public float length;
		public float speed = 1f;
		public float time;
		public bool enabled;
		public WrapMode wrapMode;
		public AnimationEvent[] events = new AnimationEvent[0];	// the clip's events, asset data as in Unity
		internal float fired = -1f;	// the clip time up to which its events were sent

		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
	}

	// An event of a clip: at its time the function of that name is called on the scripts of the animation's object.
	[Serializable]
	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	// Its clips are the states a prefab lists, e.g. "states": [{"name": "Break", "length": 0.5}]; an unknown clip is made empty.
	// A clip's events ("events": [{"time": 0.5, "functionName": "PlayEffect"}]) are sent each frame, after the coroutines, as its
	// time passes them (the one at 0 on the first frame); a function that returns an IEnumerator runs as a coroutine.
	public class Animation : Behaviour
	{
		public AnimationState[] states = new AnimationState[0];
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		bool touched;
		float simulated;
		int plays;

		public AnimationState this[string name]
		{
			get
			{
				Advance();
				AnimationState s = states.FirstOrDefault(x => x.name == name);
				if (s == null)
				{
					Debug.LogWarning("Animation '" + this.name + "' has no clip '" + name + "': an empty one is used");
					states = states.Concat(new[] { s = new AnimationState { name = name } }).ToArray();
				}
				return s;
			}
		}

		public bool isPlaying { get { Advance(); return states.Any(s => s.enabled); } }

		public bool Play() { return states.Length > 0 && Play(states[0].name); }

		public bool Play(string name)
		{
			AnimationState s = this[name];
			touched = true;
			foreach (AnimationState x in states)
				x.enabled = false;
			Started(s);
			return true;
		}

		void Started(AnimationState s)
		{
			s.time = 0f;
			s.fired = -1f;
			s.enabled = true;
			plays++;
			if (!Host.animations.Contains(this))
				Host.animations.Add(this);
		}

		// Each frame while a clip plays: its time goes on and its events are sent.
		internal bool Tick()
		{
			if (destroyed || !isPlaying)
				return false;
			foreach (AnimationState s in states.Where(x => x.enabled).ToArray())
				Fire(s, s.time);
			return true;
		}

		public void Stop()
		{
			Advance();
			touched = true;
			foreach (AnimationState s in states)
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		void Advance()
		{
			float now = Time.time, dt = now - simulated;
			simulated = now;
			if (!touched && enabled && gameObject.activeInHierarchy)
			{
				touched = true;
				if (playAutomatically && states.Length > 0)
					Started(states[0]);
				return;
			}
			foreach (AnimationState s in states.Where(x => x.enabled).ToArray())
			{
				s.time += dt * s.speed;
				WrapMode mode = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
				if (s.time >= s.length && mode != WrapMode.Loop && mode != WrapMode.PingPong && mode != WrapMode.ClampForever)
				{
					int before = plays;
					Fire(s, s.length);
					if (plays == before)
					{
						s.enabled = false;
						s.time = 0f;
					}
				}
			}
		}

		// Sends the events of the clip's time from where they were last sent up to `to` (a looping clip's each turn).
		void Fire(AnimationState s, float to)
		{
			float from = s.fired;
			s.fired = Mathf.Max(from, to);
			bool loops = s.length > 0f && (s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode) == WrapMode.Loop;
			var due = new List<KeyValuePair<float, AnimationEvent>>();
			foreach (AnimationEvent e in s.events)
				for (float at = e.time; at <= to; at += s.length)
				{
					if (at > from)
						due.Add(new KeyValuePair<float, AnimationEvent>(at, e));
					if (!loops)
						break;
				}
			foreach (KeyValuePair<float, AnimationEvent> d in due.OrderBy(d => d.Key))
				if (!destroyed && s.enabled && gameObject.activeInHierarchy)
					Send(d.Value);
		}

		void Send(AnimationEvent e)
		{
			bool received = false;
			foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>())
			{
				MethodInfo m = Host.Method(mb.GetType(), e.functionName, 0);
				if (m == null)
					continue;
				received = true;
				IEnumerator routine = Host.Invoke(mb, m, null) as IEnumerator;
				if (routine != null)
					mb.StartCoroutine(routine);
			}
			if (!received)
				Debug.LogError("'" + name + "' AnimationEvent '" + e.functionName + "' has no receiver! Are you missing a component?");
		}
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		float started, oneShotEnd;
		bool playing;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }

		// Playing until the clip's length has passed in game time; a looping source plays until stopped.
		public bool isPlaying
		{
			get
			{
				float now = Time.time;
				return playing && (loop || clip != null && now - started < clip.length) || now < oneShotEnd;
			}
		}

		public void Play()
		{
			started = Time.time;
			playing = true;
		}

		public void Stop()
		{
			playing = false;
			oneShotEnd = 0f;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			if (clip != null)
				oneShotEnd = Mathf.Max(oneShotEnd, Time.time + clip.length);
		}
	}
}
