/*
 * Builds the podium once on Start. It ranks the entries from PointsScreenManager by their total
 * count of old and new points, writes player or team names onto the nameplates, and moves each
 * local splitscreen player to the spot of their place. It also updates Steam stats and changes the
 * player's own elo when enough rounds were watched. The component registers itself with Network,
 * shows the countdown passed to ReceiveTimeTillMapChange, and destroys itself once the state
 * leaves PODEST.
 */
using System.Collections.Generic;
using UnityEngine;

public class PodestManager : MonoBehaviour
{
    #region Inspector Fields
    [Header("References")]
    [SerializeField]
    private TMPro.TextMeshPro[] podestPlayerNameTags;
    [SerializeField]
    private Transform[] playerSpawns;
    [SerializeField]
    private GameEndPlayerlist gameEndPlayerlist;
    [SerializeField]
    private TMPro.TextMeshPro textTimeLeft;
    #endregion

    private SplitscreenManager splitscreenManager;
    private Network network;
    private PointsScreenManager pointsScreenManager;

    private void Start()
    {
        network = FindObjectOfType<Network>();
        pointsScreenManager = FindObjectOfType<PointsScreenManager>();
        splitscreenManager = FindObjectOfType<SplitscreenManager>();
        network.PodestManager = this;

        textTimeLeft.text = "";

        PlayerPointsContainer[] pointsContainers = pointsScreenManager.PlayerPoints;
        if(pointsContainers != null)
        {
            // Calculate organised array
            byte[] playerIDOrder = new byte[pointsContainers.Length];
            // An entry's rank is the number of entries with more points plus the number of earlier
            // entries with the same points. Example: totals 5, 7 and 5 give ranks 1, 0 and 2. Ties
            // keep their input order, and every slot of the array is filled exactly once.
            for(int pointer = 0; pointer < pointsContainers.Length; pointer++)
            {
                // The score is the combined length of the two point arrays, not the sum of their
                // values.
                int mineSum = pointsContainers[pointer].oldPoints.Length + pointsContainers[pointer].newPoints.Length;
                int rank = 0;

                for (int pc = 0; pc < pointsContainers.Length; pc++)
                {
                    if(pointer != pc && mineSum == (pointsContainers[pc].oldPoints.Length + pointsContainers[pc].newPoints.Length) && pc < pointer)
                    {
                        rank += 1;
                    } else if(pointer != pc && mineSum < (pointsContainers[pc].oldPoints.Length + pointsContainers[pc].newPoints.Length))
                    {
                        rank += 1;
                    }
                }
                playerIDOrder[rank] = pointsContainers[pointer].playerID;
            }

            // Apply Playernames
            for(int pointer = 0; pointer < playerIDOrder.Length; pointer++)
            {
                // In team mode each entry's playerID is a team index, which is used to look up the
                // team name.
                if (ServerInfo.AmountOfTeams <= 1)
                {
                    PlayerInfo info = network.GetPlayer(playerIDOrder[pointer]);
                    if (info != null && pointer < podestPlayerNameTags.Length)
                        podestPlayerNameTags[pointer].text = info.playername;
                } else
                {
                    // Places beyond the number of nameplates get no name.
                    if (pointer < podestPlayerNameTags.Length)
                        podestPlayerNameTags[pointer].text = TeamColors.Inst.teamNames[playerIDOrder[pointer]];
                }
            }

            // Move players to their spot
            for (int player = 0; player < SplitscreenManager.AmountOfSplitscreenPlayers; player++)
            {
                // Only local splitscreen players are moved; each one is matched by its own ID, or
                // by its team in team mode.
                PlayerMovement pm = splitscreenManager.GetPlayerByIndex(player);
                byte id = pm.SplitscreenID;
                PlayerInfo info = network.GetPlayer(id);
                byte team = 0;
                if (info != null)
                {
                    team = info.team;
                }

                for (int prio = 0; prio < playerIDOrder.Length; prio++)
                {
                    if ((ServerInfo.AmountOfTeams <= 1 && id == playerIDOrder[prio]) || (ServerInfo.AmountOfTeams >= 2 && team == playerIDOrder[prio]))
                    {
                        int spawnIndex = prio;
                        // Places beyond the last spawn all share the last spawn.
                        if (spawnIndex >= playerSpawns.Length)
                        {
                            spawnIndex = playerSpawns.Length - 1;
                        }
                        pm.transform.position = playerSpawns[spawnIndex].position;      
                        
                        // Each local player standing in first place adds one win to the Steam
                        // stat, in solo or team form.
                        if(spawnIndex == 0 && SteamManager.Initialized)
                        {
                            if(ServerInfo.AmountOfTeams <= 1)
                            {
                                int newWonGamesStat;
                                Steamworks.SteamUserStats.GetStat("stat_games_won", out newWonGamesStat);
                                Steamworks.SteamUserStats.SetStat("stat_games_won", newWonGamesStat + 1);
                            } else
                            {
                                int newWonGamesTeamStat;
                                Steamworks.SteamUserStats.GetStat("stat_games_won_team", out newWonGamesTeamStat);
                                Steamworks.SteamUserStats.SetStat("stat_games_won_team", newWonGamesTeamStat + 1);
                            }
                        }
                        break;
                    }
                }
            }

            // Calculate new elo
            Debug.Log("Calculating new elo...");
            Debug.Log("Whitnessed: " + ServerInfo.WhitnessedRounds.ToString() + ", AmoutOfRounds: " + ServerInfo.AmountRounds.ToString());
            // Elo changes only if the player watched enough of the match: with 10 rounds, at least
            // 8 must have been witnessed.
            if (ServerInfo.WhitnessedRounds + 2 >= ServerInfo.AmountRounds)
            {
                updateElo(playerIDOrder);
            }

            // Apply to playerlist
            gameEndPlayerlist.SetSortedPlayerlist(playerIDOrder);

            // Count up played games
            if (SteamManager.Initialized)
            {
                int newPlayedGamesStat;
                Steamworks.SteamUserStats.GetStat("stat_played_games", out newPlayedGamesStat);
                Steamworks.SteamUserStats.SetStat("stat_played_games", newPlayedGamesStat + 1);
            }
        }        
    }

