// Stand-in for UnityEngine's particles: emits and draws nothing; a ParticleSystem plays in scaled time until stopped, or for its duration when it doesn't loop; a ParticleEmitter keeps its emit flag.
namespace UnityEngine
{
	public partial class ParticleSystem : Component
	{
		public float duration = 5f;
		public bool loop = true;
		public float emissionRate = 10f;
		public bool enableEmission = true;
		public Color startColor = Color.white;
		bool _playing;
		float _startTime;

		public bool isPlaying
		{
			get { return _playing && (loop || Time.time < _startTime + duration); }
		}

		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem system in Systems(withChildren))
			{
				if (!system.isPlaying)
				{
					system._playing = true;
					system._startTime = Time.time;
				}
			}
		}

		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem system in Systems(withChildren))
			{
				system._playing = false;
			}
		}

		public void Clear(bool withChildren = true)
		{
		}

		ParticleSystem[] Systems(bool withChildren)
		{
			return withChildren ? gameObject.GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		}
	}

	public partial class ParticleEmitter : Component
	{
		public bool emit = true;

		public void Simulate(float deltaTime)
		{
		}
	}
}
