/*
 * Publish and subscribe keyed by the exact message type. Listeners register an Action<object, T>,
 * and Send calls the listeners for typeof(T) with the sender and the message. A listener whose
 * target is a destroyed Unity object is dropped when a later send reaches it. An exception thrown
 * by one listener is logged, and the remaining listeners still run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class MessagesSystem
{
	private static readonly Dictionary<Type, List<Delegate>> _listeners = new Dictionary<Type, List<Delegate>>();

	public static void AddListener<T>(Action<object, T> listener)
	{
		if (!_listeners.TryGetValue(typeof(T), out List<Delegate> list))
		{
			list = new List<Delegate>();
			_listeners.Add(typeof(T), list);
		}

		list.Add(listener);
	}

	public static void RemoveListener<T>(Action<object, T> listener)
	{
		if (_listeners.TryGetValue(typeof(T), out List<Delegate> list))
		{
			list.Remove(listener);
		}
	}

	public static void Send<T>(object sender, T message)
	{
		if (!_listeners.TryGetValue(typeof(T), out List<Delegate> list))
			return;

		// A copy, since listeners add and remove themselves while this runs.
		foreach (Delegate listener in list.ToArray())
		{
			// Skips listeners removed by an earlier one during this send.
			if (!list.Contains(listener))
				continue;

			if (listener.Target is UnityEngine.Object target && target == null)
			{
				list.Remove(listener);
				continue;
			}

			try
			{
				((Action<object, T>) listener)(sender, message);
			}
			catch (Exception exception)
			{
				Debug.LogException(exception);
			}
		}
	}
}
