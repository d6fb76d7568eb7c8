/*
 * Asset listing named sound clips, each with a 0–1 volume, loaded once from the Resources asset
 * Sounds and shared through Inst.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Sounds", order = 1)]
public class Sounds : ScriptableObject
{
    public Sound[] sounds;
    private static Sounds inst;

    public static Sounds Inst
    {
        get
        {
            if (inst==null)
            {
                inst = Resources.Load<Sounds>("Sounds");
            }
            return inst;
        }
    }
}

[System.Serializable]
public class Sound
{
    public string name;
    [Range(0f, 1f)]
    public float volume=1.0f;
    public AudioClip clip;
}
