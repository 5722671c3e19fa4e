/// <summary>
/// Message naming a finished tutorial part and the way the tutorial started; TutorialUI sends it
/// with Settings.
/// </summary>
public class TutorialPartPassedMessage
{
	public enum StartMode
	{
		Intro,
		Settings
	}

	public enum PartType
	{
		GamePlay,
		Undo,
		Upgrade,
		Clear,
		Hammer
	}

	public StartMode Mode { get; private set; }
	public PartType Type { get; private set; }

	public TutorialPartPassedMessage(StartMode mode, PartType type)
	{
		Mode = mode;
		Type = type;
	}
}
