/*
 * Pairs a language with its font and is serialized so it can be set in the Unity inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class FontData
{
	[SerializeField] private GameLanguage _language;
	[SerializeField] private Font _font;

	public GameLanguage Language => _language;
	public Font Font => _font;
}
