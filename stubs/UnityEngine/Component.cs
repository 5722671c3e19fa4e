// Stand-in for UnityEngine.Component and Behaviour (the Unity engine is not available here).
namespace UnityEngine
{
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform => gameObject.transform;

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		internal override void DestroyNow()
		{
			if (Destroyed)
				return;
			if (this is MonoBehaviour mb && mb.Awakened)
				mb.SendMessageInternal("OnDestroy");
			base.DestroyNow();
			gameObject.Components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// Setting this only stores the flag in this stub, while Unity also calls OnEnable or
		/// OnDisable when the value changes.
		/// </summary>
		public bool enabled { get; set; } = true;
	}
}
