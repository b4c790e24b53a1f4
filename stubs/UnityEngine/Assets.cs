// Stand-in for the engine's assets and rendering components. Art (textures, sprites, materials) is a
// blank placeholder for any path. A prefab path is listed in src/Resources/prefabs.json with the
// component types of its root; text data loads from src/Resources/<path>. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class Texture : Object
	{
		public int width = 256, height = 256;
	}

	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class Mesh : Object { }

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit };
		}
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
		public string sortingLayerName = "Default";
		public int sortingOrder;
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;

		/// <summary>The sprite's size in world units, scaled by the transform.</summary>
		public Bounds bounds
		{
			get
			{
				if (sprite == null)
					return new Bounds(transform.position, Vector3.zero);
				Vector3 s = transform.lossyScale;
				var size = new Vector3(sprite.rect.width / sprite.pixelsPerUnit * s.x, sprite.rect.height / sprite.pixelsPerUnit * s.y, 0f);
				return new Bounds(transform.position, size);
			}
		}
	}

	public class Collider : Component { }
	public class Collider2D : Component { }

	/// <summary>A particle system that only keeps whether it is playing.</summary>
	public class ParticleSystem : Component
	{
		bool m_playing;
		public void Play() { m_playing = true; }
		public void Stop() { m_playing = false; }
		public void Clear() { }
		public bool IsAlive() { return m_playing; }
	}

	/// <summary>A legacy animation that only records the clip it was asked to play.</summary>
	public class Animation : Behaviour
	{
		public string playing;
		public bool Play(string animation) { playing = animation; return true; }
	}

	/// <summary>An orthographic camera (half height orthographicSize) that maps world and screen points.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 3.2f;
		public Color backgroundColor;

		float halfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / (2f * halfWidth) + 0.5f, (p.y - c.y) / (2f * orthographicSize) + 0.5f, p.z - c.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 c = transform.position;
			var origin = new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2f * halfWidth, c.y + (p.y / Screen.height - 0.5f) * 2f * orthographicSize, c.z);
			return new Ray(origin, new Vector3(0, 0, 1));
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();
		static Dictionary<string, string[]> s_prefabList;

		/// <summary>Folder of the game's data (src/Resources, copied beside the program).</summary>
		public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

		internal static void ClearCache() { s_prefabs.Clear(); }

		/// <summary>A prefab from prefabs.json, text data from its file (null when missing), else blank art.</summary>
		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(GameObject))
				return (T)(Object)LoadPrefab(path);
			if (typeof(T) == typeof(TextAsset))
			{
				string folder = Path.GetDirectoryName(Path.Combine(root, path));
				string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
				return file == null ? null : (T)(Object)new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
			}
			var art = (T)Activator.CreateInstance(typeof(T));
			art.name = Path.GetFileName(path);
			return art;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }

		static GameObject LoadPrefab(string path)
		{
			GameObject prefab;
			if (s_prefabs.TryGetValue(path, out prefab))
				return prefab;
			if (s_prefabList == null)
			{
				string file = Path.Combine(root, "prefabs.json");
				s_prefabList = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(file)) : new Dictionary<string, string[]>();
			}
			string[] types;
			if (!s_prefabList.TryGetValue(path, out types))
				return null;
			prefab = new GameObject(Path.GetFileName(path), false) { m_isPrefab = true };
			foreach (string typeName in types)
				prefab.AddComponent(FindType(typeName));
			FillFields(prefab, 0, path);
			s_prefabs[path] = prefab;
			return prefab;
		}

		/// <summary>
		/// Each null public or [SerializeField] field of a component or GameObject type gets a blank child
		/// holding that type (or links to an enclosing object holding that game class), and the components
		/// listed for its path ("prefab/field/field"); a null array
		/// or curve field an empty one, or for an array or list of components a child for each type listed.
		/// </summary>
		static void FillFields(GameObject go, int depth, string path)
		{
			foreach (Component c in go.m_components.ToList())
				for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						Type ft = f.FieldType;
						// A serialized array is empty and a curve flat, not null, as the engine loads them; an array
						// or list of components listed for its path holds a child for each listed type.
						if ((ft.IsArray || ft == typeof(AnimationCurve)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.GetValue(c) == null)
							f.SetValue(c, ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : new AnimationCurve());
						string[] items;
						if (f.GetValue(c) is System.Collections.IList list && list.Count == 0 && s_prefabList.TryGetValue(path + "/" + f.Name, out items))
						{
							System.Collections.IList filled = ft.IsArray ? Array.CreateInstance(ft.GetElementType(), items.Length) : list;
							for (int i = 0; i < items.Length; i++)
							{
								var item = new GameObject(f.Name + i, false);
								item.transform.SetParent(go.transform, false);
								Component added = item.AddComponent(FindType(items[i]));
								FillFields(item, depth + 1, path + "/" + f.Name);
								if (ft.IsArray) filled[i] = added; else filled.Add(added);
							}
							f.SetValue(c, filled);
						}
						if (depth > 2 || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(c) != null || ft.IsAbstract
							|| !(ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft)))
							continue;
						// A field of a game class that an enclosing object holds links to that object, as a part to its screen.
						Component outer = null;
						for (Transform p = go.transform.parent; p != null && outer == null && ft.Assembly != typeof(Component).Assembly; p = p.parent)
							outer = p.GetComponent(ft);
						if (outer != null)
						{
							f.SetValue(c, outer);
							continue;
						}
						var child = new GameObject(f.Name, false);
						child.transform.SetParent(go.transform, false);
						string[] types;
						if (s_prefabList.TryGetValue(path + "/" + f.Name, out types))
							foreach (string typeName in types)
								child.AddComponent(FindType(typeName));
						if (ft == typeof(GameObject))
							f.SetValue(c, child);
						else if (ft == typeof(Transform))
							f.SetValue(c, child.transform);
						else
						{
							f.SetValue(c, child.GetComponent(ft) ?? child.AddComponent(ft));
							FillFields(child, depth + 1, path + "/" + f.Name);
						}
					}
		}

		static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
		internal static Type FindType(string name)
		{
			Type type;
			if (!s_types.TryGetValue(name, out type))
				s_types[name] = type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
					.First(t => t.FullName == name && typeof(Component).IsAssignableFrom(t));
			return type;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>Loads a scene registered with Engine.RegisterScene at the end of this frame: what is not kept is destroyed, then its builder runs.</summary>
		public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
	}
}

namespace UnityEngine.UI
{
	/// <summary>The game's files import this namespace but call nothing in it.</summary>
	public class Text : Behaviour { }
}
