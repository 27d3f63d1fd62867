// Stand-in for the AStar_2D asset's MonoSingleton<T> base (one shared component of a type, made on first use).
using UnityEngine;

namespace AStar_2D
{
	public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null)
					instance = FindObjectOfType<T>();
				if (instance == null)
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
				return instance;
			}
		}
	}
}
