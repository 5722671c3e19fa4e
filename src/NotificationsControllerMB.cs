/*
 * Turns on local notifications and keeps one pending push for whichever cooldown will finish
 * first. Activation adds the plugin-backed implementation on first use and waits for its
 * permission request. If permission is granted, it starts a loop that checks the Cooldown objects
 * once per second. The scheduled notification id is kept in PlayerPrefs, so a later session can
 * cancel it.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class NotificationsControllerMB : MonoSingleton<NotificationsControllerMB>
{
	private const string CooldownNotifyKey = "CooldownNotifyKey";

	private INotificationsImpl _impl;

	private Coroutine _activation;

	public bool IsActivated
	{
		get
		{
			if (_impl != null)
			{
				return _impl.IsGranted;
			}
			return false;
		}
	}

	private string CooldownId
	{
		get
		{
			return PlayerPrefs.GetString(CooldownNotifyKey);
		}
		set
		{
			PlayerPrefs.SetString(CooldownNotifyKey, value);
		}
	}

	private void Start()
	{
		if (MonoSingleton<GameApp>.Instance.UserData.NotificationsActive)
		{
			Activate();
		}
	}

	public Coroutine Activate()
	{
		// A running activation is returned instead of starting a second one; the field is cleared
		// when it finishes.
		if (_activation != null)
		{
			return _activation;
		}
		_activation = StartCoroutine(ActivateCoroutine());
		return _activation;
	}

	private IEnumerator ActivateCoroutine()
	{
		Debug.Log("-> Activate Notifications");
		if (_impl == null)
		{
			_impl = gameObject.AddComponent<UTNotificationsImpl>();
		}
		yield return _impl.RequestGrant();
		if (_impl.IsGranted)
		{
			Debug.Log("-> Notifications is granted");
			StartCoroutine(CooldownsSchedulerCoroutine());
		}
		else
		{
			Debug.Log("-> Notifications is not granted!");
		}
		_activation = null;
	}

	private IEnumerator CooldownsSchedulerCoroutine()
	{
		// Found once, so cooldown objects loaded later are not seen by this loop.
		Cooldown[] cooldowns = Resources.FindObjectsOfTypeAll<Cooldown>();
		Cooldown activeCooldown = null;
		while (true)
		{
			if (cooldowns.Any((Cooldown c) => c.IsCharging))
			{
				// Example: charging cooldowns with 40 s and 90 s left pick the 40 s one, firing at
				// now + 43 s.
				Cooldown cooldown = (from c in cooldowns
					where c.IsCharging
					orderby c.Remaining()
					select c).FirstOrDefault();
				// Rescheduled only when a different cooldown becomes the earliest, not when the
				// same one's remaining time changes.
				if (activeCooldown != cooldown)
				{
					activeCooldown = cooldown;
					DateTime fireTime = DateTime.Now + activeCooldown.Remaining() + TimeSpan.FromSeconds(3.0);
					string text = Localization.GetString("text_push_cooldown");
					if (!string.IsNullOrEmpty(CooldownId))
					{
						// The earlier notification is cancelled first, so at most one stays
						// pending.
						_impl.Cancel(CooldownId);
					}
					CooldownId = _impl.SendNotification("2048 Guns", text, fireTime);
				}
			}
			else if (!string.IsNullOrEmpty(CooldownId))
			{
				_impl.Cancel(CooldownId);
				CooldownId = null;
				activeCooldown = null;
			}
			yield return new WaitForSeconds(1f);
		}
	}
}
