/*
 * Keeps one OtherPlayer instance per remote player listed by the Network and passes received
 * position and checkpoint data to them. Once a second the roster is reconciled: new players are
 * spawned, names, skins and horns are refreshed, departed players are destroyed, and the
 * OtherPlayers array is rebuilt after each change for readers. Every four seconds, or on the next
 * frame after a mute chat command, mute flags are reloaded from saved settings. Lookups check
 * local splitscreen players before remote ones.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayersManager : MonoBehaviour
{
	[Header("Prefabs")]
	[SerializeField] private GameObject prefabOtherPlayer;

	[Space]

	[Header("References")]
	[SerializeField] private SplitscreenManager splitscreenManager;
	[SerializeField] private ChatManager chatManager;

    private List<OtherPlayer> otherPlayers = new List<OtherPlayer>();
    /// <summary>
    /// Array snapshot of the list, replaced after every add or removal rather than edited in place.
    /// </summary>
    public OtherPlayer[] OtherPlayers { get; protected set; } = new OtherPlayer[0];

    private Network network;
    private MapsManager mapsManager;

    float checkCounter;
    float checkMutedCounter;

    void Start()
    {
        network = GameObject.FindObjectOfType<Network>();
        // Registers itself on the network object found here.
        network.PlayersManager = this;

        mapsManager = GameObject.FindObjectOfType<MapsManager>();

        chatManager.ChatCommandExec += ChatManager_ChatCommandExec;
    }

    private void ChatManager_ChatCommandExec(string[] args)
    {
        if (args.Length == 2 &&
           args[0] == "mute" &&
           args[1].Length > 0)
        {
            // Pushing the counter past the 4 second threshold makes the next Update reload mute
            // flags.
            checkMutedCounter = 10000;
        }
    }

    void Update()
    {
        checkCounter += Time.deltaTime;
        checkMutedCounter += Time.deltaTime;

        if (checkCounter >= 1f)
        {
            checkCounter = 0;
            refreshInstances();
        }
        if(checkMutedCounter >= 4f)
        {
            checkMutedCounter = 0;
            refreshMutedPlayers();
        }
        
    }

	/// <summary>
	/// Updates for IDs without an instance, such as players not yet spawned, are dropped.
	/// </summary>
	public void SetPlayerPosition
		(byte playerID,
		Vector3 position,
		Vector3 rotation,
		Vector3 velocity,
		Vector3 angularVelocity,
		byte particleEffectsByte,
		float turnDegree,
		float turnDegreeX)
	{
		OtherPlayer player = getElementByID(playerID);
		if (player != null)
		{
			player.Position = position;
			player.Rotation = rotation;
			player.Velocity = velocity;
			player.AngularVelocity = angularVelocity;
			player.SetParticleEffectsByte(particleEffectsByte);
			player.CurrentTurnDegree = turnDegree;
            player.CurrentTurnDegreeX = turnDegreeX;
        }
	}

	public void ReceivedPlayerCPIndices(List<byte> playerIDs, List<byte> cpIndices)
	{
		// Runs only during GAME with a loaded map. playerIDs and cpIndices are parallel, and each
		// player gets every checkpoint up to its index marked; for example, index 2 marks
		// checkpoints 0, 1 and 2.
		if (network.State == GameState.GAME)
		{
			if (mapsManager != null && mapsManager.Map != null)
			{
				for (int i = 0; i < playerIDs.Count; i++)
				{
					PlayerCheckpointManager playerCheckpointManager = GetPlayerCPM(playerIDs[i]);
					if (playerCheckpointManager != null)
					{
						for (int j = 0; j < mapsManager.Map.Checkpoints.Length; j++)
						{
							if (j <= cpIndices[i])
							{
								playerCheckpointManager.setCheckpointReached(mapsManager.Map.Checkpoints[j]);
							}
						}
					}
				}
			}
		}
	}

    /// <returns>Returns element which has the given id or null if no element is there.</returns>
    OtherPlayer getElementByID(byte id)
    {
        for (int i = 0; i < otherPlayers.Count; i++)
        {
            if (otherPlayers[i].PlayerID == id)
            {
                return otherPlayers[i];
            }
        }

        return null;
    }

    void refreshMutedPlayers()
    {
        PlayerInfo[] players = network.Players;
        for (int i = 0; i < players.Length; i++)
        {
            // Missing settings default to not muted; the key is built from the player's Steam ID.
            players[i].isMuted = (bool)FileManager.GetValue("muted-steam-player-" + players[i].cSteamID.ToString(), false);
        }
    }
    void refreshInstances()
    {
        // Every existing instance starts as a destroy candidate and is spared only if a non-local
        // network player still has its ID.
        List<byte> destroyPlayerIDs = new List<byte>();

        for (int i = 0; i < otherPlayers.Count; i++)
        {
            destroyPlayerIDs.Add(otherPlayers[i].PlayerID);
        }

        for (int i = 0; i < network.Players.Length; i++)
        {
			if(!isASelfPlayer(network.Players[i].id))
			{
                destroyPlayerIDs.Remove(network.Players[i].id);

                bool instanceExists = false;
                for (int j = 0; j < otherPlayers.Count; j++)
                {
                    // Existing instances just take the latest name, skin and horn.
                    if (otherPlayers[j].PlayerID == network.Players[i].id)
                    {
                        otherPlayers[j].Playername = network.Players[i].playername;
                        otherPlayers[j].Skin = network.Players[i].skin;
                        otherPlayers[j].Horn = network.Players[i].horn;

                        instanceExists = true;
                        break;
                    }
                }

                if (!instanceExists)
                {
                    // New remote player: the PlayerBase gets ID and info, and the OtherPlayer
                    // plays its jump animation on arrival.
                    GameObject newPlayer = Instantiate(prefabOtherPlayer);
                    PlayerBase playerBase = newPlayer.GetComponent<PlayerBase>();
                    playerBase.PlayerID = network.Players[i].id;
                    playerBase.Info = network.Players[i];
                    playerBase.IsSelfPlayer = false;

                    OtherPlayer oP = newPlayer.GetComponent<OtherPlayer>();
                    oP.ExecuteJumpAnimation();
                    oP.PlayerID = network.Players[i].id;
                    oP.Playername = network.Players[i].playername;
                    oP.Skin = network.Players[i].skin;
                    oP.Horn = network.Players[i].horn;

                    otherPlayers.Add(oP);
                    OtherPlayers = otherPlayers.ToArray();
                }
            }
        }

        // Destroy other players have left the lobby
        for (int i = 0; i < destroyPlayerIDs.Count; i++)
        {
            for (int j = 0; j < otherPlayers.Count; j++)
            {
                // The index steps back after removal so the next instance is not skipped.
                if (destroyPlayerIDs[i] == otherPlayers[j].PlayerID)
                {
                    GameObject.Destroy(otherPlayers[j].gameObject);
                    otherPlayers.RemoveAt(j);
                    OtherPlayers = otherPlayers.ToArray();
                    j--;
                }
            }
        }
    }

	bool isASelfPlayer(byte id)
	{
		if(Network.OwnID == id)
		{
			return true;
		}
		// Only splitscreen IDs from index 1 on are compared here; the own ID is checked above.
		if (SplitscreenManager.AmountOfSplitscreenPlayers > 1)
		{
			for (int i = 1; i < SplitscreenManager.AmountOfSplitscreenPlayers; i++)
			{
				if (id == splitscreenManager.SplitscreenIDs[i])
					return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Remote players first, then each local splitscreen player.
	/// </summary>
	public List<PlayerBase> GetPlayerList()
    {
        List<PlayerBase> players = new List<PlayerBase>();

        foreach (OtherPlayer p in otherPlayers)
        {
            players.Add(p.GetComponent<PlayerBase>());
        }

        for (int i = 0; i < SplitscreenManager.AmountOfSplitscreenPlayers; i++)
        {
            players.Add(splitscreenManager.GetPlayerByIndex(i).GetComponent<PlayerBase>());
        }

        return players;
	}

	/// <summary>
	/// Local splitscreen players are searched before remote instances; returns null when the ID
	/// matches neither.
	/// </summary>
	public PlayerBase GetPlayer(byte id)
	{
        PlayerMovement playerMovement = splitscreenManager.GetPlayer(id);
		if (playerMovement != null)
			return playerMovement.GetComponent<PlayerBase>();

        foreach (OtherPlayer p in otherPlayers)
        {
            if (p.PlayerID == id)
            {
                return p.GetComponent<PlayerBase>();
            }
        }
        return null;
	}
    /// <summary>
    /// Same lookup order as GetPlayer, returning the checkpoint manager component.
    /// </summary>
    public PlayerCheckpointManager GetPlayerCPM(byte id)
    {
        PlayerMovement playerMovement = splitscreenManager.GetPlayer(id);
        if (playerMovement != null)
            return playerMovement.GetComponent<PlayerCheckpointManager>();

        foreach (OtherPlayer p in otherPlayers)
        {
            if (p.PlayerID == id)
            {
                return p.GetComponent<PlayerCheckpointManager>();
            }
        }
        return null;
    }
}
