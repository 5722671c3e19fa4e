// Stand-in for the Amplitude analytics SDK: logs each call with its values.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class Amplitude
{
	private static Amplitude _instance;

	private string _apiKey;

	public bool logging;

	public static Amplitude Instance => _instance ?? (_instance = new Amplitude());

	public void init(string apiKey)
	{
		_apiKey = apiKey;
		Log($"init {apiKey}");
	}

	public void logEvent(string eventName) => Log($"logEvent {eventName}");

	public void logEvent(string eventName, IDictionary<string, object> eventProperties) =>
		Log($"logEvent {eventName} {Format(eventProperties)}");

	public void setUserProperties(IDictionary<string, object> properties) => Log($"setUserProperties {Format(properties)}");

	public void appendUserProperty(string property, object value) =>
		Log($"appendUserProperty {property}={Format(value)}");

	internal static void ResetState() => _instance = null;

	private static string Format(IDictionary<string, object> properties) =>
		"{" + string.Join(", ", properties.Select(p => p.Key + "=" + Format(p.Value))) + "}";

	private static string Format(object value) => System.Convert.ToString(value, CultureInfo.InvariantCulture);

	/// <summary>
	/// Calls are only written to the Unity log here and are never sent on as the Amplitude SDK
	/// sends them.
	/// </summary>
	private void Log(string text)
	{
		if (_apiKey == null)
			Debug.LogWarning("[Amplitude] not initialized, dropped: " + text);
		else if (logging)
			Debug.Log("[Amplitude] " + text);
	}
}
