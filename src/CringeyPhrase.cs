/*
 * Plays one voice line, chosen from the sounds whose names begin with Cringe, each time a
 * non-tutorial game enters PRE_GAME; the line is picked from the current map and round.
 */
using System.Collections.Generic;
using UnityEngine;

public class CringeyPhrase : MonoBehaviour
{
    private string[] phrases;
    private Network network;

    // Start is called before the first frame update
    void Start()
    {
        network = FindObjectOfType<Network>();

        List<string> phrasesList = new List<string>();
        for(int i = 0; i < Sounds.Inst.sounds.Length; i++)
        {
            // Case-sensitive prefix check, unlike AudioManager's lookups.
            if(Sounds.Inst.sounds[i].name.StartsWith("Cringe"))
                phrasesList.Add(Sounds.Inst.sounds[i].name);
        }

        phrases = phrasesList.ToArray();

        network.GameStateChange += new Network.GameStateChangeEvent(Network_GameStateChange);
    }

    private void Network_GameStateChange(GameState newState, GameState oldState)
    {
        if (newState == GameState.PRE_GAME && !Network.IsTutorial)
        {
            // Map 2 in round 3 passes 62 to Utils.GetRand. A negative result is flipped and the
            // modulo keeps the index inside phrases, which requires at least one Cringe sound.
            int phraseIndex = Utils.GetRand(ServerInfo.CurrentMap + (ServerInfo.CurrentRound * 20));
            if(phraseIndex < 0)
                phraseIndex = -phraseIndex;
            phraseIndex = phraseIndex % phrases.Length;

            AudioManager.Play(phrases[phraseIndex], false, -1f);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
