// Stand-in for UnityEngine.Input: the mouse, touches and keys that the host or a test sets for the next frame.
// A single touch also drives mouse button 0, as on a phone.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly bool[] _held = new bool[3], _down = new bool[3], _up = new bool[3];
		static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>(), _keysDown = new HashSet<KeyCode>();
		static Touch[] _touches = new Touch[0];

		public static Vector3 mousePosition { get; private set; }

		public static Touch[] touches
		{
			get { return (Touch[])_touches.Clone(); }
		}

		public static int touchCount
		{
			get { return _touches.Length; }
		}

		public static bool GetMouseButton(int button)
		{
			return _held[button];
		}

		public static bool GetMouseButtonDown(int button)
		{
			return _down[button];
		}

		public static bool GetMouseButtonUp(int button)
		{
			return _up[button];
		}

		public static bool GetKey(KeyCode key)
		{
			return _keys.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return _keysDown.Contains(key);
		}

		// The mouse at a screen position, with button 0 held or not, for the next frame.
		public static void SetMouse(Vector3 position, bool held)
		{
			mousePosition = position;
			_down[0] |= held && !_held[0];
			_up[0] |= !held && _held[0];
			_held[0] = held;
		}

		// One finger for the next frame; it also moves mouse button 0.
		public static void SetTouch(Vector2 position, TouchPhase phase)
		{
			Vector2 last = mousePosition;
			_touches = new[] { new Touch { fingerId = 0, position = position, phase = phase, tapCount = 1,
				deltaPosition = phase == TouchPhase.Began ? Vector2.zero : position - last, deltaTime = Time.deltaTime } };
			SetMouse(position, phase != TouchPhase.Ended && phase != TouchPhase.Canceled);
		}

		public static void PressKey(KeyCode key)
		{
			_keys.Add(key);
			_keysDown.Add(key);
		}

		internal static void EndFrame()
		{
			for (int i = 0; i < 3; i++)
			{
				_down[i] = _up[i] = false;
			}
			_keysDown.Clear();
			_keys.Clear();
			_touches = new Touch[0];
		}

		internal static void Reset()
		{
			EndFrame();
			for (int i = 0; i < 3; i++)
			{
				_held[i] = false;
			}
			mousePosition = Vector3.zero;
		}
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public enum KeyCode
	{
		None = 0,
		A = 97,
		D = 100,
		G = 103,
		H = 104,
		O = 111,
		S = 115,
		W = 119
	}
}
