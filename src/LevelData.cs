using System;
using UnityEngine;

[Serializable]
public class LevelData
{
	// The winning grade of the level.
	[SerializeField] private int _maxGrade;
	// One entry a grade from grade 1; grades beyond the list use the last entry.
	[SerializeField] private TileGradeInfo[] _grades;

	public int MaxGrade => _maxGrade;

	public TileGradeInfo GetGradeInfo(int grade)
	{
		return _grades[Math.Clamp(grade - 1, 0, _grades.Length - 1)];
	}
}
