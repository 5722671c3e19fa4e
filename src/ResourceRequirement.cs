/*
 * Compares the player's current amount of one resource with a fixed Amount using the chosen
 * operator.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "ResourceRequirement", menuName = "Requirements/ResourceRequirement")]
public class ResourceRequirement : RequirementBase
{
	public enum OperationType
	{
		Equal,
		NotEqual,
		Less,
		LessOrEqual,
		Greater,
		GreaterOrEqual
	}

	[SerializeField]
	private Resource _type;

	[SerializeField]
	private OperationType _operation;

	[SerializeField]
	private int _amount;

	public Resource Type => _type;

	public OperationType Operation => _operation;

	public int Amount => _amount;

	/// <summary>
	/// Each case reads the live value from UserData and puts it on the left, so Less means current
	/// &lt; Amount. Example: GreaterOrEqual with Amount 5 and a stored 7 gives true.
	/// </summary>
	public override bool Check()
	{
		switch (Operation)
		{
		case OperationType.Equal:
			return MonoSingleton<GameApp>.Instance.UserData.Get(Type) == Amount;
		case OperationType.NotEqual:
			return MonoSingleton<GameApp>.Instance.UserData.Get(Type) != Amount;
		case OperationType.Less:
			return MonoSingleton<GameApp>.Instance.UserData.Get(Type) < Amount;
		case OperationType.LessOrEqual:
			return MonoSingleton<GameApp>.Instance.UserData.Get(Type) <= Amount;
		case OperationType.Greater:
			return MonoSingleton<GameApp>.Instance.UserData.Get(Type) > Amount;
		case OperationType.GreaterOrEqual:
			return MonoSingleton<GameApp>.Instance.UserData.Get(Type) >= Amount;
		// Reached only by an operation value outside the six named members, such as one cast from
		// an integer.
		default:
			throw new ArgumentOutOfRangeException();
		}
	}
}
