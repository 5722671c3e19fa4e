/*
 * Holds one music entry (its id, audio clip and a volume from 0 to 1), set in the Unity inspector
 * and read back through get-only properties.
 */
using System;
using UnityEngine;

[Serializable]
public class MusicData
{
    [SerializeField]
    MusicId _id;
    public MusicId Id
    {
        get
        {
            return _id;
        }
    }

    [SerializeField]
    AudioClip _clip;
    public AudioClip Clip
    {
        get
        {
            return _clip;
        }
    }

    /// <summary>
    /// Range limits only the inspector slider; the default of 1 means full volume.
    /// </summary>
    [SerializeField]
    [Range(0, 1)]
    public float _volume = 1;
    public float Volume
    {
        get
        {
            return _volume;
        }
    }
}
