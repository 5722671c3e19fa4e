// Stand-in for UnityEngine's Random (engine not available here).
namespace UnityEngine
{
	public static class Random
	{
		private static System.Random _random = new System.Random();

		public static void InitState(int seed)
		{
			_random = new System.Random(seed);
		}

		public static int Range(int minInclusive, int maxExclusive)
		{
			return maxExclusive <= minInclusive ? minInclusive : _random.Next(minInclusive, maxExclusive);
		}

		public static float Range(float minInclusive, float maxInclusive)
		{
			// NextDouble stays below 1, so maxInclusive is never returned, unlike Unity.
			return minInclusive + (float)_random.NextDouble() * (maxInclusive - minInclusive);
		}
	}
}
