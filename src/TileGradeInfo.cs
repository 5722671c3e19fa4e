/*
 * Serialized look of one tile grade: a skin name and merge sound ids, which default to an empty
 * array.
 */
using System;
using UnityEngine;

[Serializable]
public class TileGradeInfo
{
	[SerializeField] private string _skinName;
	[SerializeField] private SoundId[] _mergeSounds = new SoundId[0];

	public string SkinName => _skinName;
	public SoundId[] MergeSounds => _mergeSounds;
}
