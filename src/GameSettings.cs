/*
 * A settings asset, shared as a single instance, that holds the board size, tile prefab, move
 * timing, cell spacing and per-level data, along with fonts, sounds, music and shop data. Level
 * lookups go through GetLevel, which clamps any level number into the defined range. Font and
 * sound lookups search their arrays by key.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "GameSettings", menuName = "GameSettings")]
public class GameSettings : ScriptableSingleton<GameSettings>
{
	/// <summary>
	/// Board width in x and height in y, in cells.
	/// </summary>
	[SerializeField] private Vector2Int _boardSize = new Vector2Int(4, 4);
	[SerializeField] private Tile _tilePrefab;
	// Seconds a move tween takes.
	[SerializeField] private float _tilesMoveSpeed = 0.1f;
	// The cell step in screen units.
	[SerializeField] private float _tilesOffset = 100f;
	[SerializeField] private LevelData[] _levels;
	[SerializeField] private FontData[] _fonts;
	[SerializeField] private LevelUpReward _gameCompleteReward;
	[SerializeField] private SoundData[] _sounds;
	[SerializeField] private MusicData[] _music;
	[SerializeField] private ShopData _shopData;

	public Vector2Int BoardSize => _boardSize;
	public Tile TilePrefab => _tilePrefab;
	public float TilesMoveSpeed => _tilesMoveSpeed;
	public float TilesOffset => _tilesOffset;
	public LevelUpReward GameCompleteReward => _gameCompleteReward;
	public MusicData[] Music => _music;
	public ShopData ShopData => _shopData;

	public int GetLevelsCount()
	{
		return _levels.Length;
	}

	public int GetTileMaxGrade(int level)
	{
		return GetLevel(level).MaxGrade;
	}

	public TileGradeInfo GetTileGradeInfo(int level, int grade)
	{
		return GetLevel(level).GetGradeInfo(grade);
	}

	// The first entry stands in for a language without its own font.
	public FontData GetFontData(GameLanguage language)
	{
		return Array.Find(_fonts, font => font.Language == language) ?? _fonts[0];
	}

	public AudioClip GetSound(SoundId id)
	{
		SoundData sound = Array.Find(_sounds, s => s.Id == id);
		// A sound id with no entry gives null rather than an error.
		return sound != null ? sound.Clip : null;
	}

	// Levels are numbered from 1.
	private LevelData GetLevel(int level)
	{
		// With 5 levels, level 0 reads entry 0 and level 9 reads entry 4, so an out-of-range
		// number falls to the nearest level.
		return _levels[Math.Clamp(level - 1, 0, _levels.Length - 1)];
	}
}
