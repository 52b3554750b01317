// Stand-in for UnityEngine's legacy Animation: poses nothing; each state keeps its time in scaled time while the component runs, a non-looping clip plays for its length (0 s for a blank clip), an unknown state name gets a blank clip.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public partial class AnimationClip : Object
	{
		public WrapMode wrapMode;

		// Seconds; 0 for a blank clip (the host or a test may give a clip a length).
		public float length { get; set; }
	}

	public partial class AnimationState
	{
		readonly Animation _owner;
		float _speed = 1f, _time, _stamp;
		bool _playing, _atEnd;
		public WrapMode wrapMode;
		public float weight = 1f;

		internal AnimationState(Animation owner, AnimationClip clip)
		{
			_owner = owner;
			this.clip = clip;
			wrapMode = clip.wrapMode;
		}

		public AnimationClip clip { get; }

		public float length
		{
			get { return clip.length; }
		}

		public float speed
		{
			get { return _speed; }
			set
			{
				Sync();
				_speed = value;
			}
		}

		public float normalizedSpeed
		{
			get { return length > 0f ? _speed / length : 0f; }
			set { speed = value * length; }
		}

		public float time
		{
			get
			{
				Sync();
				return _time;
			}
			set
			{
				Sync();
				_time = value;
				_atEnd = false;
			}
		}

		// A 0 s clip stands at its start (0) until it has played for a moment, then at its end (1).
		public float normalizedTime
		{
			get
			{
				Sync();
				return length > 0f ? _time / length : _atEnd ? 1f : 0f;
			}
			set { time = length > 0f ? value * length : 0f; }
		}

		WrapMode Mode
		{
			get
			{
				WrapMode mode = wrapMode != WrapMode.Default ? wrapMode : _owner.wrapMode;
				return mode == WrapMode.Default ? WrapMode.Once : mode;
			}
		}

		internal bool Playing
		{
			get
			{
				Sync();
				return _playing;
			}
		}

		// Catches the state up with the time passed since it was last looked at.
		internal void Sync(bool running)
		{
			float now = Time.time;
			if (now <= _stamp)
			{
				return;
			}
			if (_playing && running)
			{
				_time += (now - _stamp) * _speed;
				if (length <= 0f)
				{
					_atEnd = true;
				}
				CheckEnd();
			}
			_stamp = now;
		}

		void Sync()
		{
			Sync(_owner.Running);
		}

		// A non-looping clip stops at its end and holds its last frame; a 0 s clip ends once any time has passed.
		void CheckEnd()
		{
			WrapMode mode = Mode;
			if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever)
			{
				return;
			}
			if (length <= 0f ? _atEnd : (_speed >= 0f && _time >= length) || (_speed < 0f && _time <= 0f))
			{
				_time = _speed >= 0f ? length : 0f;
				_playing = false;
				_atEnd = true;
			}
		}

		// Plays from where the state stands, or from its start when it has played to its end.
		internal void Start()
		{
			Sync();
			if (_playing)
			{
				return;
			}
			if (_atEnd)
			{
				_time = _speed < 0f ? length : 0f;
				_atEnd = false;
			}
			_playing = true;
			CheckEnd();
		}

		internal void Stop()
		{
			Sync();
			_playing = false;
			_time = 0f;
			_atEnd = false;
		}
	}

	public partial class Animation : Behaviour
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		[SerializeField] WrapMode _wrapMode;
		[SerializeField] List<AnimationClip> _clips = new List<AnimationClip>();
		[SerializeField] List<string> _clipNames = new List<string>();
		Dictionary<string, AnimationState> _states;
		int _statesOf;

		// Setting it sets every state's wrap mode too.
		public WrapMode wrapMode
		{
			get { return _wrapMode; }
			set
			{
				_wrapMode = value;
				foreach (AnimationState state in States.Values)
				{
					state.wrapMode = value;
				}
			}
		}

		internal bool Running
		{
			get { return enabled && !_destroyed && gameObject.activeInHierarchy; }
		}

		// The states belong to this component (a copy made by Instantiate builds its own from the clips).
		Dictionary<string, AnimationState> States
		{
			get
			{
				if (_states == null || _statesOf != GetInstanceID())
				{
					_states = new Dictionary<string, AnimationState>();
					_statesOf = GetInstanceID();
					for (int i = 0; i < _clips.Count; i++)
					{
						_states[_clipNames[i]] = new AnimationState(this, _clips[i]);
					}
				}
				return _states;
			}
		}

		public AnimationState this[string name]
		{
			get
			{
				if (!States.TryGetValue(name, out AnimationState state))
				{
					AddClip(new AnimationClip { name = name }, name);
					state = States[name];
				}
				return state;
			}
		}

		public bool isPlaying
		{
			get { return States.Values.Any(s => s.Playing); }
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			int index = _clipNames.IndexOf(newName);
			if (index >= 0)
			{
				_clips[index] = clip;
			}
			else
			{
				_clips.Add(clip);
				_clipNames.Add(newName);
			}
			States[newName] = new AnimationState(this, clip);
		}

		// The default clip.
		public bool Play()
		{
			if (clip == null)
			{
				return false;
			}
			if (!States.ContainsKey(clip.name))
			{
				AddClip(clip, clip.name);
			}
			return Play(clip.name);
		}

		// Stops the other states; a state already playing goes on from where it is.
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			foreach (AnimationState other in States.Values.Where(s => s != state))
			{
				other.Stop();
			}
			state.Start();
			return true;
		}

		// As Play: the others stop at once rather than fading out.
		public void CrossFade(string animation, float fadeLength)
		{
			Play(animation);
		}

		public void Stop()
		{
			foreach (AnimationState state in States.Values)
			{
				state.Stop();
			}
		}

		public void Stop(string name)
		{
			if (States.TryGetValue(name, out AnimationState state))
			{
				state.Stop();
			}
		}

		public void Sample()
		{
		}

		// Time passed up to now counts under the old setting.
		internal override void EnabledChanged()
		{
			bool wasRunning = !enabled && !_destroyed && gameObject.activeInHierarchy;
			foreach (AnimationState state in States.Values)
			{
				state.Sync(wasRunning);
			}
		}
	}
}
