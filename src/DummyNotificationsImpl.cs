/*
 * Stands in for a real notifications backend: it always reports permission, keeps scheduled ids
 * only in an in-memory set, and logs each call instead of showing anything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DummyNotificationsImpl : MonoBehaviour, INotificationsImpl
{
	private readonly HashSet<string> _scheduled = new HashSet<string>();

	public bool IsGranted => true;

	/// <summary>
	/// IsGranted is already true; the coroutine only waits one second, so callers that yield on it
	/// still see a delay.
	/// </summary>
	public Coroutine RequestGrant()
	{
		return StartCoroutine(RequestGrantCoroutine());
	}

	private IEnumerator RequestGrantCoroutine()
	{
		yield return new WaitForSeconds(1f);
	}

	public bool IsScheduled(string id)
	{
		return _scheduled.Contains(id);
	}

	public string SendNotification(string title, string text, DateTime fireTime)
	{
		string id = Guid.NewGuid().ToString();
		_scheduled.Add(id);
		Debug.LogFormat("Push.Send {0}, {1}, {2} -> {3}", title, text, fireTime, id);
		return id;
	}

	/// <summary>
	/// Unknown ids return false; known ones are only logged, since nothing else is stored per id.
	/// </summary>
	public bool UpdateNotification(string id, string title, string text, DateTime fireTime)
	{
		if (!_scheduled.Contains(id))
		{
			return false;
		}
		Debug.LogFormat("Push.Update {0}, {1}, {2} -> {3}", title, text, fireTime, id);
		return true;
	}

	public void Cancel(string id)
	{
		// Logs whether the id was present; after removal, IsScheduled returns false for it.
		Debug.LogFormat("Push.Cancel {0} -> {1}", id, _scheduled.Remove(id));
	}
}
