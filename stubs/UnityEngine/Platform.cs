// Stand-in for the engine's platform services: Input (set by the host or a test), Screen (1136x640),
// PlayerPrefs (in memory), Application, SystemInfo, LayerMask, and physics raycasts that hit nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public TouchPhase phase;
		public Vector2 position;
	}

	public static class Input
	{
		static Touch? s_touch;
		static bool s_pressedThisFrame;

		/// <summary>Puts one finger down at (x, y) (the host's `touch`), or moves it there.</summary>
		public static void Touch(float x, float y)
		{
			var pos = new Vector2(x, y);
			s_pressedThisFrame = s_touch == null;
			s_touch = new Touch { fingerId = 0, position = pos, phase = s_touch == null ? TouchPhase.Began : TouchPhase.Moved };
		}

		/// <summary>Lifts the finger (the host's `release`): one frame Ended, then no touch.</summary>
		public static void Release()
		{
			if (s_touch != null)
				s_touch = new Touch { fingerId = 0, position = s_touch.Value.position, phase = TouchPhase.Ended };
		}

		internal static void NextFrame()
		{
			if (s_pressedThisFrame)
				s_pressedThisFrame = false;
			else if (s_touch != null)
			{
				TouchPhase p = s_touch.Value.phase;
				if (p == TouchPhase.Ended)
					s_touch = null;
				else if (p == TouchPhase.Began || p == TouchPhase.Moved)
					s_touch = new Touch { fingerId = 0, position = s_touch.Value.position, phase = TouchPhase.Stationary };
			}
		}

		public static Touch[] touches { get { return s_touch == null ? new Touch[0] : new[] { s_touch.Value }; } }
		public static Vector3 mousePosition { get { return s_touch == null ? Vector3.zero : (Vector3)s_touch.Value.position; } }
		public static bool GetMouseButton(int button) { return button == 0 && s_touch != null && s_touch.Value.phase != TouchPhase.Ended; }
		public static float GetAxis(string axisName) { return 0f; }
	}

	public static class Screen
	{
		public static int width = 1136;
		public static int height = 640;
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();
		public static void SetInt(string key, int value) { s_values[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { object v; return s_values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static void SetString(string key, string value) { s_values[key] = value; }
		public static string GetString(string key, string defaultValue = "") { object v; return s_values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static void DeleteKey(string key) { s_values.Remove(key); }
		public static void DeleteAll() { s_values.Clear(); }
	}

	public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
	}

	public static class SystemInfo
	{
		static readonly string s_id = Guid.NewGuid().ToString("N");
		/// <summary>One id for this process, as a device has one.</summary>
		public static string deviceUniqueIdentifier { get { return s_id; } }
	}

	public struct LayerMask
	{
		static readonly List<string> s_layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
		/// <summary>Built-in layers keep their numbers; the game's own get the next free number on first use.</summary>
		public static int NameToLayer(string layerName)
		{
			int i = s_layers.IndexOf(layerName);
			if (i < 0)
			{
				s_layers.Add(layerName);
				i = s_layers.Count - 1;
			}
			return i;
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit { public Collider collider; }
	public struct RaycastHit2D { public Collider2D collider; }

	/// <summary>There is no physics scene: rays hit nothing.</summary>
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1) { hitInfo = default(RaycastHit); return false; }
	}

	public static class Physics2D
	{
		public static RaycastHit2D GetRayIntersection(Ray ray, float distance = float.PositiveInfinity, int layerMask = -1) { return default(RaycastHit2D); }
	}
}
