/*
 * Moves the chat panel between a lobby anchor and an in-game anchor as Network's game state
 * changes, starting at the lobby anchor.
 */
using UnityEngine;
using static Network;

public class ChatPanelMover : MonoBehaviour
{
    [SerializeField] ElvizoAnim chatPanel;
    [SerializeField] Transform positionLobby;
    [SerializeField] Transform positionIngame;

    private Network network;

    void Start()
    {
        network = FindObjectOfType<Network>();
        network.GameStateChange += Network_GameStateChange;

        chatPanel.Position = positionLobby.position;
    }

    /// <summary>
    /// Any other state leaves the panel where it is.
    /// </summary>
    private void Network_GameStateChange(GameState newState, GameState oldState)
    {
        if(newState == GameState.TRANSITION_TO_START)
        {
            chatPanel.Position = positionIngame.position;
        }else
        if(newState == GameState.SERVER_LINKING)
        {
            chatPanel.Position = positionLobby.position;
        }
    }

    void Update()
    {
        
    }
}
