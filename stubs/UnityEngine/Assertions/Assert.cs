// Stand-in for UnityEngine.Assertions (engine not available here).
using System;

namespace UnityEngine.Assertions
{
	public class AssertionException : Exception
	{
		public AssertionException(string message) : base(message)
		{
		}
	}

	public static class Assert
	{
		public static void IsTrue(bool condition, string message = null)
		{
			// This always throws; Unity by default only logs the failure unless raiseExceptions is
			// set.
			if (!condition)
			{
				throw new AssertionException("Assertion failure. Value was False" + (message == null ? "" : "\n" + message));
			}
		}
	}
}
