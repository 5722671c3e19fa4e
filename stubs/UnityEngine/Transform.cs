// Stand-in for UnityEngine.Transform and RectTransform (the Unity engine is not available here): parent, children and positions.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal readonly List<Transform> Children = new List<Transform>();

		public Transform parent { get; private set; }

		public Vector3 localPosition { get; set; }

		public Vector3 localScale { get; set; } = Vector3.one;

		/// <summary>
		/// The sum of the local positions up the parents (there is no rotation or scale here).
		/// </summary>
		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public int childCount => Children.Count;

		public Transform GetChild(int index)
		{
			return Children[index];
		}

		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			parent?.Children.Remove(this);
			parent = newParent;
			newParent?.Children.Add(this);
		}

		public void SetAsLastSibling()
		{
			if (parent == null)
				return;
			parent.Children.Remove(this);
			parent.Children.Add(this);
		}

		internal void MoveTo(Transform other)
		{
			other.localPosition = localPosition;
			other.localScale = localScale;
			other.SetParent(parent);
			SetParent(null);
			foreach (Transform child in Children.ToArray())
				child.SetParent(other);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

		/// <summary>
		/// Bottom-left, top-left, top-right, bottom-right around the position.
		/// </summary>
		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			Vector3 p = position;
			float w = sizeDelta.x / 2, h = sizeDelta.y / 2;
			fourCornersArray[0] = new Vector3(p.x - w, p.y - h, p.z);
			fourCornersArray[1] = new Vector3(p.x - w, p.y + h, p.z);
			fourCornersArray[2] = new Vector3(p.x + w, p.y + h, p.z);
			fourCornersArray[3] = new Vector3(p.x + w, p.y - h, p.z);
		}
	}
}
