/*
 * Moves the player cube meshes and their hats between the ElvizoMenuUI layer and the Default
 * layer, depending on whether the lobby list is showing. GUIPlayerlist sets IsLobbyVisible. Every
 * half second this component re-applies the matching layer to all local splitscreen players and
 * all other players.
 */
using UnityEngine;

public class GUIPlayerCubePreviews : MonoBehaviour
{
    [SerializeField]
    private GUIPlayerlist guiPlayerlist;

    private SplitscreenManager splitscreenManager;
    private PlayersManager playersManager;

    private Network network;

    private float counter = 0f;

    /// <summary>
    /// Layer indices looked up once in Start from their names.
    /// </summary>
    private int layerDefault;
    private int layerElvizoUI;

    private bool isLobbyVisible = false;


    // Start is called before the first frame update
    void Start()
    {
        network = FindObjectOfType<Network>();
        playersManager = FindObjectOfType<PlayersManager>();
        splitscreenManager = FindObjectOfType<SplitscreenManager>();
        network.GameStateChange += Network_GameStateChange;
        // Registers itself with the player list so the list can flip IsLobbyVisible.
        guiPlayerlist.GUIPlayerCubePreviews = this;
        layerElvizoUI = LayerMask.NameToLayer("ElvizoMenuUI");
        layerDefault = LayerMask.NameToLayer("Default");
    }

    void Network_GameStateChange(GameState newState, GameState oldState)
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        counter += Time.deltaTime;
        // Layers are re-applied on a half-second timer, so a changed flag or a newly spawned
        // player or hat takes effect within about 0.5 s.
        if (counter >= 0.5f)
        {
            counter = 0f;
            for (int i = 0; i < SplitscreenManager.AmountOfSplitscreenPlayers; i++)
            {
                Utils.SetLayerRecursively(splitscreenManager.GetPlayerByIndex(i).MeshRenderer.gameObject, IsLobbyVisible ? layerElvizoUI : layerDefault);
                // Hats are optional; players without one are skipped.
                if (splitscreenManager.GetPlayerByIndex(i).InstHat)
                {
                    Utils.SetLayerRecursively(splitscreenManager.GetPlayerByIndex(i).InstHat, IsLobbyVisible ? layerElvizoUI : layerDefault);
                }
            }
            for (int i = 0; i < playersManager.OtherPlayers.Length; i++)
            {
                Utils.SetLayerRecursively(playersManager.OtherPlayers[i].MeshRenderer.gameObject, IsLobbyVisible ? layerElvizoUI : layerDefault);
                if (playersManager.OtherPlayers[i].InstHat)
                {
                    Utils.SetLayerRecursively(playersManager.OtherPlayers[i].InstHat, IsLobbyVisible ? layerElvizoUI : layerDefault);
                }
            }
        }
    }

    public bool IsLobbyVisible
    {
        get
        {
            return isLobbyVisible;
        }
        set
        {
            isLobbyVisible = value;
        }
    }

    public Transform PlayerCubeBoxSpawn
    {
        get
        {
            return guiPlayerlist.PlayerSpawnPos;
        }
    }
}
