// The engine stand-in's own entry for the host and the tests: the objects of the running level, one frame's
// steps (Start, FixedUpdate, Update, coroutines, LateUpdate, end of frame, destroys), input for the next frame
// and loading a level, whose objects the host builds through LevelBuilder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> _objects = new List<GameObject>();
		static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		static readonly List<(Object obj, float time)> _destroyQueue = new List<(Object, float)>();
		static readonly List<Action> _nextFrame = new List<Action>();
		static readonly List<MonoBehaviour> _toStart = new List<MonoBehaviour>();
		static List<MonoBehaviour> _frameBehaviours = new List<MonoBehaviour>();
		static (int index, AsyncOperation operation)? _pendingLevel;

		// Seconds of unscaled time a frame stands for.
		public static float FrameStep = 1f / 30f;
		// Builds a level's objects when the game loads it (set by the host or a test).
		public static Action<int> LevelBuilder;
		// The names of the levels in build order, for Application.LoadLevel(name) and loadedLevelName.
		public static string[] LevelNames = new string[0];
		public static readonly List<string> Logs = new List<string>();
		public static readonly List<Exception> Errors = new List<Exception>();
		public static bool Quiet;

		// Clears every object and all time and input state, as a new start of the player.
		public static void Reset()
		{
			foreach (GameObject go in _objects.ToList())
			{
				go._keepOnLoad = false;
				Object.DestroyImmediate(go);
			}
			_objects.Clear();
			_coroutines.Clear();
			_destroyQueue.Clear();
			_pendingLevel = null;
			_nextFrame.Clear();
			_toStart.Clear();
			_frameBehaviours.Clear();
			Logs.Clear();
			Errors.Clear();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Forget();
			AudioListener.pause = false;
			Application.loadedLevel = 0;
		}

		internal static void Register(GameObject go)
		{
			_objects.Add(go);
		}

		internal static void Unregister(GameObject go)
		{
			_objects.Remove(go);
		}

		internal static IEnumerable<GameObject> AllObjects()
		{
			return _objects.Where(g => !g._destroyed).ToList();
		}

		// The objects active in the hierarchy, found from the roots down without entering inactive ones.
		internal static List<GameObject> ActiveObjects()
		{
			List<GameObject> active = new List<GameObject>();
			foreach (GameObject root in _objects.Where(g => !g._destroyed && g.activeSelf && g.transform.parent == null).ToList())
			{
				CollectActive(root.transform, active);
			}
			return active;
		}

		static void CollectActive(Transform t, List<GameObject> into)
		{
			into.Add(t.gameObject);
			foreach (Transform child in t.Children)
			{
				if (child.gameObject.activeSelf && !child.gameObject._destroyed)
				{
					CollectActive(child, into);
				}
			}
		}

		internal static void ReportException(Exception e)
		{
			Errors.Add(e);
			Debug.LogError(e.ToString());
		}

		public static void Step(int frames)
		{
			for (int i = 0; i < frames; i++)
			{
				Step();
			}
		}

		// Runs frames until the condition holds; false when it still doesn't after maxFrames.
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames && !condition(); i++)
			{
				Step();
			}
			return condition();
		}

		public static void Step()
		{
			Time.BeginFrame(FrameStep);
			StartNew();
			_frameBehaviours = ActiveObjects().SelectMany(g => g.Components.OfType<MonoBehaviour>()).ToList();
			while (Time.timeScale > 0f && Time.fixedTime + Time.fixedDeltaTime <= Time.time)
			{
				Time.BeginFixedStep();
				foreach (MonoBehaviour mb in Running("FixedUpdate"))
				{
					mb.Call("FixedUpdate");
				}
				Physics.Step(Time.fixedDeltaTime);
				RunCoroutines(c => c.Waiting is WaitForFixedUpdate);
				Time.EndFixedStep();
			}
			StartNew();
			foreach (Action action in _nextFrame.ToList())
			{
				_nextFrame.Remove(action);
				action();
			}
			foreach (MonoBehaviour mb in Running("Update"))
			{
				mb.Call("Update");
			}
			RunCoroutines(Resumable);
			foreach (MonoBehaviour mb in Running("LateUpdate"))
			{
				mb.Call("LateUpdate");
			}
			RunCoroutines(c => c.Waiting is WaitForEndOfFrame);
			foreach (var entry in _destroyQueue.Where(d => d.time <= Time.time).ToList())
			{
				_destroyQueue.Remove(entry);
				Object.DestroyImmediate(entry.obj);
			}
			Input.EndFrame();
			AdvanceLevelLoad();
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			return AllObjects().SelectMany(g => g.Components.OfType<MonoBehaviour>()).ToList();
		}

		// The scripts of this frame that have the message, each checked as its turn comes.
		static IEnumerable<MonoBehaviour> Running(string message)
		{
			return _frameBehaviours.Where(mb => MonoBehaviour.FindMethod(mb.GetType(), message) != null
				&& mb._started && !mb._destroyed && mb.enabled && mb.gameObject.activeInHierarchy);
		}

		// A script awoken or enabled and not started yet: Start runs before its first update.
		internal static void AwaitStart(MonoBehaviour mb)
		{
			if (!mb._started && !_toStart.Any(other => ReferenceEquals(other, mb)))
			{
				_toStart.Add(mb);
			}
		}

		static void StartNew()
		{
			_toStart.RemoveAll(mb => mb._destroyed || mb._started);
			List<MonoBehaviour> ready;
			while ((ready = _toStart.Where(mb => !mb._destroyed && !mb._started && mb.enabled && mb.gameObject.activeInHierarchy).ToList()).Count > 0)
			{
				foreach (MonoBehaviour mb in ready.Where(mb => !mb._destroyed))
				{
					_toStart.Remove(mb);
					mb._started = true;
					mb.Call("Start");
				}
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine(owner, routine, methodName);
			_coroutines.Add(coroutine);
			Advance(coroutine);
			return coroutine;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in _coroutines.Where(c => c.Owner == (object)owner && which(c)).ToList())
			{
				c.Done = true;
				_coroutines.Remove(c);
			}
		}

		static bool Resumable(Coroutine c)
		{
			switch (c.Waiting)
			{
				case WaitForSeconds wait:
					return Time.time >= c.ResumeAt;
				case WaitForEndOfFrame _:
				case WaitForFixedUpdate _:
					return false;
				case Coroutine other:
					return other.Done;
				case AsyncOperation operation:
					return operation.isDone;
				case WWW www:
					return www.isDone;
				default:
					return c.LastFrame < Time.frameCount;
			}
		}

		static void RunCoroutines(Func<Coroutine, bool> ready)
		{
			foreach (Coroutine c in _coroutines.ToList())
			{
				if (!c.Done && _coroutines.Contains(c) && ready(c))
				{
					Advance(c);
				}
			}
		}

		static void Advance(Coroutine c)
		{
			c.LastFrame = Time.frameCount;
			while (true)
			{
				bool more;
				try
				{
					more = c.Routine.MoveNext();
				}
				catch (Exception e)
				{
					ReportException(e);
					more = false;
				}
				if (c.Done)
				{
					return;
				}
				if (!more)
				{
					c.Done = true;
					_coroutines.Remove(c);
					// As in Unity, a coroutine waiting on this one goes on at once, in the same frame.
					foreach (Coroutine waiting in _coroutines.Where(w => w.Waiting == (object)c && !w.Done).ToList())
					{
						Advance(waiting);
					}
					return;
				}
				object yielded = c.Routine.Current;
				if (yielded is IEnumerator nested)
				{
					yielded = StartCoroutine(c.Owner, nested, null);
					if (yielded == null || ((Coroutine)yielded).Done)
					{
						continue;
					}
				}
				c.Waiting = yielded;
				if (yielded is WaitForSeconds wait)
				{
					c.ResumeAt = Time.time + wait.Seconds;
				}
				return;
			}
		}

		// Runs an answer of a stand-in service (a callback, an event) on the next frame, as a service answers later.
		internal static void NextFrame(Action action)
		{
			_nextFrame.Add(action);
		}

		internal static void QueueDestroy(Object obj, float time)
		{
			_destroyQueue.Add((obj, time));
		}

		internal static void RequestLevel(int index, AsyncOperation operation)
		{
			// With no LevelNames set, any index of zero or more is accepted here, while Unity
			// rejects a level that isn't in the build settings.
			if (index < 0 || (LevelNames.Length > 0 && index >= LevelNames.Length))
			{
				Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			_pendingLevel = (index, operation);
		}

		static void AdvanceLevelLoad()
		{
			if (_pendingLevel == null)
			{
				return;
			}
			var (index, operation) = _pendingLevel.Value;
			if (operation != null)
			{
				// Progress rises by a fixed 0.3 per frame here, capped at 0.9, so a load with
				// activation allowed finishes on the third frame (0.3, 0.6, 0.9); Unity's progress
				// follows the real loading work.
				operation.progress = Math.Min(0.9f, operation.progress + 0.3f);
				if (operation.progress < 0.9f || !operation.allowSceneActivation)
				{
					return;
				}
			}
			_pendingLevel = null;
			LoadLevelNow(index);
			if (operation != null)
			{
				operation.progress = 1f;
				operation.isDone = true;
			}
		}

		static void LoadLevelNow(int index)
		{
			foreach (GameObject go in AllObjects().Where(g => g.transform.parent == null && !g._keepOnLoad).ToList())
			{
				Object.DestroyImmediate(go);
			}
			_destroyQueue.RemoveAll(d => !d.obj);
			Application.loadedLevel = index;
			Time.LevelLoaded();
			Debug.Log("Loaded level " + index + (index < LevelNames.Length ? " (" + LevelNames[index] + ")" : ""));
			LevelBuilder?.Invoke(index);
			foreach (MonoBehaviour mb in Behaviours().Where(mb => mb._awoken))
			{
				mb.Call("OnLevelWasLoaded", index);
			}
		}

		// Starts the player: level 0, as the Unity player does.
		public static void LoadFirstLevel()
		{
			LoadLevelNow(0);
		}

		// Instantiate: a copy of the object with its components and children; references inside the copied
		// hierarchy point at the copies, as in Unity.
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				return CopyAsset(original);
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneTree(source, null, map);
			copy.name = source.name + "(Clone)";
			if (position.HasValue)
			{
				copy.transform.position = position.Value;
				copy.transform.rotation = rotation.Value;
			}
			foreach (var pair in map.ToList())
			{
				if (pair.Key is Component from && !(from is Transform))
				{
					CopyFields(from, pair.Value, map);
				}
			}
			if (copy.activeInHierarchy)
			{
				foreach (Transform t in copy.transform.SelfAndDescendants().ToList())
				{
					if (t.gameObject.activeInHierarchy)
					{
						t.gameObject.Activated();
					}
				}
			}
			return original is GameObject ? copy : (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name);
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.SetActive(source.activeSelf);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.transform.SetParent(parent, false);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.Components.Where(c => !(c is Transform)))
			{
				Component made = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(made);
				map[c] = made;
			}
			foreach (Transform child in source.transform.Children)
			{
				CloneTree(child.gameObject, copy.transform, map);
			}
			return copy;
		}

		static Object CopyAsset(Object original)
		{
			Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
			copy.name = original.name + "(Clone)";
			return copy;
		}

		// Copies what Unity serializes: the engine's and plug-ins' own state, and a script's public or
		// [SerializeField] fields; arrays, lists and [Serializable] classes are copied deeply.
		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			bool engineType = from.GetType().Assembly == typeof(Engine).Assembly;
			for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool engineLevel = t.Assembly == typeof(Engine).Assembly;
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool serialized = engineLevel && engineType
						? !field.Name.StartsWith("_awoken") && field.Name != "_started"
						: (field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && !field.IsDefined(typeof(NonSerializedAttribute), false) && !field.IsInitOnly;
					if (serialized && !field.IsLiteral)
					{
						field.SetValue(to, CopyValue(field.GetValue(from), map, engineLevel));
					}
				}
			}
		}

		static object CopyValue(object value, Dictionary<object, object> map, bool engineLevel)
		{
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
			{
				return value;
			}
			if (map.TryGetValue(value, out object mapped))
			{
				return mapped;
			}
			// A delegate in a copied field keeps the same value in the clone here; Unity doesn't
			// serialize delegates, so its clone keeps what its own construction gives.
			if (value is Object || value is Delegate || value.GetType().IsValueType)
			{
				return value;
			}
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
				{
					copy.SetValue(CopyValue(array.GetValue(i), map, engineLevel), i);
				}
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
				{
					copy.Add(CopyValue(item, map, engineLevel));
				}
				return copy;
			}
			if (value.GetType().IsDefined(typeof(SerializableAttribute), false) && !engineLevel && value.GetType().GetConstructor(Type.EmptyTypes) != null)
			{
				object copy = Activator.CreateInstance(value.GetType());
				CopyFields(value, copy, map);
				return copy;
			}
			// Any other reference, such as a Dictionary or an object of a class without
			// [Serializable], is shared with the original here; Unity serializes neither, so its
			// clone keeps what its own construction gives.
			return value;
		}
	}
}
