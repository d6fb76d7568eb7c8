/*
 * Serializable horn entry: clip, 0–1 playback volume, display name and ownership flags.
 */
using UnityEngine;

[System.Serializable]
public class HornSound
{
    public string hornName = "";
    [Range(0f, 1f)]
    public float volume = 1.0f;
    public bool copyrightDeactivated;
    public bool ownedFromBeginning;
    public bool exclusiveSeasonPass;
    public AudioClip clip;
}
