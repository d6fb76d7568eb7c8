/*
 * Serializable entry tying a music clip to its type, name and volume.
 */
using System;
using UnityEngine;

[Serializable]
public class MusicCategory
{
    public MusicType musicType;
    public AudioClip clip;

    public string musicName = "";
    [Range(0, 1f)]
    public float volume = 1f;
}
