/// <summary>
/// Two styles for showing tile grades: Numbers or Power.
/// </summary>
public enum GradeStyleType
{
	Numbers,
	Power
}
