// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: the engine's messages (Awake, OnEnable,
// Start, the updates, OnDisable, OnDestroy), SendMessage and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public partial class Component : Object
	{
		internal GameObject _gameObject;

		public GameObject gameObject
		{
			get { return _gameObject; }
		}

		public Transform transform
		{
			get { return _gameObject.transform; }
		}

		public string tag
		{
			get { return _gameObject.tag; }
			set { _gameObject.tag = value; }
		}

		internal override string NameOf()
		{
			return _gameObject == null ? base.NameOf() : _gameObject.name;
		}

		internal override void SetName(string value)
		{
			if (_gameObject == null)
			{
				base.SetName(value);
			}
			else
			{
				_gameObject.name = value;
			}
		}

		public bool CompareTag(string value)
		{
			return _gameObject.CompareTag(value);
		}

		public T GetComponent<T>()
		{
			return _gameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return _gameObject.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return _gameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return _gameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return _gameObject.GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return _gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return _gameObject.GetComponentInParent<T>();
		}

		/// <summary>
		/// Component has only BroadcastMessage here, not SendMessage; Unity's Component has both.
		/// </summary>
		public void BroadcastMessage(string methodName)
		{
			_gameObject.BroadcastMessage(methodName);
		}

		public void BroadcastMessage(string methodName, object value)
		{
			_gameObject.BroadcastMessage(methodName, value);
		}

		internal override void DestroyNow()
		{
			if (_destroyed)
			{
				return;
			}
			OnRemoved();
			base.DestroyNow();
			_gameObject?.Components.Remove(this);
		}

		internal virtual void OnRemoved()
		{
		}
	}

	public partial class Behaviour : Component
	{
		bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (value == _enabled)
				{
					return;
				}
				_enabled = value;
				EnabledChanged();
			}
		}

		internal virtual void EnabledChanged()
		{
		}
	}

	public partial class MonoBehaviour : Behaviour
	{
		static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
		internal bool _awoken;
		internal bool _started;

		internal static MethodInfo FindMethod(Type type, string name)
		{
			lock (_methods)
			{
				if (!_methods.TryGetValue((type, name), out MethodInfo found))
				{
					for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
					{
						found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
							.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract)
							.OrderBy(m => m.GetParameters().Length).FirstOrDefault();
					}
					_methods[(type, name)] = found;
				}
				return found;
			}
		}

		// Calls a message of the engine's (Awake, Update, ...) when the script has it; a coroutine form runs as one.
		internal bool Call(string message, object value = null)
		{
			MethodInfo method = FindMethod(GetType(), message);
			if (method == null)
			{
				return false;
			}
			try
			{
				object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
				object result = method.Invoke(this, args);
				if (result is IEnumerator routine)
				{
					StartCoroutine(routine);
				}
			}
			catch (TargetInvocationException e)
			{
				Engine.ReportException(e.InnerException);
			}
			return true;
		}

		internal bool Receive(string methodName, object value)
		{
			return Call(methodName, value);
		}

		// The object became active in the hierarchy, or the script was added to an active one.
		internal void Wake()
		{
			if (!_awoken)
			{
				_awoken = true;
				Call("Awake");
				if (_destroyed || !gameObject.activeInHierarchy)
				{
					return;
				}
			}
			if (enabled)
			{
				Call("OnEnable");
			}
			Engine.AwaitStart(this);
		}

		internal void Sleep()
		{
			if (_awoken && enabled)
			{
				Call("OnDisable");
			}
			StopAllCoroutines();
		}

		internal override void EnabledChanged()
		{
			if (_awoken && gameObject.activeInHierarchy)
			{
				Call(enabled ? "OnEnable" : "OnDisable");
				Engine.AwaitStart(this);
			}
		}

		internal override void OnRemoved()
		{
			if (_gameObject != null && !_gameObject._destroyed && _gameObject.activeInHierarchy)
			{
				Sleep();
			}
			if (_awoken)
			{
				Call("OnDestroy");
			}
			StopAllCoroutines();
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo method = FindMethod(GetType(), methodName);
			if (method == null)
			{
				Debug.LogError("Coroutine " + methodName + " couldn't be started on " + name);
				return null;
			}
			object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
			return Engine.StartCoroutine(this, (IEnumerator)method.Invoke(this, args), methodName);
		}

		public void StopCoroutine(string methodName)
		{
			Engine.StopCoroutines(this, c => c.MethodName == methodName);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Engine.StopCoroutines(this, c => c.Routine == routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			Engine.StopCoroutines(this, c => c == routine);
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutines(this, c => true);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
