// Stand-in for the Kochava tracking SDK: logs each call with its values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Kochava
{
	public enum DebugLogLevel
	{
		none,
		error,
		warn,
		info,
		debug,
		trace
	}

	public enum EventType
	{
		Achievement,
		LevelComplete,
		Purchase,
		TutorialComplete
	}

	public class Event
	{
		private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

		public string name;

		public Event(string eventName)
		{
			name = eventName;
		}

		public Event(EventType eventType)
		{
			name = Regex.Replace(eventType.ToString(), "(?<=[a-z])(?=[A-Z])", " ");
		}

		public void SetCustomValue(string key, string value) => _values[key] = value;

		public void SetCustomValue(string key, double value) => _values[key] = value;

		public void SetCustomValue(string key, bool value) => _values[key] = value;

		public override string ToString() =>
			name + " {" + string.Join(", ", _values.Select(p => p.Key + "=" + Convert.ToString(p.Value, CultureInfo.InvariantCulture))) + "}";
	}

	public static class Tracker
	{
		public static void Initialize() => Log("Initialize");

		public static void SendEvent(Event kochavaEvent) => Log("SendEvent " + kochavaEvent);

		public static void SetConsentGranted(bool isGranted) => Log($"SetConsentGranted {isGranted}");

		/// <summary>
		/// The handler is never called in this stub, whereas the Kochava SDK calls it when
		/// attribution data arrives.
		/// </summary>
		public static void SetAttributionHandler(Action<string> handler) => Log("SetAttributionHandler");

		public static void SetConsentStatusChangeHandler(Action handler) => Log("SetConsentStatusChangeHandler");

		private static void Log(string text) => Debug.Log("[Kochava] " + text);

		public static class Config
		{
			public static void SetLogLevel(DebugLogLevel level) => Log($"Config.SetLogLevel {level}");

			public static void SetAppGuid(string appGuid) => Log($"Config.SetAppGuid {appGuid}");

			public static void SetRetrieveAttribution(bool value) => Log($"Config.SetRetrieveAttribution {value}");

			public static void SetIntelligentConsentManagement(bool value) => Log($"Config.SetIntelligentConsentManagement {value}");

			public static void SetPartnerName(string partnerName) => Log($"Config.SetPartnerName {partnerName}");

			public static void SetPartnerApp(string partnerApp) => Log($"Config.SetPartnerApp {partnerApp}");

			public static void SetSleep(bool value) => Log($"Config.SetSleep {value}");

			public static void SetAppLimitAdTracking(bool value) => Log($"Config.SetAppLimitAdTracking {value}");
		}
	}
}
