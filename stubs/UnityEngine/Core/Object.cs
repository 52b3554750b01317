// Stand-in for UnityEngine.Object: names, ids, instantiating, destroying and finding the engine's objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public partial class Object
	{
		static int _nextId;
		int _id = ++_nextId;
		string _name = "";
		internal bool _destroyed;

		public string name
		{
			get { return NameOf(); }
			set { SetName(value); }
		}

		internal virtual string NameOf()
		{
			return _name;
		}

		internal virtual void SetName(string value)
		{
			_name = value;
		}

		public int GetInstanceID()
		{
			return _id;
		}

		public override int GetHashCode()
		{
			return _id;
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : other == null && !Alive(this);
		}

		public override string ToString()
		{
			// Unlike Unity, which prints the full type name with its namespace, this stub prints
			// only the short type name, as in "Player (GameObject)".
			return name + " (" + GetType().Name + ")";
		}

		static bool Alive(Object o)
		{
			return !ReferenceEquals(o, null) && !o._destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aliveA = Alive(a), aliveB = Alive(b);
			if (!aliveA || !aliveB)
			{
				return aliveA == aliveB;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return Alive(o);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Clone(original, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Engine.Clone(original, null, null);
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (Alive(obj))
			{
				Engine.QueueDestroy(obj, Time.time + t);
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			if (Alive(obj))
			{
				obj.DestroyNow();
			}
		}

		internal virtual void DestroyNow()
		{
			_destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
			{
				go.transform.root.gameObject._keepOnLoad = true;
			}
		}

		public static Object FindObjectOfType(Type type)
		{
			return FindObjectsOfType(type).FirstOrDefault();
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			if (typeof(GameObject).IsAssignableFrom(type))
			{
				return Engine.ActiveObjects().ToArray();
			}
			return Engine.ActiveObjects()
				.SelectMany(g => g.Components).Where(c => type.IsInstanceOfType(c) && Enabled(c)).ToArray();
		}

		static bool Enabled(Component c)
		{
			return !(c is Behaviour b) || b.enabled;
		}
	}
}
