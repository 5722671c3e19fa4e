// Stand-in for UnityEngine's Debug and LogType (engine not available here): logs go to standard output.
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error,
		Assert,
		Warning,
		Log,
		Exception,
	}

	public static class Debug
	{
		public static void Log(object message) => Write(LogType.Log, message);
		public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
		public static void LogWarning(object message) => Write(LogType.Warning, message);
		public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
		public static void LogError(object message) => Write(LogType.Error, message);
		public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));

		public static void LogException(Exception exception)
		{
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
		}

		private static void Write(LogType type, object message, string stackTrace = "")
		{
			string text = message?.ToString() ?? "Null";
			string prefix = type switch
			{
				LogType.Warning => "[Warning] ",
				LogType.Error => "[Error] ",
				LogType.Exception => "[Exception] ",
				_ => "",
			};
			Console.WriteLine(prefix + text);
			Application.RaiseLogMessage(text, stackTrace, type);
		}
	}
}
