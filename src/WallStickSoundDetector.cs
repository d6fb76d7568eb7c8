using UnityEngine;

/// <summary>
/// On the player: picks the squeak played for a wall jump. The movement strategies play the name
/// and send the pitch to the others with the sound.
/// </summary>
public class WallStickSoundDetector : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField] private string[] squeakSounds = new string[] { "Wall_Squeak_1", "Wall_Squeak_2", "Wall_Squeak_3" };
    [SerializeField] private float minPitch = 0.9f;
    [SerializeField] private float maxPitch = 1.1f;

    /// <summary>
    /// One of the squeak sound names (names in the Sounds asset) and a pitch in minPitch to
    /// maxPitch, both picked at random.
    /// </summary>
    public (string sound, float pitch) RandomSqueakSound()
    {
        string sound = squeakSounds[Random.Range(0, squeakSounds.Length)];
        float pitch = Random.Range(minPitch, maxPitch);
        return (sound, pitch);
    }
}
