/*
 * Lists the local user's reachable friends who are not already in the lobby and lets the user
 * invite them with a per-player cooldown. About once a second Update rebuilds the friend list from
 * Steam. It grows or shrinks a pool of LobbyPlayerElement objects in the scroll view to match,
 * then assigns IDs by index. Clicked elements call PlayerInviteClick. That call sends a Steam game
 * invite carrying the lobby ID, but only while the lobby's invite panel is visible and the player
 * is not on cooldown. Cooldown timers are ticked every frame.
 */
using System.Collections.Generic;
using Steamworks;
using UnityEngine;

public class MatchmakingInvitePanel : MonoBehaviour
{
    [Header("Prefabs")]
    [SerializeField] private GameObject prefabPlayerElement;

    [Space]
    [Header("References")]
    [SerializeField] private ElvizoMenuScrollview scrollView;
    [SerializeField] private MatchmakingLobby matchmakingLobby;

    /// <summary>
    /// Element objects are reused by position in the list, so the same object can show a different
    /// friend after a refresh.
    /// </summary>
    private List<GameObject> instPlayerLobbyElements = new List<GameObject>();

    /// <summary>
    /// Keeps one entry per player invited so far; entries are refreshed, not removed.
    /// </summary>
    private List<MatchmakingPlayerInvited> inviteCooldowns = new List<MatchmakingPlayerInvited>();
    private List<CSteamID> onlineFriends = new List<CSteamID>();

    /// <summary>
    /// Starts at zero so the first Update builds the list right away.
    /// </summary>
    private float refreshListIn = 0;

    // Start is called before the first frame update
    void Start()
    {
      
    }

    // Update is called once per frame
    void Update()
    {
        refreshListIn -= Time.deltaTime;

        for (int i = 0; i < inviteCooldowns.Count; i++)
        {
            inviteCooldowns[i].Tick(Time.deltaTime);
        }

        if (refreshListIn <= 0)
        {
            refreshListIn = 1;
            int allFriendsCount = SteamFriends.GetFriendCount(EFriendFlags.k_EFriendFlagAll);
            onlineFriends = new List<CSteamID>();
            for (int i = 0; i < allFriendsCount; i++)
            {
                CSteamID thisId = SteamFriends.GetFriendByIndex(i, EFriendFlags.k_EFriendFlagAll);
                EPersonaState thisState = SteamFriends.GetFriendPersonaState(thisId);

                // Only Online, LookingToPlay and Away friends pass; every other state hits
                // continue, which moves on to the next friend in the for loop.
                switch (thisState)
                {
                    case EPersonaState.k_EPersonaStateOnline:
                        break;
                    case EPersonaState.k_EPersonaStateLookingToPlay:
                        break;
                    case EPersonaState.k_EPersonaStateAway:
                        break;
                    default:
                        continue;
                }
                bool isInLobby = false;

                // Friends are matched against lobby members by raw 64-bit ID.
                for (int j = 0; j < matchmakingLobby.PlayersInLobby.Length; j++)
                {
                    if (matchmakingLobby.PlayersInLobby[j].m_SteamID == thisId.m_SteamID)
                    {
                        isInLobby = true;
                        break;
                    }
                }

                if (!isInLobby)
                {
                    onlineFriends.Add(thisId);
                }
            }

            for (int i = instPlayerLobbyElements.Count; i < onlineFriends.Count; i++) //Add elements
            {
                GameObject instElement = Instantiate(prefabPlayerElement, scrollView.transform);
                instElement.GetComponent<LobbyPlayerElement>().MatchmakingInvitePanel = this;
                scrollView.AddElement(instElement.transform);
                instPlayerLobbyElements.Add(instElement);
            }

            // Removing at i and then decrementing keeps i on the same index until the list is down
            // to the friend count; with 5 elements and 3 friends, index 3 is removed twice.
            for (int i = onlineFriends.Count; i < instPlayerLobbyElements.Count; i++) //Remove elements
            {
                scrollView.RemoveElement(instPlayerLobbyElements[i].transform);
                Destroy(instPlayerLobbyElements[i]);
                instPlayerLobbyElements.RemoveAt(i);
                i--;
                Debug.Log("Removed lobby element");
            }

            // The SteamID setter only refetches name and avatar when the ID at that position
            // changed.
            for (int i = 0; i < onlineFriends.Count; i++)
            {
                if(i < instPlayerLobbyElements.Count)
                    instPlayerLobbyElements[i].GetComponent<LobbyPlayerElement>().SteamID = onlineFriends[i];
            }
        }
    }

    public void PlayerInviteClick(CSteamID invitedPlayer)
    {
        if(matchmakingLobby.InvitePanelVisible && !isPlayerInviteOnCooldown(invitedPlayer))
        {
            // The invite string has the form "lobby|" followed by the current lobby ID.
            SteamFriends.InviteUserToGame(invitedPlayer, "lobby|" + matchmakingLobby.CurrentLobbyID.ToString());
            setPlayerOnCooldown(invitedPlayer);
        }
    }

    private void setPlayerOnCooldown(CSteamID steamID)
    {
        // Reinviting a known player restarts that entry's cooldown instead of adding a second
        // entry.
        for (int i = 0; i < inviteCooldowns.Count; i++)
        {
            if(inviteCooldowns[i].IsPlayer(steamID))
            {
                inviteCooldowns[i].RefreshCooldown();
                return;
            }
        }     
        inviteCooldowns.Add(new MatchmakingPlayerInvited(steamID));   
    }
    private bool isPlayerInviteOnCooldown(CSteamID steamID)
    {
        for (int i = 0; i < inviteCooldowns.Count; i++)
        {
            // A player counts as on cooldown only if an entry exists and its cooldown has not run
            // out.
            if (inviteCooldowns[i].IsPlayer(steamID) && !inviteCooldowns[i].IsCooldownOver)
            {
                return true;
            }
        }
        return false;
    }
}
