/*
 * Holds the emote prefabs and a separate horn-execute emote prefab. They are loaded on first
 * access of Inst from a Resources asset named EmotesContainer and cached statically.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/EmotesContainer", order = 1)]
public class EmotesContainer : ScriptableObject
{
    public GameObject[] emotes;
    public GameObject emoteHornExecute;

    private static EmotesContainer inst;
    public static EmotesContainer Inst{
        get
        {
            if (inst == null)
            {
                inst = Resources.Load<EmotesContainer>("EmotesContainer");
            }
        
            return inst;
        }
    }
}