    /// <summary>
    /// Walks the final order and splits the other players' elo into better (placed above the
    /// player) and worse (placed below). In team mode it adds every player of each other team, and
    /// the player's own team is skipped. The new value is stored only outside the tutorial and when
    /// the Players array has more than one entry.
    /// </summary>
    private void updateElo(byte[] playerIDs)
    {
        ElvizoConsole.Write("Old elo: " + Inventory.EloPoints.ToString());
        PlayerInfo ownInfo = network.GetPlayer(Network.OwnID);
        if(ownInfo != null)
        {
            byte ownTeam = ownInfo.team;

            List<int> elosBetter = new List<int>();
            List<int> elosWorse = new List<int>();
            if(ServerInfo.AmountOfTeams <= 1)
            {
                bool isOwnBetterElo = false;
                for (int i = 0; i < playerIDs.Length; i++)
                {
                    // Every entry before the player's own is better; once the player's entry is
                    // reached, the flag marks all later entries as worse.
                    if (playerIDs[i] == Network.OwnID)
                    {
                        isOwnBetterElo = true;
                    }
                    else
                    {
                        PlayerInfo otherPlayerInfo = network.GetPlayer(playerIDs[i]);
                        if (otherPlayerInfo != null)
                        {
                            if (isOwnBetterElo)
                            {
                                elosWorse.Add(otherPlayerInfo.eloPoints);
                            }
                            else
                            {
                                elosBetter.Add(otherPlayerInfo.eloPoints);
                            }
                        }
                    }
                }
            } else
            {
                bool isOwnTeamBetterElo = false;
                for (int i = 0; i < playerIDs.Length; i++)
                {
                    if (playerIDs[i] == ownTeam)
                    {
                        isOwnTeamBetterElo = true;
                    }
                    else
                    {
                        byte goneTeam = playerIDs[i];

                        for(int j = 0; j < network.Players.Length; j++)
                        {
                            if(network.Players[j] != null && network.Players[j].team == goneTeam)
                            {
                                if(isOwnTeamBetterElo)
                                {
                                    elosWorse.Add(network.Players[j].eloPoints);
                                } else
                                {
                                    elosBetter.Add(network.Players[j].eloPoints);
                                }
                            }
                        }
                    }
                }
            }

            string betterElos = "";
            for(int i = 0; i < elosBetter.Count; i++)
            {
                betterElos += elosBetter[i].ToString() + ", ";
            }
            string worseElos = "";
            for (int i = 0; i < elosWorse.Count; i++)
            {
                worseElos += elosWorse[i].ToString() + ", ";
            }
            ElvizoConsole.Write("Elos Worse: " + worseElos);
            ElvizoConsole.Write("Elos Better: " + betterElos);

            int newElo = Ranks.Inst.CalculateNewRank(Inventory.EloPoints, elosWorse, elosBetter);

            if (!Network.IsTutorial && network.Players.Length > 1)
            {
                Inventory.EloPoints = newElo;
                ElvizoConsole.Write("New elo: " + Inventory.EloPoints.ToString());
            }
        }
    }

    public void ReceiveTimeTillMapChange(float timeLeft)
    {
        // Rounds to the nearest second, clamps negatives to 0 and pads to two digits: 6.6 becomes
        // 7, which is shown as 07 after the translated prefix.
        int timeLeftI = (int)(timeLeft + 0.5f);
        if(timeLeftI < 0)
        {
            timeLeftI = 0;
        }
        string timeStr = (timeLeftI < 10 ? "0" : "") + timeLeftI.ToString();
        textTimeLeft.text = GenLanguage.Translate("Next Map 0:") + timeStr;
    }

    private void Update()
    {
        // The podium removes itself as soon as the game leaves the PODEST state.
        if(network.State != GameState.PODEST)
        {
            Destroy(gameObject);
        }
    }
}
