/// <summary>
/// Carries the Cooldown that discharged; the reference is set once at construction.
/// </summary>
public class CooldownDischargeMessage
{
	public Cooldown Cooldown { get; private set; }

	public CooldownDischargeMessage(Cooldown cooldown)
	{
		Cooldown = cooldown;
	}
}
