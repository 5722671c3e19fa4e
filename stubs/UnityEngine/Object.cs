// Stand-in for UnityEngine.Object (the Unity engine is not available here): names, destroyed-equals-null, Destroy, Instantiate.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal static readonly List<Object> Live = new List<Object>();
		internal bool Destroyed;
		private string _name;

		public Object()
		{
			Live.Add(this);
		}

		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object) a == null || a.Destroyed;
			bool bNull = (object) b == null || b.Destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return o != null;
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		/// <summary>
		/// Deferred to the end of the frame, as in Unity.
		/// </summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj != null)
				EngineHost.PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		public static void DestroyImmediate(Object obj)
		{
			// Prefabs loaded by Resources are destroyed here like any other object, while Unity
			// refuses to destroy assets through DestroyImmediate unless explicitly allowed.
			if (obj != null)
				obj.DestroyNow();
		}

		internal virtual void DestroyNow()
		{
			Destroyed = true;
			Live.Remove(this);
		}

		/// <summary>
		/// There are no scene loads here, so every object already lives for the whole run.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return Live.OfType<T>().FirstOrDefault(o => o != null && (!(o is Component c) || (c.gameObject.InScene && c.gameObject.activeInHierarchy)));
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			T result = Instantiate(original);
			GameObject go = result is Component c ? c.gameObject : result as GameObject;
			go?.transform.SetParent(parent, false);
			return result;
		}

		/// <summary>
		/// An independent copy: a new hierarchy with the same components, serialized values copied
		/// (references inside the original's hierarchy point into the copy), then Awake.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			if (original is ScriptableObject so)
			{
				var copy = ScriptableObject.CreateInstance(so.GetType());
				copy.name = so.name + "(Clone)";
				SerializedFields.Copy(so, copy, map, 0);
				return (T) (Object) copy;
			}

			// Anything other than a GameObject, a component or a ScriptableObject fails this cast,
			// while Unity can copy any Object, such as a TextAsset.
			GameObject source = original is Component comp ? comp.gameObject : (GameObject) (Object) original;
			GameObject root = CloneShell(source, null, map);
			root.name = source.name + "(Clone)";
			foreach (var pair in map.ToList())
			{
				if (pair.Key is Component && !(pair.Key is Transform))
					SerializedFields.Copy(pair.Key, pair.Value, map, 0);
			}

			root.AwakeTree();
			return (T) map[original];
		}

		private static GameObject CloneShell(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name);
			go.SetActiveSilently(source.activeSelf);
			if (source.transform is RectTransform sourceRect)
				((RectTransform) go.AddComponent(typeof(RectTransform))).sizeDelta = sourceRect.sizeDelta;
			go.transform.SetParent(parent, false);
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localScale = source.transform.localScale;
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (Component component in source.Components.Where(c => !(c is Transform)).ToList())
			{
				Component copy = go.AddComponentInternal(component.GetType(), false);
				if (component is Behaviour b)
					((Behaviour) copy).enabled = b.enabled;
				map[component] = copy;
			}

			foreach (Transform child in source.transform.Children.ToList())
				CloneShell(child.gameObject, go.transform, map);
			return go;
		}
	}
}
