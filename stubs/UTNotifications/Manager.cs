// Stand-in for UTNotifications (device local notifications): keeps the scheduled ones in memory and logs them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UTNotifications
{
	public class Button
	{
		public string title;
		public IDictionary<string, string> userData;
	}

	public class Manager
	{
		private static Manager _instance;

		private readonly HashSet<int> _scheduled = new HashSet<int>();
		private bool _initialized;

		public static Manager Instance => _instance ?? (_instance = new Manager());

		public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false)
		{
			Debug.Log($"[UTNotifications] Initialize {willHandleReceivedNotifications} {startId} {incrementalId}");
			_initialized = true;
			return true;
		}

		/// <summary>
		/// Always true in this stub; the real library reports whether the user allows
		/// notifications.
		/// </summary>
		public bool NotificationsAllowed() => true;

		public void ScheduleNotification(DateTime triggerDateTime, string title, string text, int id,
			IDictionary<string, string> userData, string notificationProfile, int badgeNumber, ICollection<Button> buttons)
		{
			if (!_initialized)
				Debug.LogWarning("[UTNotifications] ScheduleNotification before Initialize");
			_scheduled.Add(id);
			Debug.Log($"[UTNotifications] Schedule {id} at {triggerDateTime:yyyy-MM-dd HH:mm:ss}: {title} / {text}");
		}

		public void CancelNotification(int id)
		{
			_scheduled.Remove(id);
			Debug.Log($"[UTNotifications] Cancel {id}");
		}

		public bool IsScheduled(int id) => _scheduled.Contains(id);

		internal static void ResetState() => _instance = null;
	}
}
