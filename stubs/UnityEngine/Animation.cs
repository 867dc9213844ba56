// Stand-in for Unity's legacy animation, audio and particle components: nothing moves or sounds;
// each keeps what the code set, and a clip "plays" for its length in game time (0 for a missing clip).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// An animation clip: its length in seconds (art; a placeholder has length 0).
	/// </summary>
	public class AnimationClip : Object
	{
		public float length { get; set; }
	}

	/// <summary>
	/// The playback state of one clip of an Animation.
	/// </summary>
	public class AnimationState
	{
		private readonly List<Transform> mixingTransforms = new List<Transform>();
		private float startTime;

		internal bool playing;

		public string name { get; internal set; }

		public AnimationClip clip { get; internal set; }

		public float speed { get; set; } = 1f;

		public int layer { get; set; }

		public float length
		{
			get { return this.clip == null ? 0f : this.clip.length; }
		}

		/// <summary>
		/// Seconds into the clip.
		/// </summary>
		public float time
		{
			get { return this.playing ? (Time.time - this.startTime) * this.speed : 0f; }
			set { this.startTime = Time.time - (this.speed == 0f ? 0f : value / this.speed); }
		}

		/// <summary>
		/// Time as a fraction of the clip's length; a missing clip (length 0) is past its end once any time has passed.
		/// </summary>
		public float normalizedTime
		{
			get { return this.time / Mathf.Max(this.length, 1E-06f); }
			set { this.time = value * this.length; }
		}

		/// <summary>
		/// Limits the clip to the transform and its children (kept only; nothing is animated here).
		/// </summary>
		public void AddMixingTransform(Transform mix)
		{
			this.mixingTransforms.Add(mix);
		}

		public void RemoveMixingTransform(Transform mix)
		{
			this.mixingTransforms.Remove(mix);
		}

		internal bool IsPlaying
		{
			get { return this.playing && this.time < this.length; }
		}

		internal void Play()
		{
			this.playing = true;
			this.startTime = Time.time;
		}
	}

	/// <summary>
	/// Legacy animation: named clips, played for their length.
	/// </summary>
	public class Animation : Behaviour, IEnumerable
	{
		private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		/// <summary>
		/// The clips the component holds (Unity's serialized list), each played under its name.
		/// </summary>
		[SerializeField]
		private AnimationClip[] animations = new AnimationClip[0];

		public AnimationClip clip { get; set; }

		public bool playAutomatically { get; set; } = true;

		/// <summary>
		/// The state of the named clip, made on first use with the held clip of that name (none when the
		/// art is not in the source).
		/// </summary>
		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				if (!this.states.TryGetValue(name, out state))
				{
					state = new AnimationState { name = name, clip = System.Array.Find(this.animations, c => c != null && c.name == name) };
					this.states[name] = state;
				}
				return state;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState state in this.states.Values)
				{
					if (state.IsPlaying)
					{
						return true;
					}
				}
				return false;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			this[newName].clip = clip;
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState state;
			return this.states.TryGetValue(name, out state) ? state.clip : null;
		}

		/// <summary>
		/// Puts every playing clip back to its start.
		/// </summary>
		public void Rewind()
		{
			foreach (AnimationState state in this.states.Values)
			{
				state.time = 0f;
			}
		}

		/// <summary>
		/// Applies the current pose; there is none to apply here.
		/// </summary>
		public void Sample()
		{
		}

		public bool Play()
		{
			return this.clip != null && this.Play(this.clip.name);
		}

		/// <summary>
		/// Plays the named clip, stopping the others on its layer.
		/// </summary>
		public bool Play(string animation)
		{
			AnimationState played = this[animation];
			foreach (AnimationState state in this.states.Values)
			{
				if (state != played && state.layer == played.layer)
				{
					state.playing = false;
				}
			}
			played.Play();
			return true;
		}

		public void CrossFade(string animation)
		{
			this.Play(animation);
		}

		public void CrossFade(string animation, float fadeLength)
		{
			this.Play(animation);
		}

		public bool IsPlaying(string name)
		{
			AnimationState state;
			return this.states.TryGetValue(name, out state) && state.IsPlaying;
		}

		public void Stop()
		{
			foreach (AnimationState state in this.states.Values)
			{
				state.playing = false;
			}
		}

		public void Stop(string name)
		{
			this[name].playing = false;
		}

		public IEnumerator GetEnumerator()
		{
			return new List<AnimationState>(this.states.Values).GetEnumerator();
		}
	}

	/// <summary>
	/// A sound (art; a placeholder has length 0).
	/// </summary>
	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	/// <summary>
	/// Plays a clip; it is "playing" for the clip's length in game time, or until stopped when looping.
	/// </summary>
	public class AudioSource : Behaviour
	{
		private float startTime = float.NegativeInfinity;

		public AudioClip clip { get; set; }

		public float volume { get; set; } = 1f;

		public float pitch { get; set; } = 1f;

		public bool loop { get; set; }

		public bool isPlaying
		{
			get { return this.clip != null && (this.loop ? this.startTime > float.NegativeInfinity : Time.time - this.startTime < this.clip.length); }
		}

		public void Play()
		{
			this.startTime = Time.time;
		}

		public void Stop()
		{
			this.startTime = float.NegativeInfinity;
		}
	}

	/// <summary>
	/// Legacy particle emitter: keeps whether it emits.
	/// </summary>
	public class ParticleEmitter : Component
	{
		public bool emit { get; set; } = true;
	}
}
