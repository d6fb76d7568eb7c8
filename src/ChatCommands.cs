/*
 * Turns slash commands typed into chat into vote requests, player reports and local mute toggles,
 * and prints vote prompts that arrive from the network. Start registers this component with the
 * Network object and subscribes to ChatManager's ChatCommandExec event, so every '/...' line
 * arrives in ChatManager_ChatCommandExec as space-split words. Outgoing requests go through
 * Network's SendCommandVote, SendCommandVoteForce, SendPlayerReport and SendAdminSettings, each
 * tagged with Network.OwnID and a numeric command ID: 0 kick, 1 yes/no ballot, 2 teams, 3 skills,
 * 4 gamemode, 5 extend and 6 skillboxes, matching the commands that send them. Network calls
 * CommandVoteInfoReceived to report vote state, which is kept in wasVoteActive and used to refuse
 * new vote commands while one runs. All feedback is written through chatManager.AddChatLine under
 * the pseudo-sender cmdPInfo.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChatCommands : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private ChatManager chatManager;

    /// <summary>
    /// Looked up in Start and given a back-reference to this component, so Network can deliver
    /// vote-state updates.
    /// </summary>
    Network network;

    /// <summary>
    /// Last vote state seen by CommandVoteInfoReceived; while true, every command except help, /y
    /// and /n is refused.
    /// </summary>
    bool wasVoteActive = false;

    /// <summary>
    /// Pseudo-player whose name '&gt; ' prefixes every local system line, because AddChatLine
    /// formats each line as name + ': ' + message.
    /// </summary>
    PlayerInfo cmdPInfo = new PlayerInfo();


    void Start()
    {
        cmdPInfo.playername = "> ";

        network = FindObjectOfType<Network>();
        // Network calls CommandVoteInfoReceived back through this reference.
        network.ChatCommands = this;

        chatManager.ChatCommandExec += ChatManager_ChatCommandExec;
        


        // Both calls are delayed by one second through Invoke by method name, so renaming either
        // method breaks the call without a compile error.
        Invoke("showHelpInfo", 1f);
        Invoke("sendGamemodeSettings", 1f);
    }
    void Update()
    {
        
    }

    /// <summary>
    /// Applies the server-configured forced settings once this client has an ID. For each option, a
    /// Force value of 1 sends it as on (byte 1), 2 sends it as off (byte 0), and any other value
    /// leaves the option untouched. For example, ForceGamemodeRapid == 1 sends command 4 with {1},
    /// which is rapid mode. A non-zero ForceMap also sends admin settings with that map.
    /// </summary>
    private void sendGamemodeSettings()
    {
        // While OwnID is still 255, the method reschedules itself every second instead of sending
        // anything.
        if(Network.OwnID == 255)
        {
            Invoke("sendGamemodeSettings", 1f);
            return;
        }

        // When forcing is not allowed, nothing is sent, including the map.
        if (ServerInfo.AllowedToForceGamemode == false)
            return;

        if(ServerInfo.ForceGamemodeTeamrace == 1)
        {
            network.SendCommandVoteForce(Network.OwnID, 2, new byte[] { 1 });
        }else
        if(ServerInfo.ForceGamemodeTeamrace == 2)
        {
            network.SendCommandVoteForce(Network.OwnID, 2, new byte[] { 0 });
        }

        if (ServerInfo.ForceGamemodeSkills == 1)
        {
            network.SendCommandVoteForce(Network.OwnID, 3, new byte[] { 1 });
        }
        else
        if (ServerInfo.ForceGamemodeSkills == 2)
        {
            network.SendCommandVoteForce(Network.OwnID, 3, new byte[] { 0 });
        }

        if (ServerInfo.ForceGamemodeRapid == 1)
        {
            network.SendCommandVoteForce(Network.OwnID, 4, new byte[] { 1 });
        }
        else
        if (ServerInfo.ForceGamemodeRapid == 2)
        {
            network.SendCommandVoteForce(Network.OwnID, 4, new byte[] { 0 });
        }

        if (ServerInfo.ForceGamemodeSkillboxes == 1)
        {
            network.SendCommandVoteForce(Network.OwnID, 6, new byte[] { 1 });
        }
        else
        if (ServerInfo.ForceGamemodeSkillboxes == 2)
        {
            network.SendCommandVoteForce(Network.OwnID, 6, new byte[] { 0 });
        }

        if (ServerInfo.ForceMap != 0)
        {
            network.SendAdminSettings(ServerInfo.ForceMap, 0, false, -1);
        }
    }

    /// <summary>
    /// Runs one second after Start, and also as the reply to unrecognized input.
    /// </summary>
    private void showHelpInfo()
    {
        chatManager.AddChatLine(cmdPInfo, true, "Enter /? or /help for available commands");
    }

    /// <summary>
    /// Handles one command, given as the text after '/' split on single spaces. '/kick 3' arrives
    /// as {"kick", "3"}, and a double space adds an empty word, which changes args.Length. Checks
    /// run in this order: ballots, help, the active-vote guard, the main command chain, then a
    /// separate report check.
    /// </summary>
    private void ChatManager_ChatCommandExec(string[] args)
    {
        // /y and /n cast a ballot (command 1) and are checked before the wasVoteActive guard, so
        // they still work while a vote runs.
        if(args.Length == 1 && args[0] == "y")
        {
            network.SendCommandVote(Network.OwnID, 1, new byte[] { 1 });
            return;
        }

        if (args.Length == 1 && args[0] == "n")
        {
            network.SendCommandVote(Network.OwnID, 1, new byte[] { 0 });
            return;
        }

        if (args.Length == 1)
        {
            // Help also comes before the vote guard, so it works during a vote.
            if (args[0] == "?" || args[0] == "help")
            {
                chatManager.AddChatLine(cmdPInfo, true, "  /kick        Kick a player");
                chatManager.AddChatLine(cmdPInfo, true, "  /mute        Mute or un-mute player");
                chatManager.AddChatLine(cmdPInfo, true, "  /extend      Extend game");
                chatManager.AddChatLine(cmdPInfo, true, "  /teams       Team-Race");
                chatManager.AddChatLine(cmdPInfo, true, "  /skills      Skills");
                chatManager.AddChatLine(cmdPInfo, true, "  /gamemode    Gamemode");
                chatManager.AddChatLine(cmdPInfo, true, "  /skillboxes  Skill-Boxes");
                chatManager.AddChatLine(cmdPInfo, true, "  /report      Report a player");
                return;
            }
        }   

        

        // Every command below starts a vote, lists players, or reports someone, so all of them are
        // blocked until CommandVoteInfoReceived reports that the vote has ended.
        if (wasVoteActive)
        {
            chatManager.AddChatLine(cmdPInfo, true, "Another vote is currently already running");
            return;
        }

        // Bare /kick only lists the connected players as '[id] name'; null slots in
        // network.Players are skipped.
        if (args.Length == 1 && args[0] == "kick")
        {
            PlayerInfo[] infos = network.Players;
            List<string> lines = new List<string>();
            lines.Add("Enter /kick [id] to kick a specific player");

            for (int i = 0; i < infos.Length; i++)
            {
                if(infos[i] != null)
                {
                    lines.Add("  [" + infos[i].id + "] " + infos[i].playername);
                }
            }

            for (int i = 0; i < lines.Count; i++)
            {
                chatManager.AddChatLine(cmdPInfo, true, lines[i]);
            }
        }else
        if (args.Length == 2 && args[0] == "kick" && args[1].Length > 0)
        {
            // Convert.ToInt32 throws on non-numeric or out-of-range text such as '/kick abc',
            // which lands in the catch and prints the usage line. A number that matches no player,
            // such as '/kick 9' when there is no id 9, prints the not-found line instead.
            try
            {
                int returnID = System.Convert.ToInt32(args[1]);
                PlayerInfo[] infos = network.Players;

                bool foundPlayer = false;
                for (int i = 0; i < infos.Length; i++)
                {
                    if (infos[i] != null && infos[i].id == returnID)
                    {
                        foundPlayer = true;
                        // Starts a kick vote (command 0) carrying the target's id byte; the first
                        // match ends the search.
                        network.SendCommandVote(Network.OwnID, 0, new byte[] { infos[i].id });
                        break;
                    }
                }
                if (!foundPlayer)
                {
                    chatManager.AddChatLine(cmdPInfo, true, "Couldn't find player with id [" + returnID + "]");
                }
            }
            catch (System.Exception e)
            {
                chatManager.AddChatLine(cmdPInfo, true, "Wrong usage of /kick [id]. Enter \"/kick\" for more info");
            }

        }else
        if (args.Length == 1 && args[0] == "mute")
        {
            // Bare /mute lists players the same way bare /kick does.
            PlayerInfo[] infos = network.Players;
            List<string> lines = new List<string>();
            lines.Add("Enter /mute [id] to mute a specific player");

            for (int i = 0; i < infos.Length; i++)
            {
                if (infos[i] != null)
                {
                    lines.Add("  [" + infos[i].id + "] " + infos[i].playername);
                }
            }

            for (int i = 0; i < lines.Count; i++)
            {
                chatManager.AddChatLine(cmdPInfo, true, lines[i]);
            }
        }
        else
        if (args.Length == 2 && args[0] == "mute" && args[1].Length > 0)
        {
            // Muting is local: no network call is made, only a stored per-player flag is flipped.
            try
            {
                int returnID = System.Convert.ToInt32(args[1]);
                PlayerInfo[] infos = network.Players;

                bool foundPlayer = false;
                for (int i = 0; i < infos.Length; i++)
                {
                    if (infos[i] != null && infos[i].id == returnID)
                    {
                        foundPlayer = true;
                        // The flag is keyed by cSteamID rather than the in-game id, and it is
                        // inverted on each use. A key that was never set reads as false, so the
                        // first /mute on a player mutes them.
                        bool val = (bool) FileManager.GetValue("muted-steam-player-" + infos[i].cSteamID.ToString(), false);
                        FileManager.SetValue("muted-steam-player-" + infos[i].cSteamID.ToString(), !val);

                        Debug.Log("Muted value [" + "muted-steam-player-" + infos[i].cSteamID.ToString() + "] is: " + infos[i].isMuted);

                        // The message is chosen from the value before the toggle, so val == false
                        // means the player is now muted.
                        if (val == false)
                        {
                            chatManager.AddChatLine(cmdPInfo, true, "Muted player " + infos[i].playername);
                        }
                        else
                        {
                            chatManager.AddChatLine(cmdPInfo, true, "Unmuted player " + infos[i].playername);
                        }
                        
                        break;
                    }
                }
                if (!foundPlayer)
                {
                    chatManager.AddChatLine(cmdPInfo, true, "Couldn't find player with id [" + returnID + "]");
                }
            }
            catch (System.Exception e)
            {
                chatManager.AddChatLine(cmdPInfo, true, "Wrong usage of /mute [id]. Enter \"/mute\" for more info");
            }

        }
        else
        if (args.Length == 1 && args[0] == "teams")
        {
            // Round settings are accepted only while CurrentRound is at most 1; in round 2, every
            // form of teams, skills, gamemode and skillboxes prints this refusal instead.
            if(ServerInfo.CurrentRound > 1)
            {
                chatManager.AddChatLine(cmdPInfo, true, "This command can only be used, before the first round starts");
                return;
            }

            chatManager.AddChatLine(cmdPInfo, true, "Enter /teams [on/off] to enable or disable team race");
        }else
        if (args.Length == 2 && args[0] == "teams" && args[1].Length > 0)
        {
            if (ServerInfo.CurrentRound > 1)
            {
                chatManager.AddChatLine(cmdPInfo, true, "This command can only be used, before the first round starts");
                return;
            }

            // 'on' asks for team race (command 2, byte 1) and 'off' for all vs. all (byte 0); any
            // other word prints the usage line. Matching is case-sensitive, so 'ON' counts as a
            // wrong word.
            if (args[1] == "on")
            {
                network.SendCommandVote(Network.OwnID, 2, new byte[] { 1 });
            }
            else
            if (args[1] == "off")
            {
                network.SendCommandVote(Network.OwnID, 2, new byte[] { 0 });
            }
            else
            {
                chatManager.AddChatLine(cmdPInfo, true, "Wrong usage of /teams [on/off]");
            }

        }
        else
        if (args.Length == 1 && args[0] == "skills")
        {
            if (ServerInfo.CurrentRound > 1)
            {
                chatManager.AddChatLine(cmdPInfo, true, "This command can only be used, before the first round starts");
                return;
            }

            chatManager.AddChatLine(cmdPInfo, true, "Enter /skills [on/off] to enable or disable skills");
        }
        else
        if (args.Length == 2 && args[0] == "skills" && args[1].Length > 0)
        {
            if (ServerInfo.CurrentRound > 1)
            {
                chatManager.AddChatLine(cmdPInfo, true, "This command can only be used, before the first round starts");
                return;
            }
            
            // Uses the same on/off scheme as /teams, with command 3.
            if (args[1] == "on")
            {
                network.SendCommandVote(Network.OwnID, 3, new byte[] { 1 });
            }
            else if (args[1] == "off")
            {
                network.SendCommandVote(Network.OwnID, 3, new byte[] { 0 });
            }
            else
            {
                chatManager.AddChatLine(cmdPInfo, true, "Wrong usage of /skills [on/off]");
            }

        }else
        if (args.Length == 1 && args[0] == "gamemode")
        {
            if (ServerInfo.CurrentRound > 1)
            {
                chatManager.AddChatLine(cmdPInfo, true, "This command can only be used, before the first round starts");
                return;
            }

            chatManager.AddChatLine(cmdPInfo, true, "Enter /gamemode [normal/rapid] to change gamemode");
        }
        else
        if (args.Length == 2 && args[0] == "gamemode" && args[1].Length > 0)
        {
            if (ServerInfo.CurrentRound > 1)
            {
                chatManager.AddChatLine(cmdPInfo, true, "This command can only be used, before the first round starts");
                return;
            }

            // 'normal' maps to byte 0 and 'rapid' to byte 1 for command 4.
            if (args[1] == "normal")
            {
                network.SendCommandVote(Network.OwnID, 4, new byte[] { 0 });
            }
            else
            if (args[1] == "rapid")
            {
                network.SendCommandVote(Network.OwnID, 4, new byte[] { 1 });
            }
            else
            {
                chatManager.AddChatLine(cmdPInfo, true, "Wrong usage of /gamemode [normal/rapid]");
            }

        }
        else
        if (args.Length == 1 && args[0] == "extend")
        {

            // A vote is sent only while AmountRounds is below 12: at 11, command 5 goes out with a
            // single 0 byte, and at 12 the request is refused. Unlike the settings commands,
            // extend has no round-start restriction.
            if (ServerInfo.AmountRounds < 12)
            {
                network.SendCommandVote(Network.OwnID, 5, new byte[] { 0 });
            }
            else
            {
                chatManager.AddChatLine(cmdPInfo, true, "Extending more than 12 rounds is not allowed ;)");
            }

        }
        else
        if (args.Length == 1 && args[0] == "skillboxes")
        {
            if (ServerInfo.CurrentRound > 1)
            {
                chatManager.AddChatLine(cmdPInfo, true, "This command can only be used, before the first round starts");
                return;
            }
            
            chatManager.AddChatLine(cmdPInfo, true, "Enter /skillboxes [on/off] to enable or disable skill boxes mode");
        }
        else
        if (args.Length == 2 && args[0] == "skillboxes" && args[1].Length > 0)
        {
            if (ServerInfo.CurrentRound > 1)
            {
                chatManager.AddChatLine(cmdPInfo, true, "This command can only be used, before the first round starts");
                return;
            }
            
            // Command 6 takes byte 1 for on and 0 for off.
            if (args[1] == "on")
            {
                network.SendCommandVote(Network.OwnID, 6, new byte[] { 1 });
            }
            else
            if (args[1] == "off")
            {
                network.SendCommandVote(Network.OwnID, 6, new byte[] { 0 });
            }
            else
            {
                chatManager.AddChatLine(cmdPInfo, true, "Wrong usage of /skillboxes [on/off]");
            }

        }
        

        if (args.Length == 1 && args[0] == "report")
        {
            PlayerInfo[] infos = network.Players;
            List<string> lines = new List<string>();
            lines.Add("Enter /report [id] to report a specific player");

            for (int i = 0; i < infos.Length; i++)
            {
                if (infos[i] != null)
                {
                    lines.Add("  [" + infos[i].id + "] " + infos[i].playername);
                }
            }

            for (int i = 0; i < lines.Count; i++)
            {
                chatManager.AddChatLine(cmdPInfo, true, lines[i]);
            }
        }
        else
        if (args.Length == 2 && args[0] == "report" && args[1].Length > 0)
        {
            // A report goes straight to the server through SendPlayerReport; no vote is started,
            // which is why it sits outside the vote-only chain.
            try
            {
                int returnID = System.Convert.ToInt32(args[1]);
                PlayerInfo[] infos = network.Players;

                string kickedName = "";
                bool foundPlayer = false;
                for (int i = 0; i < infos.Length; i++)
                {
                    if (infos[i] != null && infos[i].id == returnID)
                    {
                        foundPlayer = true;
                        network.SendPlayerReport(Network.OwnID, infos[i].id);
                        kickedName = infos[i].playername;
                        break;
                    }
                }
                if (!foundPlayer)
                {
                    chatManager.AddChatLine(cmdPInfo, true, "Couldn't find player with id [" + returnID + "]");
                }else
                {
                    // kickedName holds the reported player's name, captured inside the search
                    // loop.
                    chatManager.AddChatLine(cmdPInfo, true, "Player " + kickedName + " has been reported. We will check his chat behaviour, and ban him, if necessary. Thanks for your help!");
                }
            }
            catch (System.Exception e)
            {
                chatManager.AddChatLine(cmdPInfo, true, "Wrong usage of /report [id]. Enter \"/report\" for more info");
            }
        }
        else
        {
            // Reached for any args that are not one of the two report forms.
            showHelpInfo();
            return;
        }
    }



    /// <summary>
    /// Network calls this with the current vote state, and only a change of state is acted on, so
    /// repeated updates for the same vote print its prompt once. The prompt is printed when the
    /// state turns active; turning inactive only clears wasVoteActive, which lets new votes start.
    /// additionalBytes[0] is read for commands 0, 2, 3, 4 and 6, so the array needs at least one
    /// byte for those.
    /// </summary>
    public void CommandVoteInfoReceived(bool isActive, byte playerID, byte commandID, byte[] additionalBytes)
    {
        if(wasVoteActive != isActive)
        {
            wasVoteActive = isActive;

            if(isActive)
            {
                // The kick prompt names both the requester and the target; if either id no longer
                // maps to a player, nothing is printed.
                if (commandID == 0)
                {
                    PlayerInfo pInfo = network.GetPlayer(playerID);
                    PlayerInfo killPInfo = network.GetPlayer(additionalBytes[0]);
                    if(pInfo != null && killPInfo != null)
                    {
                        chatManager.AddChatLine(cmdPInfo, true, pInfo.playername + " wants to kick " + killPInfo.playername + ".");
                        chatManager.AddChatLine(cmdPInfo, true, "[Enter /y or /n to vote yes or no]");
                    }

                }else
                if (commandID == 2)
                {
                    bool toTeamRace = additionalBytes[0] == 1 ? true : false;

                    chatManager.AddChatLine(cmdPInfo, true, toTeamRace ? "Change to team race?" : "Change to all vs. all race?");
                    chatManager.AddChatLine(cmdPInfo, true, "[Enter /y or /n to vote yes or no]");

                }else
                if (commandID == 3)
                {
                    bool toSkills = additionalBytes[0] == 1 ? true : false;

                    chatManager.AddChatLine(cmdPInfo, true, toSkills ? "Enable skills?" : "Disable skills?");
                    chatManager.AddChatLine(cmdPInfo, true, "[Enter /y or /n to vote yes or no]");
                }else 
                if (commandID == 4)
                {
                    // A value other than 0 or 1 prints only the yes/no hint.
                    if (additionalBytes[0] == 0)
                    {
                        chatManager.AddChatLine(cmdPInfo, true, "Change to normal gamemode?");
                    }
                    else
                    if (additionalBytes[0] == 1)
                    {
                        chatManager.AddChatLine(cmdPInfo, true, "Change to rapid gamemode?");
                    }
                    chatManager.AddChatLine(cmdPInfo, true, "[Enter /y or /n to vote yes or no]");
                }
                // The extend prompt is skipped when the requesting player is not found.
                if (commandID == 5)
                {
                    PlayerInfo pInfo = network.GetPlayer(playerID);
                    if (pInfo != null)
                    {
                        chatManager.AddChatLine(cmdPInfo, true, pInfo.playername + " wants to extend by one round?");
                        chatManager.AddChatLine(cmdPInfo, true, "[Enter /y or /n to vote yes or no]");
                    }
                }
                else
                if (commandID == 6)
                {
                    bool toSkillboxes = additionalBytes[0] == 1 ? true : false;

                    chatManager.AddChatLine(cmdPInfo, true, toSkillboxes ? "Enable skill boxes?" : "Disable skill boxes?");
                    chatManager.AddChatLine(cmdPInfo, true, "[Enter /y or /n to vote yes or no]");

                }


            }
        }
    }
}
