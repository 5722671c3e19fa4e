/*
 * Loads the asset for T from Resources under the type's name and caches it; while the load returns
 * null, each access tries again.
 */
using UnityEngine;

public abstract class ScriptableSingleton<T> : ScriptableObject where T : ScriptableSingleton<T>
{
	private static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = Resources.Load<T>(typeof(T).Name);
			}

			return _instance;
		}
	}
}
