// Stand-in for UnityEngine.GameObject (the Unity engine is not available here): components, children, activity and the scene wiring of serialized fields.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> Components = new List<Component>();
		/// <summary>
		/// A prefab loaded by Resources: it is not in the scene and gets no messages.
		/// </summary>
		internal bool IsAsset;
		private bool _active = true;

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			var t = new Transform();
			t.gameObject = this;
			Components.Add(t);
			transform = t;
		}

		public Transform transform { get; private set; }

		public bool activeSelf => _active;

		public bool activeInHierarchy => _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		internal bool InScene => transform.parent == null ? !IsAsset : transform.parent.gameObject.InScene;

		public void SetActive(bool value)
		{
			_active = value;
			if (value)
				AwakeTree();
		}

		internal void SetActiveSilently(bool value)
		{
			_active = value;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T) AddComponent(typeof(T));
		}

		/// <summary>
		/// Adds the [RequireComponent] types first, then wires the null serialized component fields
		/// to components on new children named after the fields, then calls Awake when active.
		/// </summary>
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type required in new[] {require.m_Type0, require.m_Type1, require.m_Type2})
				{
					if (required != null && GetComponent(required) == null)
						AddComponent(required);
				}
			}

			Component component = AddComponentInternal(type, true);
			AwakeTree();
			return component;
		}

		internal Component AddComponentInternal(Type type, bool wire)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				// A RectTransform takes the place of the plain Transform, as in Unity.
				var replacement = (Transform) Activator.CreateInstance(type, true);
				replacement.gameObject = this;
				transform.MoveTo(replacement);
				Components[Components.IndexOf(transform)] = replacement;
				transform.DestroyNow();
				transform = replacement;
				return replacement;
			}

			var component = (Component) Activator.CreateInstance(type, true);
			component.gameObject = this;
			Components.Add(component);
			if (wire)
				SerializedFields.Wire(component, component, 0);
			return component;
		}

		internal void AwakeTree()
		{
			if (!InScene || !activeInHierarchy)
				return;
			foreach (MonoBehaviour mb in Components.OfType<MonoBehaviour>().ToList())
			{
				if (!mb.Awakened && !mb.Destroyed)
				{
					mb.Awakened = true;
					mb.SendMessageInternal("Awake");
				}
			}

			foreach (Transform child in transform.Children.ToList())
				child.gameObject.AwakeTree();
		}

		public T GetComponent<T>()
		{
			return (T) (object) GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			return Components.FirstOrDefault(c => !c.Destroyed && type.IsInstanceOfType(c));
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var result = new List<T>();
			Collect(result, includeInactive);
			return result.ToArray();
		}

		private void Collect<T>(List<T> result, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				return;
			result.AddRange(Components.Where(c => !c.Destroyed).OfType<T>());
			foreach (Transform child in transform.Children)
				child.gameObject.Collect(result, includeInactive);
		}

		internal override void DestroyNow()
		{
			if (Destroyed)
				return;
			foreach (Transform child in transform.Children.ToList())
				child.gameObject.DestroyNow();
			foreach (Component component in Components.ToList())
				component.DestroyNow();
			transform.SetParent(null);
			base.DestroyNow();
		}
	}
}
