// Stand-in for the engine's player loop: Engine is the frame driver that the host and the tests
// run (Step one frame, Run some seconds of frames, RunUntil a condition), with coroutines,
// Invoke, deferred Destroy, Instantiate as a deep copy and scene loading by registered builders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator m_routine;
		internal string m_methodName;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal object m_wait;
		internal float m_resumeAt;
		internal int m_frame;
		internal bool m_done;
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float timeScale = 1f;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class Engine
	{
		internal class Invocation { public string name; public float due; }
		class PendingDestroy { public Object obj; public float at; }

		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<PendingDestroy> s_destroys = new List<PendingDestroy>();
		static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();
		static string s_pendingScene;
		static int s_frame;	// frames run, for a coroutine's yield of one frame

		/// <summary>Seconds per frame that Run and RunUntil use.</summary>
		public static float frameTime = 1f / 30f;
		public static string activeScene { get; private set; }

		internal static void Register(GameObject go) { s_objects.Add(go); }
		internal static IEnumerable<GameObject> Objects() { return s_objects.Where(g => !g.m_destroyed).ToList(); }

		// ---- messages ----

		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			var key = (type, name, argCount);
			MethodInfo m;
			if (!s_methods.TryGetValue(key, out m))
			{
				for (Type t = type; t != null && m == null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == argCount);
				s_methods[key] = m;
			}
			return m;
		}

		/// <summary>Calls a message method by name, if the behaviour has one; an exception is logged, as the engine does.</summary>
		internal static void Call(MonoBehaviour b, string message)
		{
			MethodInfo m = FindMethod(b.GetType(), message, 0);
			if (m == null)
				return;
			try { m.Invoke(b, null); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
		}

		internal static void Awaken(Component c)
		{
			var b = c as MonoBehaviour;
			if (b == null || b.m_awakened)
				return;
			b.m_awakened = true;
			Call(b, "Awake");
			if (b.enabled && !b.m_destroyed && b.gameObject.activeInHierarchy)
				Call(b, "OnEnable");
		}

		internal static void ActivationChanged(GameObject go, bool active)
		{
			foreach (Component c in Subtree(go).SelectMany(g => g.m_components).ToList())
			{
				var b = c as MonoBehaviour;
				if (b == null || b.m_destroyed)
					continue;
				if (active && b.gameObject.activeInHierarchy)
				{
					if (!b.m_awakened)
						Awaken(b);
					else if (b.enabled)
						Call(b, "OnEnable");
				}
				else if (!active && b.m_awakened)
				{
					b.StopAllCoroutines();
					if (b.enabled)
						Call(b, "OnDisable");
				}
			}
		}

		static IEnumerable<GameObject> Subtree(GameObject go)
		{
			yield return go;
			foreach (Transform child in go.transform.m_children.ToList())
				foreach (GameObject g in Subtree(child.gameObject))
					yield return g;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { m_routine = routine, m_methodName = methodName };
			c.m_stack.Push(routine);
			owner.m_coroutines.Add(c);
			Advance(c);
			return c;
		}

		static bool Ready(Coroutine c)
		{
			object w = c.m_wait;
			if (w is WaitForSeconds)
				return Time.time >= c.m_resumeAt;
			if (w is Coroutine)
				return ((Coroutine)w).m_done;
			if (w is AsyncOperation)
				return ((AsyncOperation)w).isDone;
			if (w is CustomYieldInstruction)
				return !((CustomYieldInstruction)w).keepWaiting;
			return c.m_frame < s_frame;
		}

		static void Advance(Coroutine c)
		{
			while (!c.m_done)
			{
				IEnumerator top = c.m_stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogError(e); c.m_done = true; return; }
				if (!moved)
				{
					c.m_stack.Pop();
					if (c.m_stack.Count == 0)
						c.m_done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator && !(y is CustomYieldInstruction))
				{
					c.m_stack.Push((IEnumerator)y);
					continue;
				}
				c.m_wait = y;
				c.m_frame = s_frame;
				if (y is WaitForSeconds)
					c.m_resumeAt = Time.time + ((WaitForSeconds)y).m_Seconds;
				if (y is Coroutine && ((Coroutine)y).m_done)
					continue;
				return;
			}
		}

		// ---- the frame ----

		static bool Live(MonoBehaviour b) { return !b.m_destroyed && b.m_awakened && b.enabled && b.gameObject.activeInHierarchy; }

		static List<MonoBehaviour> Behaviours()
		{
			return s_objects.Where(g => !g.m_destroyed).SelectMany(g => g.m_components).OfType<MonoBehaviour>().ToList();
		}

		/// <summary>Runs one frame of deltaTime seconds (scaled by Time.timeScale).</summary>
		public static void Step(float deltaTime)
		{
			s_frame++;
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.unscaledTime += deltaTime;
			Input.NextFrame();

			List<MonoBehaviour> all = Behaviours();
			foreach (MonoBehaviour b in all)
				if (Live(b) && !b.m_started)
				{
					b.m_started = true;
					Call(b, "Start");
				}
			foreach (MonoBehaviour b in all)
				if (Live(b))
					Call(b, "Update");
			foreach (MonoBehaviour b in all)
			{
				if (b.m_destroyed || !b.gameObject.activeInHierarchy)
					continue;
				foreach (Invocation i in b.m_invokes.ToList())
					if (Time.time >= i.due && b.m_invokes.Contains(i))
					{
						b.m_invokes.Remove(i);
						FindMethod(b.GetType(), i.name, 0)?.Invoke(b, null);
					}
				foreach (Coroutine c in b.m_coroutines.ToList())
					if (!c.m_done && Ready(c))
						Advance(c);
				b.m_coroutines.RemoveAll(c => c.m_done);
			}
			foreach (MonoBehaviour b in all)
				if (Live(b))
					Call(b, "LateUpdate");

			foreach (PendingDestroy d in s_destroys.ToList())
				if (Time.time >= d.at)
				{
					s_destroys.Remove(d);
					DestroyNow(d.obj);
				}
			if (s_pendingScene != null)
			{
				string scene = s_pendingScene;
				s_pendingScene = null;
				LoadSceneNow(scene);
			}
		}

		/// <summary>Runs frames of frameTime seconds until the given seconds of real frame time have passed.</summary>
		public static void Run(float seconds)
		{
			for (float t = 0f; t < seconds - 1e-4f; t += frameTime)
				Step(frameTime);
		}

		/// <summary>Runs frames until the condition holds (web requests complete in real time); false on time-out.</summary>
		public static bool RunUntil(Func<bool> condition, float timeoutSeconds = 10f)
		{
			DateTime end = DateTime.Now.AddSeconds(timeoutSeconds);
			while (!condition())
			{
				if (DateTime.Now > end)
					return false;
				Step(frameTime);
				System.Threading.Thread.Sleep(1);
			}
			return true;
		}

		// ---- destroy ----

		internal static void Destroy(Object obj, float t)
		{
			if (obj != null)
				s_destroys.Add(new PendingDestroy { obj = obj, at = Time.time + t });
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null)
				return;
			var go = obj as GameObject;
			if (go == null)
			{
				var c = obj as Component;
				if (c != null)
				{
					DestroyComponent(c);
					c.gameObject.m_components.Remove(c);
				}
				obj.m_destroyed = true;
				return;
			}
			foreach (GameObject g in Subtree(go).ToList())
			{
				foreach (Component c in g.m_components.ToList())
					DestroyComponent(c);
				g.m_destroyed = true;
			}
			go.transform.SetParent(null, false);
			s_objects.RemoveAll(g => g.m_destroyed);
		}

		static void DestroyComponent(Component c)
		{
			var b = c as MonoBehaviour;
			if (b != null && b.m_awakened && !b.m_destroyed)
			{
				b.StopAllCoroutines();
				b.CancelInvoke();
				if (b.enabled && b.gameObject.activeInHierarchy)
					Call(b, "OnDisable");
				Call(b, "OnDestroy");
			}
			c.m_destroyed = true;
		}

		// ---- scenes ----

		/// <summary>Registers the code that builds a scene's root objects under the scene's name.</summary>
		public static void RegisterScene(string name, Action builder) { s_scenes[name] = builder; }

		internal static void LoadScene(string name) { s_pendingScene = name; }

		static void LoadSceneNow(string name)
		{
			foreach (GameObject g in Objects().Where(g => g.transform.parent == null && !g.m_dontDestroy && !g.m_isPrefab))
				DestroyNow(g);
			activeScene = name;
			// A name never passed to RegisterScene throws KeyNotFoundException here, after the old
			// scene's objects are already destroyed; Unity instead logs an error that the scene
			// cannot be loaded and keeps the current scene.
			s_scenes[name]();
		}

		/// <summary>Destroys every object and resets time, input, prefs and assets: a fresh start for a test.</summary>
		public static void Reset()
		{
			foreach (GameObject g in Objects().Where(g => g.transform.parent == null).ToList())
				DestroyNow(g);
			s_objects.Clear();
			s_destroys.Clear();
			s_pendingScene = null;
			activeScene = null;
			Time.time = Time.unscaledTime = Time.deltaTime = 0f;
			Time.timeScale = 1f;
			Input.Release();
			PlayerPrefs.DeleteAll();
			Resources.ClearCache();
		}

		// ---- instantiate: a deep copy of the hierarchy, with references inside it remapped ----

		internal static Object Instantiate(Object original, Transform parent)
		{
			var src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree(src, map);
			foreach (KeyValuePair<Object, Object> pair in map.ToList())
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map);
			clone.name = src.name + "(Clone)";
			foreach (GameObject g in Subtree(clone))
				Register(g);
			if (parent != null)
				clone.transform.SetParent(parent, false);
			if (clone.activeInHierarchy)
				ActivationChanged(clone, true);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, false) { layer = src.layer, m_activeSelf = src.m_activeSelf };
			map[src] = go;
			Transform st = src.transform, t = go.transform;
			map[st] = t;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			foreach (Component c in src.m_components.Skip(1).Where(c => !c.m_destroyed))
			{
				Component copy = go.AddComponentSilently(c.GetType());
				if (c is Behaviour)
					((Behaviour)copy).enabled = ((Behaviour)c).enabled;
				map[c] = copy;
			}
			foreach (Transform child in st.m_children)
				CloneTree(child.gameObject, map).transform.SetParent(t, false);
			return go;
		}

		static readonly Assembly s_engine = typeof(Object).Assembly;

		/// <summary>Copies what the engine serialises: public and [SerializeField] fields (every field of the stand-ins' own types).</summary>
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool serialised = t.Assembly == s_engine || ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)));
					object value;
					if (serialised && TryCopy(f.GetValue(src), map, out value))
						f.SetValue(dst, value);
				}
		}

		static bool TryCopy(object v, Dictionary<Object, Object> map, out object copy)
		{
			copy = v;
			// A null field of a [Serializable] class type stays null in the copy here, whereas
			// Unity's serialiser gives such a field a new instance when it instantiates.
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum)
				return true;
			var o = v as Object;
			if (o != null)
			{
				Object mapped;
				if (map.TryGetValue(o, out mapped))
					copy = mapped;
				return true;
			}
			var array = v as Array;
			if (array != null)
			{
				Array a = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e;
					TryCopy(array.GetValue(i), map, out e);
					a.SetValue(e, i);
				}
				copy = a;
				return true;
			}
			Type type = v.GetType();
			// A List<T> is copied whatever its element type, and any element that cannot be copied
			// is shared by reference between the original and the clone; Unity serialises a list
			// only when its element type is itself serialisable, and otherwise leaves the field as
			// the new component starts it.
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)v)
				{
					object e;
					TryCopy(item, map, out e);
					list.Add(e);
				}
				copy = list;
				return true;
			}
			// Any struct is copied by value here, with or without [Serializable]. Unity copies
			// only its own value types and [Serializable] structs, and leaves other struct fields
			// at the new component's defaults.
			if (type.IsValueType)
				return true;
			if (!type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly == typeof(object).Assembly || type.GetConstructor(Type.EmptyTypes) == null)
				return false;
			copy = Activator.CreateInstance(type);
			CopyFields(v, copy, map);
			return true;
		}
	}
}
