/// <summary>
/// The one kind of hint bubble that can be passed to BubbleHintUI.Show.
/// </summary>
public enum BubbleType
{
    Default,
}
