// Stand-in for GoKit: Go.to tweens a transform's position (or shakes it) over its duration with the ease given, ticked
// by a runner on a kept hidden object in Update, FixedUpdate or unscaled time; a GoSpline is a blank placeholder path
// with no points, so a path tween keeps the position and only runs its time and callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Go
{
	static GoRunner _runner;

	/// <summary>
	/// Only a transform's position is tweened here; GoKit's Go.to takes any object and tweens
	/// whichever properties the config names.
	/// </summary>
	public static GoTween to(Transform target, float duration, GoTweenConfig config)
	{
		if (_runner == null)
		{
			GameObject host = new GameObject("GoKit");
			Object.DontDestroyOnLoad(host);
			_runner = host.AddComponent<GoRunner>();
		}
		GoTween tween = new GoTween(target, duration, config);
		_runner.Tweens.Add(tween);
		return tween;
	}

	public static void killAllTweensWithTarget(Transform target)
	{
		if (_runner != null)
		{
			_runner.Tweens.RemoveAll(t => t.Target == target);
		}
	}

	internal static float Ease(GoEaseType type, float t)
	{
		switch (type)
		{
			case GoEaseType.ExpoOut:
				return t >= 1f ? 1f : 1f - (float)Math.Pow(2.0, -10.0 * t);
			case GoEaseType.QuadInOut:
				return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			default:
				return t;
		}
	}
}

class GoRunner : MonoBehaviour
{
	internal readonly List<GoTween> Tweens = new List<GoTween>();
	float _lastRealTime = -1f;

	void Update()
	{
		float realDelta = _lastRealTime < 0f ? 0f : Time.realtimeSinceStartup - _lastRealTime;
		_lastRealTime = Time.realtimeSinceStartup;
		Tick(GoUpdateType.Update, Time.deltaTime);
		Tick(GoUpdateType.TimeScaleIndependentUpdate, realDelta);
	}

	void FixedUpdate()
	{
		Tick(GoUpdateType.FixedUpdate, Time.deltaTime);
	}

	void Tick(GoUpdateType type, float delta)
	{
		foreach (GoTween tween in Tweens.ToArray())
		{
			if (tween.Config.UpdateType == type && Tweens.Contains(tween) && tween.Tick(delta))
			{
				Tweens.Remove(tween);
			}
		}
	}
}

public class GoTween
{
	internal readonly Transform Target;
	internal readonly GoTweenConfig Config;
	readonly float _duration;
	float _elapsed;
	int _iteration, _frame;
	bool _begun;
	Vector3 _from, _shakeBase, _shakeOffset;

	internal GoTween(Transform target, float duration, GoTweenConfig config)
	{
		Target = target;
		_duration = duration;
		Config = config;
	}

	// Advances the tween; true when it has finished or its target is gone.
	internal bool Tick(float delta)
	{
		if (Target == null)
		{
			return true;
		}
		if (!_begun)
		{
			_begun = true;
			_from = Target.position;
			_shakeBase = Config.ShakeLocal ? Target.localPosition : Target.position;
			Config.BeginHandler?.Invoke(this);
		}
		_elapsed += delta;
		float t = _duration <= 0f ? 1f : Mathf.Clamp01(_elapsed / _duration);
		float eased = Go.Ease(Config.EaseType, t);
		if (Config.Position.HasValue)
		{
			Target.position = _from + (Config.Position.Value - _from) * eased;
		}
		if (Config.ShakeMagnitude.HasValue)
		{
			Shake(t);
		}
		if (t < 1f)
		{
			return false;
		}
		if (Config.Iterations < 0 || ++_iteration < Config.Iterations)
		{
			_elapsed = 0f;
			if (Config.Position.HasValue)
			{
				Target.position = _from;
			}
			return false;
		}
		return true;
	}

	// A random offset within the magnitude, shrinking to nothing at the end, renewed every frameMod-th tick.
	void Shake(float t)
	{
		Vector3 magnitude = Config.ShakeMagnitude.Value * (1f - t);
		if (_frame++ % Math.Max(1, Config.ShakeFrameMod) == 0)
		{
			_shakeOffset = new Vector3(UnityEngine.Random.Range(-1f, 1f) * magnitude.x, UnityEngine.Random.Range(-1f, 1f) * magnitude.y,
				UnityEngine.Random.Range(-1f, 1f) * magnitude.z);
		}
		Vector3 place = t >= 1f ? _shakeBase : _shakeBase + _shakeOffset;
		if (Config.ShakeLocal)
		{
			Target.localPosition = place;
		}
		else
		{
			Target.position = place;
		}
	}
}

public class GoTweenConfig
{
	internal Vector3? Position;
	internal Vector3? ShakeMagnitude;
	internal int ShakeFrameMod = 1;
	internal bool ShakeLocal;
	internal int Iterations = 1;
	internal GoEaseType EaseType = GoEaseType.Linear;
	internal GoUpdateType UpdateType = GoUpdateType.Update;
	internal Action<GoTween> BeginHandler;

	public GoTweenConfig position(Vector3 endValue)
	{
		Position = endValue;
		return this;
	}

	public GoTweenConfig shake(Vector3 shakeMagnitude, GoShakeType shakeType, int frameMod, bool useLocalProperties)
	{
		ShakeMagnitude = shakeMagnitude;
		ShakeFrameMod = frameMod;
		ShakeLocal = useLocalProperties;
		return this;
	}

	public GoTweenConfig positionPath(GoSpline path)
	{
		return this;
	}

	public GoTweenConfig setIterations(int iterations)
	{
		Iterations = iterations;
		return this;
	}

	public GoTweenConfig setEaseType(GoEaseType easeType)
	{
		EaseType = easeType;
		return this;
	}

	public GoTweenConfig setUpdateType(GoUpdateType updateType)
	{
		UpdateType = updateType;
		return this;
	}

	public GoTweenConfig onBegin(Action<GoTween> handler)
	{
		BeginHandler = handler;
		return this;
	}
}

public class GoSpline
{
	/// <summary>
	/// Both arguments are ignored in this stub, so the spline has no points; GoKit reads the path's
	/// points from the named asset.
	/// </summary>
	public GoSpline(string splineName, bool usesStraightLines)
	{
	}
}

public enum GoShakeType
{
	Position
}

public enum GoEaseType
{
	Linear,
	ExpoOut,
	QuadInOut
}

public enum GoUpdateType
{
	Update,
	FixedUpdate,
	TimeScaleIndependentUpdate
}
