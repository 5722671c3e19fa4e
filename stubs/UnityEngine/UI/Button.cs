// Stand-in for UnityEngine.UI's Button (UI input not available here: onClick is invoked by whoever presses it).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Button : MonoBehaviour
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		[SerializeField] private bool _interactable = true;
		private readonly ButtonClickedEvent _onClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick => _onClick;

		public bool interactable
		{
			get => _interactable;
			set => _interactable = value;
		}
	}
}
