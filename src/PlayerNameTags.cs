/*
 * Each frame outside the server main menu, places every remote player's and every
 * highlights-replay player's name tag heightOffset units above that player and turns it to face
 * the main camera. The players manager, replay shower and network are located once in Start, so
 * all three must exist in the scene by then.
 */
using UnityEngine;

public class PlayerNameTags : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField] private float heightOffset = 1;

    [Space]

    [Header("References")]

    [SerializeField] private Transform mainCamera;

    private PlayersManager playersManager;
    private HighlightsReplayShower highlightsReplayShower;
    Network network;

    void Start()
    {
        playersManager = GameObject.FindObjectOfType<PlayersManager>();
        highlightsReplayShower = GameObject.FindObjectOfType<HighlightsReplayShower>();
        network = GameObject.FindObjectOfType<Network>();
    }
    void Update()
    {
        if (network.State != GameState.SERVER_MAIN_MENU)
        {
            for (int i = 0; i < playersManager.OtherPlayers.Length; i++)
            {
                // OtherPlayers is read anew each frame, so tags follow instances as the manager
                // rebuilds that array.
                playersManager.OtherPlayers[i].PlayernameTextTrans.position = playersManager.OtherPlayers[i].transform.position + new Vector3(0, heightOffset, 0);
                playersManager.OtherPlayers[i].PlayernameTextTrans.LookAt(mainCamera);
            }

            for (int i = 0; i < highlightsReplayShower.HighlightsPlayers.Length; i++)
            {
                highlightsReplayShower.HighlightsPlayers[i].PlayernameTextTrans.position = highlightsReplayShower.HighlightsPlayers[i].transform.position + new Vector3(0, heightOffset, 0);
                highlightsReplayShower.HighlightsPlayers[i].PlayernameTextTrans.LookAt(mainCamera);
            }
        }
    }
}
