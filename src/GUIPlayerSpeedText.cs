/*
 * Shows a smoothed speed readout for one splitscreen player while the game is in the pre-game or
 * game state. Setting SplitscreenPlayerID looks up that player's movement through the
 * SplitscreenManager found in Start, so it must be set after Start has run. Update then feeds
 * velocity magnitude times speedFactor into a moving average and prints it with no decimals. State
 * changes move the panel up on pre-game and down on any state other than pre-game or game.
 */
using UnityEngine;
using GenericArithmatic;
using TMPro;

public class GUIPlayerSpeedText : MonoBehaviour
{
    [Header("References")]
    [Space]
    [SerializeField] private ElvizoAnim animTextPanel;
    [SerializeField] private Transform textPanelPosUp;
    [SerializeField] private Transform textPanelPosDown;
    [SerializeField] private TextMeshPro textMesh;
    
    [Header("Settings")]
    [SerializeField] private float speedFactor = 1;

    private SplitscreenManager splitscreenManager;
    private PlayerMovement playerMovement;
    /// <summary>
    /// Until the setter runs, 255 is returned and playerMovement stays null, so Update writes
    /// nothing.
    /// </summary>
    private byte splitscreenPlayerID = 255;

    private Network network;

    private MovingAverage<float> speedAverage;


    
    void Start()
    {
        speedAverage = new MovingAverage<float>();
        network = Network.Inst;
        splitscreenManager = FindObjectOfType<SplitscreenManager>();
        network.GameStateChange += Network_GameStateChange;
    }

    void Update()
    {
        if (network.State == GameState.GAME || network.State == GameState.PRE_GAME)
        {
            if (playerMovement != null)
            {
                speedAverage.AddValue(playerMovement.Velocity.magnitude * speedFactor);
                // The average is taken over the last 0.2 units passed to AverageValue, and "n0"
                // rounds to a whole number with group separators.
                textMesh.text = speedAverage.AverageValue(0.2f).ToString("n0");
            }
        }
    }

    private void Network_GameStateChange(GameState newState, GameState oldState)
    {
        if (newState == GameState.PRE_GAME)
        {
            animTextPanel.LocalPosition = textPanelPosUp.localPosition;
        }
        else if (newState != GameState.GAME)
        {
            animTextPanel.LocalPosition = textPanelPosDown.localPosition;
        }
            
    }

    public byte SplitscreenPlayerID
    {
        set
        {
            splitscreenPlayerID = value;
            playerMovement = splitscreenManager.GetPlayer(splitscreenPlayerID);
        }

        get
        {
            return splitscreenPlayerID;
        }
    }
}
