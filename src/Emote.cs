/*
 * Holds per-emote data. EmoteHandler counts duration down and destroys the emote at zero.
 */
using UnityEngine;

public class Emote : MonoBehaviour
{
    public bool ownedFromStart = false;

    void Start()
    {
    }

    void Update()
    {
        
    }

    public float duration = 1;
    public string emoteName = "";
}
