/*
 * Serialized pair of a SoundId and an AudioClip.
 */
using System;
using UnityEngine;

[Serializable]
public class SoundData
{
	[SerializeField] private SoundId _id;
	[SerializeField] private AudioClip _clip;

	public SoundId Id => _id;
	public AudioClip Clip => _clip;
}
