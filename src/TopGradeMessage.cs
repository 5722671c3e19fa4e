/// <summary>
/// Message carrying a game, a level, a top grade and whether that grade is the user's top grade.
/// </summary>
public class TopGradeMessage
{
	public Game Game { get; private set; }
	public int Level { get; private set; }
	public int TopGrade { get; private set; }
	public bool IsTopUserGrade { get; private set; }

	public TopGradeMessage(Game game, int level, int topGrade, bool isTopUserGrade)
	{
		Game = game;
		Level = level;
		TopGrade = topGrade;
		IsTopUserGrade = isTopUserGrade;
	}
}
