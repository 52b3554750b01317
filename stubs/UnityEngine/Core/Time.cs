// Stand-in for UnityEngine.Time: frame time advanced by the engine stand-in's frame step.
namespace UnityEngine
{
	public static class Time
	{
		static float _time, _fixedTime, _unscaledTime, _levelLoadTime, _frameDelta;
		static bool _inFixedStep;

		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount { get; private set; }

		public static float time
		{
			get { return _inFixedStep ? _fixedTime : _time; }
		}

		public static float fixedTime
		{
			get { return _fixedTime; }
		}

		public static float deltaTime
		{
			get { return _inFixedStep ? fixedDeltaTime : _frameDelta * timeScale; }
		}

		public static float realtimeSinceStartup
		{
			// Unity reads a real clock here. This stub returns the sum of the frame steps,
			// unaffected by timeScale.
			get { return _unscaledTime; }
		}

		public static float timeSinceLevelLoad
		{
			get { return _time - _levelLoadTime; }
		}

		internal static void Reset()
		{
			_time = _fixedTime = _unscaledTime = _levelLoadTime = _frameDelta = 0f;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			_inFixedStep = false;
		}

		internal static void BeginFrame(float step)
		{
			frameCount++;
			_frameDelta = step;
			_unscaledTime += step;
			_time += step * timeScale;
		}

		internal static void BeginFixedStep()
		{
			_fixedTime += fixedDeltaTime;
			_inFixedStep = true;
		}

		internal static void EndFixedStep()
		{
			_inFixedStep = false;
		}

		internal static void LevelLoaded()
		{
			_levelLoadTime = _time;
		}
	}
}
