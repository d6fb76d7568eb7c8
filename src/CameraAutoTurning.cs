/*
 * Holds the network and maps manager. When its state-change handler runs while the current map
 * index differs from the cached one, it caches that map's camera turn data. mapCamTurns stays an
 * empty array, not null, until then.
 */
using UnityEngine;

public class CameraAutoTurning
{
    private Network network;

    private MapsManager mapsManager;

    /// <summary>
    /// Starts at -1, so the first handler call with any non-negative map index loads the turns.
    /// </summary>
    private int oldMapIndex = -1;
    private int oldCamTurnIndex = -1;

    private MapCamTurns[] mapCamTurns = new MapCamTurns[0];

    public CameraAutoTurning(Network network, MapsManager mapsManager)
    {
        this.network = network;
        this.mapsManager = mapsManager;
    }

    private void Network_GameStateChange(GameState newState, GameState oldState)
    {
        if (oldMapIndex != ServerInfo.CurrentMap)
        {
            oldMapIndex = ServerInfo.CurrentMap;

            mapCamTurns = mapsManager.Map.MapCamTurns;
        }
    }

    public PlayerMovement PlayerMovement { get; set; }

    public void CurrentSelfRelativePosition(float s)
    {
    }
}
