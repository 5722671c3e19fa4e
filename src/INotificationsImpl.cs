/*
 * A platform back end for local notifications: permission, scheduling by id, and cancelling.
 */
using System;
using UnityEngine;

public interface INotificationsImpl
{
	bool IsGranted { get; }
	Coroutine RequestGrant();
	bool IsScheduled(string id);
	string SendNotification(string title, string text, DateTime fireTime);
	void Cancel(string id);
}
