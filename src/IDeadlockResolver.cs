/*
 * Resolves a stuck board in a coroutine, then reports whether play continues.
 */
using System.Collections;

public interface IDeadlockResolver
{
	bool DeadlockContinue { get; }
	IEnumerator ResolveDeadlock();
}
