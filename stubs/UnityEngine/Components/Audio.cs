// Stand-in for UnityEngine's audio: silent; a source plays its clip for the clip's length in unscaled time (0 s for a blank clip, so a non-looping sound is over at once), a looping one until Stop.
namespace UnityEngine
{
	public partial class AudioClip : Object
	{
		internal AudioClip()
		{
		}

		// Seconds; 0 for a blank clip (the host or a test may give a clip a length).
		public float length { get; set; }
	}

	public partial class AudioSource : Behaviour
	{
		// A scene's source holds a clip: a blank one unless the host sets another.
		public AudioClip clip = new AudioClip();
		public bool loop;
		public float pitch = 1f;
		[SerializeField] float _volume = 1f;
		bool _playing;
		float _endTime;

		public float volume
		{
			get { return _volume; }
			set { _volume = Mathf.Clamp(value, 0f, 1f); }
		}

		public bool isPlaying
		{
			get { return _playing && (loop || Time.realtimeSinceStartup < _endTime); }
		}

		public void Play()
		{
			_playing = true;
			float length = clip == null ? 0f : clip.length;
			_endTime = Time.realtimeSinceStartup + (pitch == 0f ? float.PositiveInfinity : length / System.Math.Abs(pitch));
		}

		public void Stop()
		{
			_playing = false;
		}
	}

	public partial class AudioListener : Behaviour
	{
		public static bool pause;
	}
}
