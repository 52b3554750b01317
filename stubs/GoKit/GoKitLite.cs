// Stand-in for GoKitLite: tweens of a transform's position, local position, scale and local rotation, or a custom
// action, after a delay and over a duration in scaled time with the easing given (linear when none), ticked in
// Update by the instance on a kept hidden object; the easing functions are the usual curves over 0..1.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31.GoKitLite
{
	public class GoKitLite : MonoBehaviour
	{
		static GoKitLite _instance;
		readonly List<Tween> _tweens = new List<Tween>();

		class Tween
		{
			public Transform Target;
			public float Duration, Delay, Elapsed;
			public Func<float, float> Ease;
			public Func<Action<float>> Begin;
			public Action<float> Apply;
		}

		public static GoKitLite instance
		{
			get
			{
				if (_instance == null)
				{
					GameObject host = new GameObject("GoKitLite");
					DontDestroyOnLoad(host);
					_instance = host.AddComponent<GoKitLite>();
				}
				return _instance;
			}
		}

		public void positionTo(Transform trans, float duration, Vector3 targetPosition, float delay = 0f, Func<float, float> easeFunction = null)
		{
			Add(trans, duration, delay, easeFunction, () =>
			{
				Vector3 from = trans.position;
				return p => trans.position = from + (targetPosition - from) * p;
			});
		}

		public void localPositionTo(Transform trans, float duration, Vector3 targetPosition, float delay = 0f, Func<float, float> easeFunction = null)
		{
			Add(trans, duration, delay, easeFunction, () =>
			{
				Vector3 from = trans.localPosition;
				return p => trans.localPosition = from + (targetPosition - from) * p;
			});
		}

		public void scaleTo(Transform trans, float duration, Vector3 targetScale, float delay = 0f, Func<float, float> easeFunction = null)
		{
			Add(trans, duration, delay, easeFunction, () =>
			{
				Vector3 from = trans.localScale;
				return p => trans.localScale = from + (targetScale - from) * p;
			});
		}

		public void localRotationTo(Transform trans, float duration, Vector3 targetEulers, float delay = 0f, Func<float, float> easeFunction = null)
		{
			Add(trans, duration, delay, easeFunction, () =>
			{
				Quaternion from = trans.localRotation, to = Quaternion.Euler(targetEulers);
				return p => trans.localRotation = Slerp(from, to, p);
			});
		}

		// Calls the action each frame with the transform and the eased progress, from 0 to 1.
		public void customAction(Transform trans, float duration, Action<Transform, float> action, float delay = 0f, Func<float, float> easeFunction = null)
		{
			Add(trans, duration, delay, easeFunction, () => p => action(trans, p));
		}

		void Add(Transform trans, float duration, float delay, Func<float, float> ease, Func<Action<float>> begin)
		{
			_tweens.Add(new Tween { Target = trans, Duration = duration, Delay = delay, Ease = ease ?? GoKitLiteEasing.Linear.EaseNone, Begin = begin });
		}

		void Update()
		{
			foreach (Tween tween in _tweens.ToArray())
			{
				if (tween.Target == null)
				{
					_tweens.Remove(tween);
					continue;
				}
				tween.Elapsed += Time.deltaTime;
				if (tween.Elapsed < tween.Delay)
				{
					continue;
				}
				if (tween.Apply == null)
				{
					tween.Apply = tween.Begin();
				}
				float t = tween.Duration <= 0f ? 1f : Mathf.Clamp01((tween.Elapsed - tween.Delay) / tween.Duration);
				if (t >= 1f)
				{
					_tweens.Remove(tween);
				}
				tween.Apply(t >= 1f ? 1f : tween.Ease(t));
			}
		}

		static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			if (dot < 0f)
			{
				dot = -dot;
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			}
			float wa = 1f - t, wb = t;
			if (dot < 0.9995f)
			{
				double angle = Math.Acos(dot), sin = Math.Sin(angle);
				wa = (float)(Math.Sin((1f - t) * angle) / sin);
				wb = (float)(Math.Sin(t * angle) / sin);
			}
			Quaternion q = new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
			float length = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
		}
	}
}

namespace GoKitLiteEasing
{
	public static class Linear
	{
		public static float EaseNone(float t)
		{
			return t;
		}
	}

	public static class Exponential
	{
		public static float EaseIn(float t)
		{
			return t <= 0f ? 0f : (float)Math.Pow(2.0, 10.0 * (t - 1f));
		}

		public static float EaseOut(float t)
		{
			return t >= 1f ? 1f : 1f - (float)Math.Pow(2.0, -10.0 * t);
		}
	}
}
