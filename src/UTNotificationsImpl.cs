/*
 * Schedules local notifications through the plugin's Manager and remembers them in a small state
 * object saved as JSON in PlayerPrefs. Each send takes the next integer id from a persisted
 * counter, records it with its fire time and returns the id as a string. Cancel and lookup parse
 * that string back to an integer. The state is loaded lazily on first use, and records whose fire
 * time has passed are dropped whenever it is saved or restored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UTNotifications;

public class UTNotificationsImpl : MonoBehaviour, INotificationsImpl
{
	[JsonObject]
	private class State
	{
		/// <summary>
		/// Json.NET writes and reads these private fields because they are marked JsonProperty;
		/// each entry pairs an id with its fire time.
		/// </summary>
		[JsonProperty("Records")]
		private List<Tuple<int, DateTime>> _records = new List<Tuple<int, DateTime>>();

		[JsonProperty("IdCounter")]
		private int _idCounter;

		public bool RecordExists(int id)
		{
			// Records whose fire time has passed report as not scheduled, and are pruned on save
			// and restore.
			return _records.FirstOrDefault((Tuple<int, DateTime> t) => t.Item1 == id && t.Item2 >= DateTime.Now) != null;
		}

		public int GenerateRecord(DateTime dateTime)
		{
			// Post-increment, so a fresh state hands out 0 first.
			int idCounter = _idCounter++;
			_records.Add(new Tuple<int, DateTime>(idCounter, dateTime));
			// Saved at once, so the counter is not reused after a restart.
			SaveState(this);
			return idCounter;
		}

		public void RemoveRecord(int id)
		{
			int index = _records.FindIndex((Tuple<int, DateTime> t) => t.Item1 == id);
			if (index >= 0)
			{
				_records.RemoveAt(index);
				SaveState(this);
			}
		}

		public static State RestoreState()
		{
			try
			{
				string json = PlayerPrefs.GetString(NotifyStateKey);
				// With no saved JSON, a fresh state is created; a parse error falls into the catch
				// and also starts over, with the counter back at 0.
				State state = ((!string.IsNullOrEmpty(json)) ? JsonConvert.DeserializeObject<State>(json) : new State());
				state.RemoveExpiredRecords();
				return state;
			}
			catch (Exception exception)
			{
				Debug.LogException(exception);
				return new State();
			}
		}

		private static void SaveState(State state)
		{
			state.RemoveExpiredRecords();
			string value = JsonConvert.SerializeObject(state);
			PlayerPrefs.SetString(NotifyStateKey, value);
			PlayerPrefs.Save();
		}

		private void RemoveExpiredRecords()
		{
			DateTime now = DateTime.Now;
			_records.RemoveAll((Tuple<int, DateTime> t) => t.Item2 < now);
		}
	}

	private const float WaitFocusSeconds = 2f;

	private const string NotifyStateKey = "NotifyState";

	private State _state;

	private bool _granted;

	private bool _focusTrigger;

	public bool IsGranted => _granted;

	/// <summary>
	/// Loaded on first access, then reused.
	/// </summary>
	private State NotifyState => _state ?? (_state = State.RestoreState());

	public Coroutine RequestGrant()
	{
		return StartCoroutine(RequestGrantCoroutine());
	}

	private IEnumerator RequestGrantCoroutine()
	{
		// Initialize is called on every request, before asking whether notifications are allowed.
		Manager.Instance.Initialize(false, 0, false);
		_granted = Manager.Instance.NotificationsAllowed();
		if (!_granted)
		{
			// If not yet allowed, the loop waits up to 2 s of focused time, or until
			// OnApplicationFocus reports focus returning, and only then asks again.
			float time = 0f;
			_focusTrigger = false;
			while (time < WaitFocusSeconds && !_focusTrigger)
			{
				// Time only advances while focused, so an unfocused app keeps waiting until focus
				// returns.
				if (Application.isFocused)
				{
					time += Time.deltaTime;
				}
				yield return null;
			}
			// If the timer ran out instead, _granted stays false.
			if (_focusTrigger)
			{
				_granted = Manager.Instance.NotificationsAllowed();
			}
		}
	}

	private void OnApplicationFocus(bool focus)
	{
		if (focus)
		{
			_focusTrigger = true;
		}
	}

	public bool IsScheduled(string id)
	{
		return NotifyState.RecordExists(ConvertId(id));
	}

	public string SendNotification(string title, string text, DateTime fireTime)
	{
		int id = NotifyState.GenerateRecord(fireTime);
		Debug.LogFormat("Push.Send {0}, {1}, {2} -> {3}", title, text, fireTime, id);
		Manager.Instance.ScheduleNotification(fireTime, title, text, id, null, null, -1, null);
		return id.ToString();
	}

	public void Cancel(string id)
	{
		int notificationId = ConvertId(id);
		Debug.LogFormat("UTNotificationsImpl.Cancel {0}", notificationId);
		Manager.Instance.CancelNotification(notificationId);
		NotifyState.RemoveRecord(notificationId);
	}

	/// <summary>
	/// Unparseable ids map to -1 rather than throwing.
	/// </summary>
	private int ConvertId(string id)
	{
		if (!int.TryParse(id, out var result))
		{
			return -1;
		}
		return result;
	}
}
