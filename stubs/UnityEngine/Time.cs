// Stand-in for UnityEngine.Time (the Unity engine is not available here): advanced by EngineHost.Step.
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }

		public static float time { get; internal set; }

		public static int frameCount { get; internal set; }
	}
}
