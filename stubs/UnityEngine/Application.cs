// Stand-in for UnityEngine's Application and RuntimePlatform (engine not available here).
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		WindowsPlayer = 2,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		public static string identifier => "com.example.game2048";
		public static string version => "1.0";
		public static RuntimePlatform platform { get; private set; } = RuntimePlatform.Android;
		public static int targetFrameRate { get; set; } = -1;
		public static bool isFocused { get; internal set; } = true;
		/// <summary>
		/// Unity gives a writable folder for each application, while this stub gives the process's
		/// current directory.
		/// </summary>
		public static string persistentDataPath => Directory.GetCurrentDirectory();

		public static void OpenURL(string url)
		{
			Debug.Log("[OpenURL] " + url);
		}

		public static void Quit()
		{
			EngineHost.Quit();
		}

		internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
		{
			logMessageReceived?.Invoke(condition, stackTrace, type);
		}

		public static void SetPlatformForTests(RuntimePlatform value) => platform = value;

		internal static void ResetState()
		{
			platform = RuntimePlatform.Android;
			isFocused = true;
			targetFrameRate = -1;
		}
	}
}
