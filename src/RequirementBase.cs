/*
 * Base for asset-defined conditions; Check reports whether the current game state meets one.
 */
using UnityEngine;

public abstract class RequirementBase : ScriptableObject
{
	public abstract bool Check();
}
