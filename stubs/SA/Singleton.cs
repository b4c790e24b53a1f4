// Stand-in for SA.Common.Pattern.Singleton<T>: a MonoBehaviour whose Instance is the one live
// object of T, or a new GameObject named after T holding it.
using UnityEngine;

namespace SA.Common.Pattern
{
	public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		static T s_instance;

		/// <summary>The live T: the one found in the scene, else one made on a new GameObject named after T.</summary>
		public static T Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = FindObjectOfType<T>();
					if (s_instance == null)
						s_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
				return s_instance;
			}
		}

		/// <summary>Sent by the engine when the application quits; subclasses add to it.</summary>
		protected virtual void OnApplicationQuit()
		{
		}
	}
}
