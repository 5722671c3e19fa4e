/*
 * Gives each subclass one static instance. Instance returns the cached one, else one found in the
 * scene, else a new GameObject with the component. Awake replaces the cache with the waking
 * object, and OnDestroy clears the cache only if it still points at this object.
 */
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
	private static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<T>();

				if (_instance == null)
				{
					_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}

			return _instance;
		}
	}

	protected void Awake()
	{
		_instance = (T) this;
		OnSingletonInit();
	}

	protected void OnDestroy()
	{
		OnSingletonDestroy();

		if (ReferenceEquals(_instance, this))
		{
			_instance = null;
		}
	}

	protected virtual void OnSingletonInit()
	{
	}

	protected virtual void OnSingletonDestroy()
	{
	}
}
