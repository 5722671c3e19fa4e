/// <summary>
/// Marker base for the records that Award returns, whether single or nested.
/// </summary>
public abstract class RewardResult
{
}
