// Stand-in for UnityEngine.GameObject: components, activation, tags and layers, finding and messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed partial class GameObject : Object
	{
		internal readonly List<Component> Components = new List<Component>();
		internal bool _keepOnLoad;
		bool _activeSelf = true;

		/// <summary>
		/// A plain field here that takes any string; Unity only accepts a tag defined in the Tag
		/// Manager.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			Attach(new Transform());
			Engine.Register(this);
		}

		public Transform transform
		{
			get { return (Transform)Components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return _activeSelf; }
		}

		public bool activeInHierarchy
		{
			get { return _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (value == _activeSelf)
			{
				return;
			}
			List<GameObject> before = transform.SelfAndDescendants().Select(t => t.gameObject).Where(g => g.activeInHierarchy).ToList();
			_activeSelf = value;
			if (value)
			{
				foreach (GameObject go in transform.SelfAndDescendants().Select(t => t.gameObject).Where(g => g.activeInHierarchy).ToList())
				{
					go.Activated();
				}
			}
			else
			{
				foreach (GameObject go in before)
				{
					go.Deactivated();
				}
			}
		}

		internal void Activated()
		{
			foreach (MonoBehaviour mb in Components.OfType<MonoBehaviour>().ToList())
			{
				mb.Wake();
			}
		}

		internal void Deactivated()
		{
			foreach (MonoBehaviour mb in Components.OfType<MonoBehaviour>().ToList())
			{
				mb.Sleep();
			}
		}

		public bool CompareTag(string value)
		{
			return tag == value;
		}

		internal void Attach(Component component)
		{
			component._gameObject = this;
			Components.Add(component);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(required.RequiredType) == null)
				{
					AddComponent(required.RequiredType);
				}
			}
			Component component = (Component)Activator.CreateInstance(type, true);
			Attach(component);
			if (component is MonoBehaviour mb && activeInHierarchy)
			{
				mb.Wake();
			}
			return component;
		}

		public T GetComponent<T>()
		{
			return Components.OfType<T>().FirstOrDefault(c => ((Object)(object)c) != null);
		}

		public Component GetComponent(Type type)
		{
			return Components.FirstOrDefault(c => type.IsInstanceOfType(c) && c != null);
		}

		public T[] GetComponents<T>()
		{
			return Components.Where(c => c != null).OfType<T>().ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentsInChildren<T>(false).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return transform.SelfAndDescendants().Select(t => t.gameObject)
				.Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T found = t.gameObject.GetComponent<T>();
				if (found != null)
				{
					return found;
				}
			}
			return default(T);
		}

		/// <summary>
		/// Only this three-argument form exists here; Unity also has SendMessage with just the
		/// name, or with the name and a value.
		/// </summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (MonoBehaviour mb in Components.OfType<MonoBehaviour>().ToList())
			{
				received |= mb.Receive(methodName, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
			}
		}

		public void BroadcastMessage(string methodName)
		{
			BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, object value)
		{
			BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (GameObject go in transform.SelfAndDescendants().Select(t => t.gameObject).Where(g => g.activeInHierarchy).ToList())
			{
				foreach (MonoBehaviour mb in go.Components.OfType<MonoBehaviour>().ToList())
				{
					received |= mb.Receive(methodName, value);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver on " + name);
			}
		}

		internal override void DestroyNow()
		{
			if (_destroyed)
			{
				return;
			}
			foreach (Transform child in transform.Children.ToList())
			{
				child.gameObject.DestroyNow();
			}
			if (activeInHierarchy)
			{
				Deactivated();
			}
			transform.parent = null;
			base.DestroyNow();
			foreach (Component c in Components.ToList())
			{
				c.DestroyNow();
			}
			Engine.Unregister(this);
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				GameObject root = Engine.AllObjects().FirstOrDefault(g => g.transform.parent == null && g.name == parts[0]);
				Transform found = root == null ? null : root.transform.Find(parts[1]);
				return found != null && found.gameObject.activeInHierarchy ? found.gameObject : null;
			}
			return Engine.AllObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectsWithTag(tag).FirstOrDefault();
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindWithTag(tag);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.AllObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}

		public static Object[] FindSceneObjectsOfType(Type type)
		{
			return FindObjectsOfType(type);
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}
}
