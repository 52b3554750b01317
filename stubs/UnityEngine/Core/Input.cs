// Stand-in for UnityEngine.Input: the mouse and touches that the host or a test sets for the next frame; no key is ever pressed.
// A single touch also drives mouse button 0, as on a phone.

namespace UnityEngine
{
	public static class Input
	{
		static readonly bool[] _held = new bool[3], _down = new bool[3], _up = new bool[3];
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
			return false;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return false;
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
			_touches = new[] { new Touch { fingerId = 0, position = position, phase = phase } };
			SetMouse(position, phase != TouchPhase.Ended && phase != TouchPhase.Canceled);
		}

		internal static void EndFrame()
		{
			for (int i = 0; i < 3; i++)
			{
				_down[i] = _up[i] = false;
			}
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
		A = 97,
		D = 100,
		G = 103,
		H = 104,
		O = 111,
		S = 115,
		W = 119
	}
}
