/*
 * Runs actions on Unity's main loop. Each Update moves the queued actions into a running list
 * under a lock, runs them, and then runs every registered tick in order. Each action runs inside a
 * try, so an exception is logged and the rest still run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Dispatcher : MonoSingleton<Dispatcher>
{
	private readonly List<Action> _ticks = new List<Action>();
	private readonly List<Action> _queue = new List<Action>();
	private readonly List<Action> _running = new List<Action>();

	protected override void OnSingletonInit()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void StartTick(Action tick)
	{
		_ticks.Add(tick);
	}

	// May be called from any thread; the action runs on the main loop.
	public void Invoke(Action action)
	{
		lock (_queue)
		{
			_queue.Add(action);
		}
	}

	private void Update()
	{
		lock (_queue)
		{
			_running.AddRange(_queue);
			_queue.Clear();
		}

		foreach (Action action in _running)
		{
			Run(action);
		}

		_running.Clear();

		// A copy is iterated, so a tick that registers another tick does not break the loop.
		foreach (Action tick in _ticks.ToArray())
		{
			Run(tick);
		}
	}

	private static void Run(Action action)
	{
		try
		{
			action();
		}
		catch (Exception exception)
		{
			Debug.LogException(exception);
		}
	}
}
