/*
 * Runs the multiplayer menu. The player picks one of four panels (quick match, custom lobby,
 * server browser or local splitscreen), and each of queueing, creating a lobby or joining a lobby
 * opens a UDP connection to a matchmaking server through JobMatchmaking. Update polls that job,
 * waits one second, then sends the request chosen by delayedSendMode. Replies arrive in
 * Server_ReceiveUdpData, which stores lobby, queue, status and browser data in fields that Update
 * then turns into UI. While connected, Update sends a watchdog every 5 seconds, and the host also
 * sends the gamemode settings every half second. A found_game_server reply closes the connection
 * and loads the game scene two seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Text;
using Steamworks;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Net;
using UDPServer;
using System.Net.Sockets;
using TMPro;

/// <summary>
/// Unity calls OnEnable, then Start, then Update every frame. Most network work is driven by timers
/// and flags that Update checks, not done directly in the click handlers.
/// </summary>
public class MatchmakingLobby : MonoBehaviour
{
    [Header("Prefabs")]
    [SerializeField] private GameObject prefabLobbyPlayerElement;

    [Space]
    [Header("References")]
    [SerializeField] private ElvizoMenuScrollview scrollViewLobby;
    [SerializeField] private ElvizoAnim animInvitePanel;
    [SerializeField] private ElvizoAnim animGamemodeSettingsPanel;
    [SerializeField] private Transform invitePanelPosInvisible;
    [SerializeField] private Transform invitePanelPosVisible;

    [SerializeField] private ElvizoMenuButton buttonStartQueueing;
    [SerializeField] private ElvizoMenuButton buttonStartQueueingMorePlayers;
    [SerializeField] private ElvizoMenuButton buttonStartQueueingCustomGame;
    [SerializeField] private ElvizoMenuButton buttonSplitscreenLocalGame;

    [SerializeField] private TextMeshPro textMeshLobbyTitle;

    [SerializeField] private ElvizoAnim[] playersAmountButtons;
    [SerializeField] private Transform[] playersAmountButtonsPosOut;
    [SerializeField] private Transform[] playersAmountButtonsPosIn;
    [SerializeField] private Material buttonPressedInMaterial;
    [SerializeField] private ElvizoAnim queueButtonsOnePlayer;
    [SerializeField] private ElvizoAnim queueButtonsMorePlayer;
    [SerializeField] private Transform queueButtonsVisible;
    [SerializeField] private Transform queueButtonsInisible;

    [SerializeField] private ElvizoAnim animButtonSplitscreen;
    [SerializeField] private ElvizoAnim animMultiplePlayersButtons;
    [SerializeField] private Transform topButtonsPosVisible;
    [SerializeField] private Transform topButtonsPosInvisible;


    [SerializeField] private ElvizoAnim textSplitscreenError;

    /// <summary>
    /// Taken in Start from the second player-count button before any pressed material is assigned,
    /// so it holds the unpressed look that ButtonPlayersAmountClick restores on the other buttons.
    /// </summary>
    Material buttonMaterialNormal;
    /// <summary>
    /// Filled in Start with the ElvizoMenuButton under each entry of playersAmountButtons. Entry i
    /// stands for i + 1 local players.
    /// </summary>
    ElvizoMenuButton[] playersAmountMenuButtons = null;

    [SerializeField] private GameObject buttonCreateLobby;
    [SerializeField] private GameObject buttonLeaveLobby;
    [SerializeField] private ElvizoMenuInputField inputFieldLobbycode;
    [SerializeField] private TextMeshPro textMeshCreateLobbyButton;

    /// <summary>
    /// Created in OnEnable. Steam calls OnGameRichPresenceJoinRequested through it with the
    /// friend's connect string.
    /// </summary>
    protected Callback<GameRichPresenceJoinRequested_t> m_GameRichPresenceJoinRequested;

    /// <summary>
    /// Scroll view entries, one per lobby member. The refresh block in Update keeps them in the
    /// same order and count as lobbyUsers.
    /// </summary>
    List<GameObject> instPlayerLobbyElements = new List<GameObject>();

    [SerializeField] private MatchmakingGamemodeSettings matchmakingGamemodeSettings;

    [SerializeField] private GameObject serversBurningObject;

    [Space]
    [SerializeField] private ElvizoAnim animSelBorder;
    [SerializeField] private Transform buttonGameQuickMatch;
    [SerializeField] private Transform buttonGameCustomGame;
    [SerializeField] private Transform buttonGameServerBrowser;
    [SerializeField] private Transform buttonGameSplitscreen;

    [SerializeField] private ElvizoAnim panelQuickMatch;
    [SerializeField] private ElvizoAnim panelCustomLobby;
    [SerializeField] private ElvizoAnim panelServerBrowser;
    [SerializeField] private ElvizoAnim panelSplitscreen;

    [SerializeField] private TextMeshPro textQueuetime;

    [SerializeField] private ElvizoMenuButton[] gamemodeButtons;

    /// <summary>
    /// Open panel: -1 none, 0 quick match, 1 custom lobby, 2 server browser, 3 splitscreen.
    /// StartQueueingClick reads it to decide whether name and password are sent, and the
    /// found_game_server reply reads it for WasSelfLobbyHost.
    /// </summary>
    int curOpenPanel = -1;

    [SerializeField] private ElvizoMenuInputField inputFieldLobbyName;
    [SerializeField] private ElvizoMenuInputField inputFieldPassword;

    [SerializeField] private TextMeshPro textQueuetimeCustomLobby;
    [SerializeField] private TextMeshPro textQueuetimeSplitscreen;

    [SerializeField] private MenuServerBrowser serverBrowser;

    [SerializeField] private ElvizoMenuInputField inputFieldPasswordPromopt;
    [SerializeField] private ElvizoAnim textWrongPassword;

    /// <summary>
    /// Seconds left before the wrong-password text is cleared. ButtonConfirmPasswordClick sets it
    /// to 3 and Update counts it down.
    /// </summary>
    float promptPasswordWrongTextCounter = 0;

    [Space]
    [Header("Server object")]
    [SerializeField] private Transform serverFrontTurnCube;
    [SerializeField] private TextMeshPro textMeshServerStatus;

    [SerializeField] private MeshRenderer meshRendererLightLeft;
    [SerializeField] private MeshRenderer meshRendererLightRight;
    [SerializeField] private Material serverStatusMaterialOff;
    [SerializeField] private Material serverStatusMaterialOnline;
    [SerializeField] private Material serverStatusMaterialOffline;

    [Space]
    [SerializeField] private GameObject topBar;
    [SerializeField] private ElvizoAnim topBarText;
    [SerializeField] private GameObject topBarDiscordButton;
    [SerializeField] private ElvizoAnim topBarTitleText;
    [SerializeField] private TextMeshPro textMeshEventTimeRem;

    [Space]
    [SerializeField] private GameObject topBarWeeklyChallenge;

    /// <summary>
    /// Open connection to the matchmaking server, or null when not in a lobby or queue. Every send
    /// method dereferences it, so those methods run only after the JobMatchmaking result has been
    /// picked up in Update. ButtonLeaveLobbyClick and the found_game_server reply stop it and set
    /// it back to null.
    /// </summary>
    UDPServer.UDPClient.Server server;
    /// <summary>
    /// Non-null only from createServer until the Update frame that sees createdServer set and takes
    /// its server.
    /// </summary>
    JobMatchmaking jobMatchmaking;
    /// <summary>
    /// Set by createServer and cleared when Update takes the finished connection. While it is
    /// false, Update ignores jobMatchmaking.
    /// </summary>
    bool isCreatingServer = false;

    /// <summary>
    /// Seconds spent in the current queue. It is reset to 0 when isQueueing turns true and is shown
    /// as minutes:seconds.
    /// </summary>
    float queueingFor;
    /// <summary>
    /// Accumulates frame time so the button-state and event-timer block in Update runs about once
    /// per second, not every frame.
    /// </summary>
    float checkQueueButtonState;
    /// <summary>
    /// Last isQueueing value Update has reacted to. Comparing against it makes the lock and relabel
    /// work run once per change instead of every frame.
    /// </summary>
    bool wasQueueing = false;

    void OnEnable()
    {
        // Resets shared ServerInfo flags and clears every status text each time the menu becomes
        // active, so values left from an earlier visit do not show.
        ServerInfo.ImitServerDontSetMap = false;

        textMeshEventTimeRem.text = "";

        topBarText.GetComponent<TextMeshPro>().text = "";   // Needed if event SO is changed with a new value while this is unloaded
        topBarText.Text = "";
        topBarTitleText.GetComponent<TextMeshPro>().text = "";
        topBarTitleText.Text = "";
        textQueuetime.text = "";
        textQueuetimeCustomLobby.text = "";
        textQueuetimeSplitscreen.text = "";

        buttonCreateLobby.SetActive(true);
        buttonLeaveLobby.SetActive(true);

        topBarWeeklyChallenge.SetActive(false);

        // With no special event, the event bar is hidden and the weekly challenge bar appears only
        // if a challenge is current. With an event, its text and title are shown and the extra
        // button is hidden.
        if (SpecialEvent.CurrentEvent.eventType == SpecialEventType.NONE)
        {
            topBar.SetActive(false);
            if (WeeklyChallengesData.Inst.GetCurrentChallenge() != null) topBarWeeklyChallenge.SetActive(true);
        }
        else
        {
            topBar.SetActive(true);
            topBarDiscordButton.SetActive(false);
            topBarText.Text = SpecialEvent.CurrentEvent.eventText;
            topBarTitleText.Text = SpecialEvent.CurrentEvent.eventTitle;
        }

        if (SpecialEvent.CurrentEvent.eventType != SpecialEventType.NONE)
        {
            // Built to the whole hour from the event's end fields. Update subtracts the current
            // UTC time from it, so the end fields are read as UTC. Example: an end hour of 18 and
            // a UTC time of 16:30:00 on that day leave 0d 1h 30m 0s.
            eventFinishTime = new DateTime(SpecialEvent.CurrentEvent.endYear, SpecialEvent.CurrentEvent.endMonth, SpecialEvent.CurrentEvent.endDay, SpecialEvent.CurrentEvent.endHour, 0, 0);
        }

        // Clears tutorial and map selection so a later scene load starts from the values each play
        // button sets.
        ServerInfo.PreInfoIsTutorial = false;
        ServerInfo.CurrentMap = -1;

        // Registered on every enable. The handler only acts on connect strings of the lobby form.
        m_GameRichPresenceJoinRequested = Callback<GameRichPresenceJoinRequested_t>.Create(OnGameRichPresenceJoinRequested);
    }

    /// <summary>
    /// Holds local now until OnEnable replaces it during an event. The countdown text is written
    /// only while an event is active.
    /// </summary>
    DateTime eventFinishTime = DateTime.Now;

    void OnGameRichPresenceJoinRequested(GameRichPresenceJoinRequested_t pCallback)
    {
        Debug.Log("[" + 337 + " - GameRichPresenceJoinRequested] - " + pCallback.m_steamIDFriend + " -- " + pCallback.m_rgchConnect);

        // The connect string must split on '|' into exactly two parts with "lobby" first, for
        // example "lobby|42", which joins lobby 42. Any other string is ignored.
        string connect = pCallback.m_rgchConnect;

        if (connect.Split('|').Length == 2 && connect.Split('|')[0] == "lobby")
        {
            // The second part must be a decimal integer for Convert.ToInt32. JoinLobby only opens
            // the connection, and the join packet goes out from Update about a second after it is
            // ready.
            int lobbyToJoin = Convert.ToInt32(connect.Split('|')[1]);
            JoinLobby(lobbyToJoin);
        }
    }

    void Start()
    {
        textSplitscreenError.GetComponent<TextMeshPro>().text = "";
        textSplitscreenError.Text = "";

        textWrongPassword.Text = "";

        // Must be looked up before ButtonPlayersAmountClick runs, because that method's
        // multi-player path reads AmountOfDevicesAvailable.
        mainMenuOptions = GameObject.FindObjectOfType<MainMenuOptions>();

        // Requires at least two player-count entries, because index 1 is read right after this
        // loop.
        playersAmountMenuButtons = new ElvizoMenuButton[playersAmountButtons.Length];
        for (int i = 0; i < playersAmountMenuButtons.Length; i++)
        {
            playersAmountMenuButtons[i] = playersAmountButtons[i].GetComponentInChildren<ElvizoMenuButton>();
        }

        // Read before ButtonPlayersAmountClick(1), which is the first place a pressed material
        // could be assigned.
        buttonMaterialNormal = playersAmountMenuButtons[1].MaterialNormal;
        // Selecting one player puts the single-player queue buttons and the splitscreen button in
        // their visible positions and sets SplitscreenManager to one player.
        ButtonPlayersAmountClick(1);

        // Solo queue and custom game start enabled. The multi-player queue and local splitscreen
        // buttons stay disabled until a count above one is accepted with enough input devices.
        buttonStartQueueing.IsDisabled = false;
        buttonStartQueueingCustomGame.IsDisabled = false;
        buttonStartQueueingMorePlayers.IsDisabled = true;
        buttonSplitscreenLocalGame.IsDisabled = true;

        for (int i = 0; i < gamemodeButtons.Length; i++)
        {
            gamemodeButtons[i].IsDisabled = false;
        }

        // Sets both the transform and the ElvizoAnim position, so the panel's current place and
        // its target agree at the hidden position.
        animGamemodeSettingsPanel.transform.position = invitePanelPosInvisible.position;
        animGamemodeSettingsPanel.Position = invitePanelPosInvisible.position;

        // A launch argument that begins with "lobby" and splits on '|' into two parts joins the
        // lobby in its second part, for example "lobby|7". The id must parse as an integer.
        string[] args = Environment.GetCommandLineArgs();
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i].StartsWith("lobby"))
            {
                string[] spl = args[i].Split('|');
                if (spl.Length == 2)
                {
                    int lobbyToJoin = Convert.ToInt32(spl[1]);
                    JoinLobby(lobbyToJoin);
                }
            }
        }

        // Clears forced gamemode values left in ServerInfo. sendGamemodeSettings writes them again
        // only while this client hosts a connected lobby.
        ServerInfo.ForceGamemodeTeamrace = 0;
        ServerInfo.ForceGamemodeSkills = 0;
        ServerInfo.ForceGamemodeRapid = 0;
        ServerInfo.ForceGamemodeSkillboxes = 0;
        ServerInfo.AllowedToForceGamemode = false;

        // Pushes the selection border 0.11 back on local z. The first panel pick moves it forward
        // onto a button, and ButtonBackClick pushes it back again.
        animSelBorder.LocalPosition += new Vector3(0, 0, .11f);
        // All four panels start at the hidden position, and curOpenPanel starts at -1 to match.
        panelQuickMatch.transform.localPosition = invitePanelPosInvisible.localPosition;
        panelCustomLobby.transform.localPosition = invitePanelPosInvisible.localPosition;
        panelServerBrowser.transform.localPosition = invitePanelPosInvisible.localPosition;
        panelSplitscreen.transform.localPosition = invitePanelPosInvisible.localPosition;

        Invoke("delayedSetPositions", .1f);

        LeaderboardsManager.Inst.UploadElo(Inventory.EloPoints);
    }

    void Update()
    {
        // Hides the wrong-password text once its 3-second countdown crosses zero.
        if (promptPasswordWrongTextCounter > 0)
        {
            promptPasswordWrongTextCounter -= Time.deltaTime;
            if (promptPasswordWrongTextCounter <= 0) textWrongPassword.Text = "";
        }

        // Server_ReceiveUdpData writes the host's lobby code into this field. Update copies it
        // into the input field and clears it, so each received code is applied once.
        if (lobbyInputfieldText.Length > 0)
        {
            inputFieldLobbycode.Text = lobbyInputfieldText;
            lobbyInputfieldText = "";
        }

        // Cooldown that StartQueueingClick checks, so a repeated click within 1.5 seconds does
        // nothing.
        if (startQueueingButtonCooldown > 0)
        {
            startQueueingButtonCooldown -= Time.deltaTime;
        }

        // serverStatusText is filled by the gameserver_status reply and copied to the status
        // display here each frame.
        textMeshServerStatus.text = serverStatusText;

        // Three one-shot countdowns, armed to 1 second when the connection is ready. When one
        // crosses zero it is set to exactly 0 and its send runs once. Only the one matching
        // delayedSendMode is armed.
        if (delayedSendCreateLobbyIn > 0)
        {
            delayedSendCreateLobbyIn -= Time.deltaTime;
            if (delayedSendCreateLobbyIn <= 0)
            {
                delayedSendCreateLobbyIn = 0;
                delayedSendCreateLobby();
            }
        }
        if (delayedSendJoinLobbyIn > 0)
        {
            delayedSendJoinLobbyIn -= Time.deltaTime;
            if (delayedSendJoinLobbyIn <= 0)
            {
                delayedSendJoinLobbyIn = 0;
                delayedJoinLobby();
            }
        }
        if (delayedSendQueueSolo > 0)
        {
            delayedSendQueueSolo -= Time.deltaTime;
            if (delayedSendQueueSolo <= 0)
            {
                delayedSendQueueSolo = 0;
                delaySendQueueSolo();
            }
        }

        // Once a game server is known, the sound plays once (guarded by wasGameServerFound) and
        // connectToGameserverIn counts down from 2 seconds. Then ConnectInfo is filled with the
        // received address and port, the own name and the saved skin and horn, and the loading
        // scene opens with "Game" as its target.
        if (foundGameServer)
        {
            if (!wasGameServerFound)
            {
                AudioManager.Play("Matchmaking_Game_Found");
                wasGameServerFound = true;
            }

            connectToGameserverIn -= Time.deltaTime;
            if (connectToGameserverIn <= 0)
            {
                Debug.Log("Loading game scene...");
                MainmenuConnecting.ConnectInfo = new ConnectInfo();
                MainmenuConnecting.ConnectInfo.ip = gameServerIP.ToString();
                MainmenuConnecting.ConnectInfo.port = gameServerPort;
                MainmenuConnecting.ConnectInfo.playername = SteamSelfInfo.SelfName;
                MainmenuConnecting.ConnectInfo.skin = (int)FileManager.GetValue("selected-skin", 0);
                MainmenuConnecting.ConnectInfo.horn = (int)FileManager.GetValue("selected-horn", 0);

                LoadingScene.SceneToLoad = "Game";
                SceneManager.LoadScene("Loading");
            }
        }

        // Every 5 seconds a watchdog goes out while connected. The counter keeps running without a
        // connection but nothing is sent.
        pingLobbyCounter += Time.deltaTime;
        if (pingLobbyCounter >= 5)
        {
            pingLobbyCounter = 0;
            if (server != null)
            {
                sendLobbyWatchdog();
            }
        }

        checkQueueButtonState += Time.deltaTime;
        if (checkQueueButtonState >= 1f)
        {
            // Remaining event time is shown with the custom format: 1 day, 2 hours, 3 minutes and
            // 4 seconds reads "1d 2h 3m 4s".
            if (SpecialEvent.CurrentEvent.eventType != SpecialEventType.NONE)
            {
                DateTime currentTime = TimeZoneInfo.ConvertTimeToUtc(DateTime.Now);
                TimeSpan timeRemaining = eventFinishTime - currentTime;
                textMeshEventTimeRem.text = timeRemaining.ToString(@"d'd 'h'h 'm'm 's's'");
            }

            checkQueueButtonState = 0f;
            // The controls are out of step when IsDisabled equals isSelfLobbyHost, meaning a host
            // with a disabled queue button or a member with an enabled one. Only then are they
            // flipped, so in a connected lobby only the host can start queueing, pick gamemodes or
            // join browser entries.
            if (server != null && buttonStartQueueing.IsDisabled == isSelfLobbyHost)
            {
                buttonStartQueueing.IsDisabled = !isSelfLobbyHost;
                buttonStartQueueingCustomGame.IsDisabled = !isSelfLobbyHost;
                serverBrowser.JoinButtonsClickable = isSelfLobbyHost;

                for (int i = 0; i < gamemodeButtons.Length; i++)
                {
                    gamemodeButtons[i].IsDisabled = !isSelfLobbyHost;
                }

                buttonStartQueueingMorePlayers.IsDisabled = !isSelfLobbyHost;
            }
            else if (server == null && buttonStartQueueing.IsDisabled)
            {
                buttonStartQueueing.IsDisabled = false;
                serverBrowser.JoinButtonsClickable = true;
                buttonStartQueueingCustomGame.IsDisabled = false;

                for (int i = 0; i < gamemodeButtons.Length; i++)
                {
                    gamemodeButtons[i].IsDisabled = false;
                }

                buttonStartQueueingMorePlayers.IsDisabled = false;
            }

            // serversBurning comes from byte 2 of the gameserver_status reply.
            serversBurningObject.SetActive(serversBurning);

        }

        // Every half second, a player list rebuild is forced. For the host, the gamemode settings
        // are resent as well, which makes them a periodic broadcast rather than a change event.
        refreshLobbyPanelCounter += Time.deltaTime;
        if (refreshLobbyPanelCounter >= .5f)
        {
            refreshLobbyPanelCounter = 0f;
            refreshPlayerlist = true;

            sendGamemodeSettings();
        }

        if (refreshPlayerlist)
        {
            refreshPlayerlist = false;

            // Adds scroll view entries until there is one per lobby user.
            for (int i = instPlayerLobbyElements.Count; i < lobbyUsers.Count; i++)
            {
                GameObject inst = Instantiate<GameObject>(prefabLobbyPlayerElement, scrollViewLobby.transform);
                scrollViewLobby.AddElement(inst.transform);
                instPlayerLobbyElements.Add(inst);
            }
            // The i++ and i-- cancel, so i stays at lobbyUsers.Count and each pass removes the
            // entry at that index until the list is no longer longer. Example: 5 entries and 3
            // users remove index 3 twice.
            for (int i = lobbyUsers.Count; i < instPlayerLobbyElements.Count; i++, i--)
            {
                scrollViewLobby.RemoveElement(instPlayerLobbyElements[i].transform);
                Destroy(instPlayerLobbyElements[i]);
                instPlayerLobbyElements.RemoveAt(i);
            }

            // Rebuilt on each refresh with one CSteamID per member, in the order the server listed
            // them. The host is first.
            PlayersInLobby = new CSteamID[lobbyUsers.Count];

            for (int i = 0; i < lobbyUsers.Count; i++)
            {
                if (i < instPlayerLobbyElements.Count)
                {
                    instPlayerLobbyElements[i].GetComponent<LobbyPlayerElement>().SteamID = new CSteamID(lobbyUsers[i]);
                    PlayersInLobby[i] = new CSteamID(lobbyUsers[i]);
                }
            }

        }


        // Timer text: 125.7 seconds gives seconds 125, minutes 2 and remainder 5, shown as "2:05".
        // The zero is padded only below 10 seconds.
        if (isQueueing)
        {
            queueingFor += Time.deltaTime;
            int seconds = (int)queueingFor;
            int minutes = seconds / 60;
            seconds = seconds % 60;

            string searchingFor = minutes.ToString() + ":" + (seconds < 10 ? "0" : "") + seconds.ToString();
            textQueuetime.text = GenLanguage.Translate("Searching ") + searchingFor;
            textQueuetimeCustomLobby.text = GenLanguage.Translate("Searching ") + searchingFor;
            textQueuetimeSplitscreen.text = GenLanguage.Translate("Searching ") + searchingFor;
        }

        // Entering the queue locks the lobby name, password and code fields and the browser joins,
        // restarts the timer and relabels the buttons. Leaving the queue either shows "Game
        // Found!" and disables all start controls when a server was found, or clears the timer
        // texts and restores the labels.
        if (wasQueueing != isQueueing)
        {
            wasQueueing = isQueueing;

            if (isQueueing)
            {
                inputFieldPassword.IsDisabled = true;
                inputFieldLobbyName.IsDisabled = true;
                inputFieldLobbycode.IsDisabled = true;
                serverBrowser.JoinButtonsClickable = false;

                queueingFor = 0f;

                buttonStartQueueing.GetComponentInChildren<TextMeshPro>().text = GenLanguage.Translate("In Queue...");
                buttonStartQueueingCustomGame.GetComponentInChildren<TextMeshPro>().text = GenLanguage.Translate("In Queue...");
                buttonStartQueueingMorePlayers.GetComponentInChildren<TextMeshPro>().text = GenLanguage.Translate("In Queue...");
            }
            else
            {
                inputFieldPassword.IsDisabled = false;
                inputFieldLobbyName.IsDisabled = false;
                inputFieldLobbycode.IsDisabled = false;
                serverBrowser.JoinButtonsClickable = true;

                if (foundGameServer)
                {
                    textQueuetime.text = GenLanguage.Translate("Game Found!");
                    textQueuetimeCustomLobby.text = GenLanguage.Translate("Game Found!");
                    textQueuetimeSplitscreen.text = GenLanguage.Translate("Game Found!");

                    buttonStartQueueing.IsDisabled = true;
                    buttonStartQueueingCustomGame.IsDisabled = true;
                    serverBrowser.JoinButtonsClickable = false;

                    for (int i = 0; i < gamemodeButtons.Length; i++)
                    {
                        gamemodeButtons[i].IsDisabled = true;
                    }

                    buttonStartQueueingMorePlayers.IsDisabled = true;

                    buttonSplitscreenLocalGame.IsDisabled = true;
                }
                else
                {
                    textQueuetime.text = "";
                    textQueuetimeCustomLobby.text = "";
                    textQueuetimeSplitscreen.text = "";

                    buttonStartQueueing.GetComponentInChildren<TextMeshPro>().text = GenLanguage.Translate("Start Queueing");
                    buttonStartQueueingCustomGame.GetComponentInChildren<TextMeshPro>().text = GenLanguage.Translate("Start Queueing");
                    buttonStartQueueingMorePlayers.GetComponentInChildren<TextMeshPro>().text = GenLanguage.Translate("Start Queueing");
                }
            }
        }

        if (serverFrontTurnCube)
        {
            // Turns the server model at 50 degrees per second around its local z axis.
            serverFrontTurnCube.Rotate(0, 0, Time.deltaTime * 50, Space.Self);
        }

        // Takes the finished connection, subscribes to its packets, then arms the countdown that
        // matches delayedSendMode. A value of -1 arms none. Clearing jobMatchmaking keeps this
        // block from running again for the same job.
        if (isCreatingServer && jobMatchmaking != null && jobMatchmaking.createdServer)
        {
            Debug.Log("Finished creating matchmaking server");
            server = jobMatchmaking.server;
            server.ReceiveUdpData += Server_ReceiveUdpData;

            if (delayedSendMode == 0)
            {
                delayedSendQueueSolo = 1;
            }
            else if (delayedSendMode == 1)
            {
                delayedSendJoinLobbyIn = 1;
            }
            else if (delayedSendMode == 2)
            {
                delayedSendCreateLobbyIn = 1;
            }

            isCreatingServer = false;
            jobMatchmaking = null;
        }
    }

    /// <summary>
    /// Sent only by the connected lobby host. The packet holds: id, gamemode_switch, own SteamID (8
    /// bytes), CurrentLobbyID (4 bytes), the lobby code bytes, four switch bytes and one map byte.
    /// The same values are copied into ServerInfo so the host's own side uses what it broadcast.
    /// </summary>
    void sendGamemodeSettings()
    {
        if (server != null && isSelfLobbyHost)
        {
            List<byte> bytes = new List<byte>();
            bytes.Add((byte)Udp_ToMasterServer_Msg.id);
            bytes.Add((byte)Udp_ToMasterServer_Msg.gamemode_switch);
            bytes.AddRange(BitConverter.GetBytes(SteamSelfInfo.SelfSteamID));     //8
            bytes.AddRange(BitConverter.GetBytes(CurrentLobbyID));      //12
            bytes.AddRange(Utils.LobbyCodeBytes(inputFieldLobbycode.Text));     //37
            bytes.Add((byte)matchmakingGamemodeSettings.SwitchTeamrace);
            bytes.Add((byte)matchmakingGamemodeSettings.SwitchSkills);
            bytes.Add((byte)matchmakingGamemodeSettings.SwitchRapid);
            bytes.Add((byte)matchmakingGamemodeSettings.SwitchMariokart);
            bytes.Add((byte)(matchmakingGamemodeSettings.SelectedMap == -1 ? (byte)255 : (byte)matchmakingGamemodeSettings.SelectedMap));     // 255 = no forced map, all maps selectable

            server.SendUdp(bytes.ToArray());

            ServerInfo.ForceGamemodeTeamrace = (byte)matchmakingGamemodeSettings.SwitchTeamrace;
            ServerInfo.ForceGamemodeSkills = (byte)matchmakingGamemodeSettings.SwitchSkills;
            ServerInfo.ForceGamemodeRapid = (byte)matchmakingGamemodeSettings.SwitchRapid;
            ServerInfo.ForceGamemodeSkillboxes = (byte)matchmakingGamemodeSettings.SwitchMariokart;
            ServerInfo.ForceMap = matchmakingGamemodeSettings.SelectedMap;
        }
    }

    /// <summary>
    /// Ignored while queueing. playersAmount is 1-based, so index selects the entry for that many
    /// players.
    /// </summary>
    public void ButtonPlayersAmountClick(int playersAmount)
    {
        if (!isQueueing)
        {
            int index = playersAmount - 1;
            for (int i = 0; i < playersAmountMenuButtons.Length; i++)
            {
                if (index > 0 && index < playersAmountButtons.Length)
                {
                    // The chosen entry gets the pressed material and its pushed-in position. Every
                    // other entry gets the normal material and its out position.
                    playersAmountMenuButtons[i].MaterialNormal = i == index ? buttonPressedInMaterial : buttonMaterialNormal;
                    playersAmountButtons[i].Position = i == index ? playersAmountButtonsPosIn[i].position : playersAmountButtonsPosOut[i].position;
                }
            }

            // One player: the single-player queue buttons and the splitscreen button move to their
            // visible places, and the multi-player set is hidden.
            if (index == 0)
            {
                //self
                SplitscreenManager.AmountOfSplitscreenPlayers = 1;
                queueButtonsOnePlayer.Position = queueButtonsVisible.position;
                queueButtonsMorePlayer.Position = queueButtonsInisible.position;
                animButtonSplitscreen.Position = topButtonsPosVisible.position;
                animMultiplePlayersButtons.Position = topButtonsPosInvisible.position;
            }
            else
            {
                // More than one player is accepted only when more than one input device is
                // available. Otherwise the count stays at one and an error shows for 4 seconds.
                if (mainMenuOptions.AmountOfDevicesAvailable > 1)
                {
                    queueButtonsOnePlayer.Position = queueButtonsInisible.position;
                    queueButtonsMorePlayer.Position = queueButtonsVisible.position;
                    animButtonSplitscreen.Position = topButtonsPosInvisible.position;
                    animMultiplePlayersButtons.Position = topButtonsPosVisible.position;

                    // Entry i stands for i + 1 players, so counts above the number of devices are
                    // disabled. With 2 devices, only entries 0 and 1 stay usable.
                    for (int i = 0; i < playersAmountMenuButtons.Length; i++)
                    {
                        playersAmountMenuButtons[i].IsDisabled = i >= mainMenuOptions.AmountOfDevicesAvailable;
                    }

                    ElvizoConsole.Write("Settings splitscreens to " + playersAmount.ToString());

                    SplitscreenManager.AmountOfSplitscreenPlayers = playersAmount;
                    // About 0.3 seconds later, on the first accepted multi-player choice only, the
                    // count is re-selected to match the number of devices.
                    Invoke("delayedSetTwoPersons", .3f);

                    buttonSplitscreenLocalGame.IsDisabled = false;
                    buttonStartQueueingMorePlayers.IsDisabled = false;
                }
                else
                {
                    ElvizoConsole.Write("Settings splitscreens to 1 (else)");
                    SplitscreenManager.AmountOfSplitscreenPlayers = 1;
                    textSplitscreenError.Text = GenLanguage.Translate("No additional input devices found");
                    Invoke("removeErrorTextDelayed", 4f);

                    // Both multi-player start buttons stay disabled while no second device is
                    // found.
                    buttonSplitscreenLocalGame.IsDisabled = true;
                    buttonStartQueueingMorePlayers.IsDisabled = true;
                }
            }
        }
    }
    /// <summary>
    /// Runs its body once per component lifetime because of hasSetAmountPlayersOnce. It calls
    /// ButtonPlayersAmountClick with the device count, so with 3 devices a first pick of 2 becomes
    /// 3.
    /// </summary>
    void delayedSetTwoPersons()
    {
        if (!hasSetAmountPlayersOnce)
        {
            hasSetAmountPlayersOnce = true;
            ButtonPlayersAmountClick(mainMenuOptions.AmountOfDevicesAvailable);
        }
    }
    void removeErrorTextDelayed()
    {
        textSplitscreenError.Text = "";
    }

    bool hasSetAmountPlayersOnce = false;

    // ~~INVITE FRIENDS~~
    public int CurrentLobbyID { get; protected set; } = 0;

    bool isInvitePanelFront = false;
    bool isInvitePanelVisible = false;
    /// <summary>
    /// Showing turns animInvitePanel 179.7 degrees about Y, and hiding turns it back to 0. No other
    /// state changes.
    /// </summary>
    public bool InvitePanelVisible
    {
        get
        {
            return isInvitePanelVisible;
        }
        set
        {
            isInvitePanelVisible = value;
            if (isInvitePanelVisible)
            {
                animInvitePanel.LocalRotation = new Vector3(0f, 179.7f, 0f);
            }
            else
            {
                animInvitePanel.LocalRotation = new Vector3(0f, 0f, 0f);
            }
        }
    }

    /// <summary>
    /// With no connection, createServer plus mode 2 makes Update send create_lobby about a second
    /// after the connection is ready. The panel opens at once either way.
    /// </summary>
    public void ButtonInviteFriendsClick()
    {
        if (server == null)
        {
            createServer();
            delayedSendMode = 2;
        }
        if (!InvitePanelVisible)
        {
            InvitePanelVisible = true;
        }
    }
    public void ButtonFinishedInvitingFriendsClick()
    {
        if (InvitePanelVisible)
        {
            InvitePanelVisible = false;
        }
    }

    /// <summary>
    /// False while no panel is chosen. The first pick places the selection border in front of the
    /// chosen button before it settles.
    /// </summary>
    bool isOneGamemodeSelected = false;

    /// <summary>
    /// All four panel buttons share this pattern. The first pick sets the border's transform and
    /// target at the button plus 0.11 on z, and the final line targets the button itself, so the
    /// border moves forward onto it. Switching to a different panel shows this one, hides the rest,
    /// closes any password prompt and, if queueing, calls StartQueueingClick, which sends
    /// stop_queueing unless its cooldown blocks it.
    /// </summary>
    public void ButtonGameQuickMatchClick()
    {
        if (!isOneGamemodeSelected)
        {
            isOneGamemodeSelected = true;

            animSelBorder.transform.localPosition = buttonGameQuickMatch.localPosition + new Vector3(0, 0, .11f);
            animSelBorder.LocalPosition = buttonGameQuickMatch.localPosition + new Vector3(0, 0, .11f);
        }

        if (curOpenPanel != 0)
        {
            panelQuickMatch.LocalPosition = invitePanelPosVisible.localPosition;
            panelCustomLobby.LocalPosition = invitePanelPosInvisible.localPosition;
            panelServerBrowser.LocalRotation = Vector3.zero;    // wrong password need to reset
            cancelPasswordPromopt();
            panelServerBrowser.LocalPosition = invitePanelPosInvisible.localPosition;
            panelSplitscreen.LocalPosition = invitePanelPosInvisible.localPosition;

            if (IsQueueing)
            {
                StartQueueingClick();
            }
        }

        curOpenPanel = 0;
        animSelBorder.LocalPosition = buttonGameQuickMatch.localPosition;

    }
    /// <summary>
    /// Same as quick match with panel 1. Queueing from this panel sends the lobby name and
    /// password, defaulting the name to the Steam persona name or "NoName".
    /// </summary>
    public void ButtonGameCustomLobbyClick()
    {
        if (!isOneGamemodeSelected)
        {
            isOneGamemodeSelected = true;

            animSelBorder.transform.localPosition = buttonGameCustomGame.localPosition + new Vector3(0, 0, .11f);
            animSelBorder.LocalPosition = buttonGameCustomGame.localPosition + new Vector3(0, 0, .11f);
        }

        if (curOpenPanel != 1)
        {
            panelQuickMatch.LocalPosition = invitePanelPosInvisible.localPosition;
            panelCustomLobby.LocalPosition = invitePanelPosVisible.localPosition;
            panelServerBrowser.LocalRotation = Vector3.zero;    // wrong password need to reset
            cancelPasswordPromopt();
            panelServerBrowser.LocalPosition = invitePanelPosInvisible.localPosition;
            panelSplitscreen.LocalPosition = invitePanelPosInvisible.localPosition;

            if (IsQueueing)
            {
                StartQueueingClick();
            }
        }

        curOpenPanel = 1;
        animSelBorder.LocalPosition = buttonGameCustomGame.localPosition;

    }
    /// <summary>
    /// Same as the other panels with panel 2, except that a connection is created with mode 2 if
    /// none exists. Browser joins follow isSelfLobbyHost, which stays false until a lobby_info
    /// reply lists this client first.
    /// </summary>
    public void ButtonGameServerbrowserClick()
    {
        if (!isOneGamemodeSelected)
        {
            isOneGamemodeSelected = true;

            animSelBorder.transform.localPosition = buttonGameServerBrowser.localPosition + new Vector3(0, 0, .11f);
            animSelBorder.LocalPosition = buttonGameServerBrowser.localPosition + new Vector3(0, 0, .11f);
        }

        if (curOpenPanel != 2)
        {
            if (server == null)
            {
                createServer();
                delayedSendMode = 2;
            }

            serverBrowser.JoinButtonsClickable = isSelfLobbyHost;

            panelQuickMatch.LocalPosition = invitePanelPosInvisible.localPosition;
            panelCustomLobby.LocalPosition = invitePanelPosInvisible.localPosition;
            panelServerBrowser.LocalRotation = Vector3.zero;    // wrong password need to reset
            cancelPasswordPromopt();
            panelServerBrowser.LocalPosition = invitePanelPosVisible.localPosition;
            panelSplitscreen.LocalPosition = invitePanelPosInvisible.localPosition;

            if (IsQueueing)
            {
                StartQueueingClick();
            }
        }
        curOpenPanel = 2;
        animSelBorder.LocalPosition = buttonGameServerBrowser.localPosition;
    }
    /// <summary>
    /// Same as the other panels with panel 3. Only the local splitscreen panel is moved to the
    /// visible position.
    /// </summary>
    public void ButtonGameSplitscreenClick()
    {
        if (!isOneGamemodeSelected)
        {
            isOneGamemodeSelected = true;

            animSelBorder.transform.localPosition = buttonGameSplitscreen.localPosition + new Vector3(0, 0, .11f);
            animSelBorder.LocalPosition = buttonGameSplitscreen.localPosition + new Vector3(0, 0, .11f);
        }

        if (curOpenPanel != 3)
        {
            panelQuickMatch.LocalPosition = invitePanelPosInvisible.localPosition;
            panelCustomLobby.LocalPosition = invitePanelPosInvisible.localPosition;
            panelServerBrowser.LocalRotation = Vector3.zero;    // wrong password need to reset
            cancelPasswordPromopt();
            panelServerBrowser.LocalPosition = invitePanelPosInvisible.localPosition;
            panelSplitscreen.LocalPosition = invitePanelPosVisible.localPosition;

            if (IsQueueing)
            {
                StartQueueingClick();
            }
        }
        curOpenPanel = 3;
        animSelBorder.LocalPosition = buttonGameSplitscreen.localPosition;
    }

    /// <summary>
    /// When a panel is chosen, back resets the selection to -1, pushes the border 0.11 back and
    /// hides every panel. Queueing is stopped whether or not a panel was chosen.
    /// </summary>
    public void ButtonBackClick()
    {
        if (isOneGamemodeSelected)
        {
            curOpenPanel = -1;
            isOneGamemodeSelected = false;

            animSelBorder.LocalPosition += new Vector3(0, 0, .11f);

            panelQuickMatch.LocalPosition = invitePanelPosInvisible.localPosition;
            panelCustomLobby.LocalPosition = invitePanelPosInvisible.localPosition;
            panelServerBrowser.LocalRotation = Vector3.zero;    // wrong password need to reset
            panelServerBrowser.LocalPosition = invitePanelPosInvisible.localPosition;
            panelSplitscreen.LocalPosition = invitePanelPosInvisible.localPosition;
        }

        if (IsQueueing)
        {
            StartQueueingClick();
        }
    }

    bool isGamemodeSettingsPanelVisible = false;
    /// <summary>
    /// Moves the gamemode settings panel between the invite panel's visible and hidden positions.
    /// It shares those anchors with the invite panel.
    /// </summary>
    public bool GamemodeSettingsPanelVisible
    {
        get
        {
            return isGamemodeSettingsPanelVisible;
        }
        set
        {
            isGamemodeSettingsPanelVisible = value;
            if (isGamemodeSettingsPanelVisible)
            {
                animGamemodeSettingsPanel.Position = invitePanelPosVisible.position;
            }
            else
            {
                animGamemodeSettingsPanel.Position = invitePanelPosInvisible.position;
            }
        }
    }

    /// <summary>
    /// Detaches the handler from any current connection so its replies no longer reach this
    /// component, then opens a new one. lobbyIDToJoin is read later by delayedJoinLobby.
    /// </summary>
    public void JoinLobby(int lobbyID)
    {
        if (server != null)
        {
            server.ReceiveUdpData -= Server_ReceiveUdpData;
        }
        createServer();
        delayedSendMode = 1;            //0 = solo, 1 = join lobby, 2 = create lobby
        lobbyIDToJoin = lobbyID;
    }


    /// <summary>
    /// Read by Update when JobMatchmaking finishes. Each caller of createServer sets it right after
    /// that call, before any later frame can read it.
    /// </summary>
    int delayedSendMode = -1;        //0 = solo, 1 = join lobby, 2 = create lobby
    /// <summary>
    /// Packet: id, create_lobby, own SteamID (8 bytes), version hash, lobby code bytes. It goes out
    /// through SendUDPRel, while the periodic messages use SendUdp.
    /// </summary>
    void delayedSendCreateLobby()
    {
        List<byte> bytes = new List<byte>();
        bytes.Add((byte)Udp_ToMasterServer_Msg.id);
        bytes.Add((byte)Udp_ToMasterServer_Msg.create_lobby);
        bytes.AddRange(BitConverter.GetBytes(SteamSelfInfo.SelfSteamID));     //8
        bytes.AddRange(Utils.ServerVersionHash());     //32
        bytes.AddRange(Utils.LobbyCodeBytes(inputFieldLobbycode.Text));     //56
        server.SendUDPRel(bytes.ToArray());
    }
    /// <summary>
    /// Packet: id, join_lobby, own SteamID (8 bytes), lobbyIDToJoin (4 bytes), version hash. It is
    /// sent once, one second after the connection is ready.
    /// </summary>
    void delayedJoinLobby()
    {
        List<byte> bytes = new List<byte>();
        bytes.Add((byte)Udp_ToMasterServer_Msg.id);
        bytes.Add((byte)Udp_ToMasterServer_Msg.join_lobby);
        bytes.AddRange(BitConverter.GetBytes(SteamSelfInfo.SelfSteamID));     //8
        bytes.AddRange(BitConverter.GetBytes(lobbyIDToJoin));      //12
        bytes.AddRange(Utils.ServerVersionHash());     //36
        server.SendUDPRel(bytes.ToArray());
    }
    /// <summary>
    /// Packet: id, lobby_watchdog, own SteamID (8 bytes), CurrentLobbyID (4 bytes), version hash.
    /// Update sends it every 5 seconds while connected.
    /// </summary>
    void sendLobbyWatchdog()
    {
        List<byte> bytes = new List<byte>();
        bytes.Add((byte)Udp_ToMasterServer_Msg.id);
        bytes.Add((byte)Udp_ToMasterServer_Msg.lobby_watchdog);
        bytes.AddRange(BitConverter.GetBytes(SteamSelfInfo.SelfSteamID));     //8
        bytes.AddRange(BitConverter.GetBytes(CurrentLobbyID));          //12
        bytes.AddRange(Utils.ServerVersionHash());     //36
        server.SendUdp(bytes.ToArray());
    }

    bool isQueueing = false;
    /// <summary>
    /// Assigned only from a lobby_info reply, after a found_game_server reply, or in
    /// ButtonLeaveLobbyClick. StartQueueingClick never sets it, so queue UI changes once the server
    /// answers.
    /// </summary>
    public bool IsQueueing { get => isQueueing; set => isQueueing = value; }

    /// <summary>
    /// Found in Start and read for the number of available input devices.
    /// </summary>
    MainMenuOptions mainMenuOptions;
    /// <summary>
    /// Packets shorter than 3 bytes are dropped. Byte 0 must be the heartbeat id and byte 1 selects
    /// the message type. Each branch checks its own minimum length before reading.
    /// </summary>
    private void Server_ReceiveUdpData(byte[] data)
    {
        if (data.Length >= 3)
        {
            Debug.Log("LobbyRec: " + data[0].ToString() + ", " + data[1].ToString());

            // lobby_info layout: byte 2 is the queueing flag, bytes 3 to 6 are the lobby id, the
            // code is read from byte 7, and from byte 15 on come 8-byte Steam ids of the members.
            if (data[0] == (byte)MasterServer_Heartbeat_Msg.id && data[1] == (byte)MasterServer_Heartbeat_Msg.lobby_info && data.Length >= 15)
            {
                bool queueing = data[2] == 1 ? true : false;
                int lobbyID = BitConverter.ToInt32(data, 3);
                string lobbyCode = Utils.LobbyCodeString(data, 7);
                IsQueueing = queueing;
                CurrentLobbyID = lobbyID;
                lobbyUsers.Clear();
                lobbyUsers = new List<ulong>();
                // Reads whole 8-byte ids only. A 31-byte packet yields ids at 15 and 23, while 30
                // bytes yield only the one at 15.
                for (int i = 15; i + 8 <= data.Length; i += 8)
                {
                    ulong id = BitConverter.ToUInt64(data, i);
                    if (i == 15)
                    {
                        // The first listed member is the host, so with no members at all
                        // isSelfLobbyHost keeps its previous value.
                        isSelfLobbyHost = id == SteamSelfInfo.SelfSteamID;
                    }
                    lobbyUsers.Add(id);
                }

                // Members take the host's code through the handoff field that Update applies. The
                // host keeps what it typed.
                if (!isSelfLobbyHost)
                {
                    lobbyInputfieldText = lobbyCode;
                }

                // The player list is rebuilt only when the count or order of ids differs from the
                // previous packet.
                if (lobbyUsers.Count != lobbyUsersOld.Count)
                {
                    refreshPlayerlist = true;
                }
                else
                {
                    for (int i = 0; i < lobbyUsers.Count; i++)
                    {
                        if (lobbyUsers[i] != lobbyUsersOld[i])
                        {
                            refreshPlayerlist = true;
                            break;
                        }
                    }
                }

                Debug.Log("Received lobby info");

                // Copies the values rather than sharing the list, so the next packet is compared
                // against this snapshot.
                lobbyUsersOld = new List<ulong>();
                lobbyUsersOld.AddRange(lobbyUsers);
            }
            // found_game_server layout: bytes 2 to 5 are the port, byte 6 is the address length,
            // then the address bytes, then one flag byte. For IPv4, the length is 4, the address
            // is in bytes 7 to 10, the flag is at 11 and at least 12 bytes are needed.
            if (data[0] == (byte)MasterServer_Heartbeat_Msg.id && data[1] == (byte)MasterServer_Heartbeat_Msg.found_game_server && data.Length >= 7)
            {
                int gameport = BitConverter.ToInt32(data, 2);
                int gameIPLength = data[6];
                // IPAddress accepts 4-byte IPv4 or 16-byte IPv6 arrays. Any other length, or a
                // packet too short for address plus flag, ends processing here.
                if ((gameIPLength != 4 && gameIPLength != 16) || data.Length < gameIPLength + 8)
                {
                    return;
                }
                byte[] ipBytes = new byte[gameIPLength];
                for (int i = 0; i < gameIPLength; i++)
                {
                    ipBytes[i] = data[7 + i];
                }
                // The flag byte after the address allows forced gamemodes. WasSelfLobbyHost is
                // true only for a host whose custom lobby panel is open.
                ServerInfo.AllowedToForceGamemode = data[gameIPLength + 7] == 1;
                ServerInfo.WasSelfLobbyHost = isSelfLobbyHost && curOpenPanel == 1;

                IPAddress gameip = new IPAddress(ipBytes);

                Debug.Log("Received found game server");

                // The first reply fixes the address and starts the 2-second timer. Repeated
                // replies do not restart it.
                if (!foundGameServer)
                {
                    foundGameServer = true;
                    connectToGameserverIn = 2f;
                    gameServerPort = gameport;
                    gameServerIP = gameip;
                }
                refreshPlayerlist = true;

                // After joining a game from a lobby/queue
                if (server != null)
                {
                    // Leave message with the lobby code, sent before the connection is stopped,
                    // because server is null afterwards.
                    List<byte> bytes = new List<byte>();
                    bytes.Add((byte)Udp_ToMasterServer_Msg.id);
                    bytes.Add((byte)Udp_ToMasterServer_Msg.leave_lobby);
                    bytes.AddRange(BitConverter.GetBytes(SteamSelfInfo.SelfSteamID));     //8
                    bytes.AddRange(BitConverter.GetBytes(CurrentLobbyID));      //12
                    bytes.AddRange(Utils.LobbyCodeBytes(inputFieldLobbycode.Text));
                    server.SendUdp(bytes.ToArray());

                    server.ReceiveUdpData -= Server_ReceiveUdpData;
                    server.Stop();
                    server = null;
                }
                // Disallowed since we left the lobby
                IsQueueing = false;
            }

            if (data[0] == (byte)MasterServer_Heartbeat_Msg.id && data[1] == (byte)MasterServer_Heartbeat_Msg.gameserver_status && data.Length >= 16)
            {
                // gameserver_status layout: byte 2 is the busy flag, then 4-byte players in queue,
                // server count and server maximum at 3, 7 and 11, and a version match byte at 15.
                serversBurning = data[2] == 1 ? true : false;
                int playersInQueue = BitConverter.ToInt32(data, 3);
                int gameServerCount = BitConverter.ToInt32(data, 7);
                int gameServerMax = BitConverter.ToInt32(data, 11);

                if (data[15] == 1)    // version same
                {
                    // Example: 3 queued, 5 servers and a maximum of 10 show "Players online: 8". A
                    // count of 10 with a maximum of 10 shows the full message, and a maximum of 0
                    // shows offline.
                    if (gameServerMax > 0 && gameServerCount >= gameServerMax)    // server full
                    {
                        serverStatusText = GenLanguage.Translate("All servers seem to be full") + "\n\n" + GenLanguage.Translate("Players in queue: ") + playersInQueue.ToString();
                        GenLanguage.Translate("We can't keep many servers running at the moment, since we're just in alpha. Join the CubeRacer2 Discord, where we announce multiplayer sessions and update about development.");
                    }
                    else if (gameServerMax <= 0)     // servers offline
                    {
                        serverStatusText = GenLanguage.Translate("Servers are offline") + "\n\n" + GenLanguage.Translate("Players in queue: ") + playersInQueue.ToString();
                        GenLanguage.Translate("We can't keep many servers running at the moment, since we're just in alpha. Join the CubeRacer2 Discord, where we announce multiplayer sessions and update about development.");
                    }
                    else
                    {
                        serverStatusText = GenLanguage.Translate("Players online: ") + (playersInQueue + gameServerCount).ToString();
                        GenLanguage.Translate("We encourage you to join our discord if you like to follow the development of the game. Since we're just in alpha, and we would love to hear your feedback, it'll helps us out a whole lot!");
                    }
                }
                else
                {
                    serverStatusText = GenLanguage.Translate("Server version is different. Try to update your game");
                    GenLanguage.Translate("We encourage you to join our discord if you like to follow the development of the game. Since we're just in alpha, and we would love to hear your feedback, it'll helps us out a whole lot!");
                }
            }

            if (data[0] == (byte)MasterServer_Heartbeat_Msg.id && data[1] == (byte)MasterServer_Heartbeat_Msg.gamemode_switch && data.Length >= 18)
            {
                // gamemode_switch layout: lobby id at 2, code from 6, four switch states at 14 to
                // 17 and an optional map byte at 18. The host ignores it and keeps its own
                // settings.
                int returnedLobbyID = BitConverter.ToInt32(data, 2);     //6
                string returnedLobbyCode = Utils.LobbyCodeString(data, 6);       //31

                if (!isSelfLobbyHost)
                {
                    matchmakingGamemodeSettings.SwitchTeamrace = (GamemodeSwitchState)data[14];
                    matchmakingGamemodeSettings.SwitchSkills = (GamemodeSwitchState)data[15];
                    matchmakingGamemodeSettings.SwitchRapid = (GamemodeSwitchState)data[16];
                    matchmakingGamemodeSettings.SwitchMariokart = (GamemodeSwitchState)data[17];
                    // if server version this extra byte was added to determine which map the leader chose for the whole lobby if any
                    if (data.Length >= 19)
                    {
                        // 255 is the "no forced map" value sendGamemodeSettings writes, so it maps
                        // back to -1.
                        if (data[18] == (byte)255)
                        {
                            matchmakingGamemodeSettings.SelectedMap = -1;
                        }
                        else
                        {
                            matchmakingGamemodeSettings.SelectedMap = (int)data[18];
                        }
                    }
                }
            }

            if (data[0] == (byte)MasterServer_Heartbeat_Msg.id && data[1] == (byte)MasterServer_Heartbeat_Msg.serverbrowser_data && data.Length >= 6)
            {
                // After the 4-byte page number, each entry is: lobby id, player count, solo-queue
                // value and map (one byte each), a code length byte, the code, a name length byte
                // and the name. Example: a 3-byte code and a 4-byte name make a 13-byte entry.
                int pageToSet = BitConverter.ToInt32(data, 2);     // 6, page that this packet contains (ServerBrowserPacker.cs)
                int index = 6;
                int SBPIndex = 0;
                while (index + 5 <= data.Length)
                {
                    int lobbyID = data[index];
                    int amountPlayers = data[index + 1];
                    int soloQueue = data[index + 2];
                    int map = data[index + 3];
                    string lobbyCode;
                    int l = data[index + 4];
                    // Checks that the code and the name length byte fit before reading, and stops
                    // at the first truncated entry. The earlier entries stay applied.
                    if (index + 6 + l > data.Length)
                    {
                        break;
                    }
                    if (l > 0)
                    {
                        lobbyCode = Encoding.UTF8.GetString(data, index + 5, l);
                    }
                    else
                    {
                        lobbyCode = "";
                    }
                    string name;
                    int lname = data[index + 5 + l];
                    if (index + 6 + l + lname > data.Length)
                    {
                        break;
                    }
                    if (lname > 0)
                    {
                        name = Encoding.UTF8.GetString(data, index + 6 + l, lname);
                    }
                    else
                    {
                        name = "";
                    }
                    // SBPIndex restarts at 0 for each packet and counts entries in the order they
                    // appear.
                    serverBrowser.SetData(SBPIndex, lobbyID, amountPlayers, soloQueue, map, lobbyCode, name);
                    SBPIndex++;
                    index = index + 6 + l + lname;
                }
            }
        }
    }

    /// <summary>
    /// Set from the first id of each lobby_info reply and cleared by ButtonLeaveLobbyClick.
    /// </summary>
    bool isSelfLobbyHost = false;

    /// <summary>
    /// Fills the lobby name for the next queue request. A non-empty password flips the browser
    /// panel to the prompt and stores the expected value. Otherwise queueing starts at once if not
    /// already running.
    /// </summary>
    public void SetServerBrowserConnectData(string lobbyName, string password)
    {
        inputFieldLobbyName.Text = lobbyName;

        if (password.Length > 0)
        {
            waitingPassword = password;
            promptingPassword = true;
            panelServerBrowser.LocalRotation = new Vector3(0f, 179f + .5f, 0f);
        }
        else
        {
            if (!IsQueueing) StartQueueingClick();
        }
    }

    string waitingPassword = "";
    bool promptingPassword = false;

    public void ButtonConfirmPasswordClick()
    {
        // On a match, the password is copied into inputFieldPassword so the start or solo queue
        // packet carries it.
        if (inputFieldPasswordPromopt.Text == waitingPassword)
        {
            inputFieldPassword.Text = waitingPassword;

            if (!IsQueueing) StartQueueingClick();
        }
        else
        {
            textWrongPassword.Text = GenLanguage.Translate("Wrong password");
            promptPasswordWrongTextCounter = 3;
        }
    }
    public void ButtonCancelPasswordClick()
    {
        cancelPasswordPromopt();
    }
    /// <summary>
    /// Acts only while a prompt is open. It clears the stored password and typed text and turns the
    /// panel back.
    /// </summary>
    void cancelPasswordPromopt()
    {
        if (promptingPassword)
        {
            waitingPassword = "";
            promptingPassword = false;
            panelServerBrowser.LocalRotation = Vector3.zero;
            inputFieldPasswordPromopt.Text = "";
        }
    }

    /// <summary>
    /// Stops queueing, leaves any lobby, then loads the game scene against "imitationServer" on
    /// port 35000 with map 0 and the tutorial flag off.
    /// </summary>
    public void ButtonPlayLocalSplitscreen()
    {
        if (IsQueueing)
        {
            StartQueueingClick();
        }

        ButtonLeaveLobbyClick();

        Debug.Log("Loading game scene...");
        MainmenuConnecting.ConnectInfo = new ConnectInfo();
        MainmenuConnecting.ConnectInfo.ip = "imitationServer";
        MainmenuConnecting.ConnectInfo.port = 35000;
        MainmenuConnecting.ConnectInfo.playername = SteamSelfInfo.SelfName;
        MainmenuConnecting.ConnectInfo.skin = (int)FileManager.GetValue("selected-skin", 0);
        MainmenuConnecting.ConnectInfo.horn = (int)FileManager.GetValue("selected-horn", 0);

        ServerInfo.CurrentMap = 0;
        ServerInfo.PreInfoIsTutorial = false;

        LoadingScene.SceneToLoad = "Game";
        SceneManager.LoadScene("Loading");
    }

    /// <summary>
    /// Records that the tutorial was played, then follows the same load path with CurrentMap -2 and
    /// the tutorial flag on.
    /// </summary>
    public void ButtonPlayTutorialClick()
    {
        Inventory.HasPlayedTutorialOnce = true;

        if (IsQueueing)
        {
            StartQueueingClick();
        }

        ButtonLeaveLobbyClick();

        Debug.Log("Loading game scene...");
        MainmenuConnecting.ConnectInfo = new ConnectInfo();
        MainmenuConnecting.ConnectInfo.ip = "imitationServer";
        MainmenuConnecting.ConnectInfo.port = 35000;
        MainmenuConnecting.ConnectInfo.playername = SteamSelfInfo.SelfName;
        MainmenuConnecting.ConnectInfo.skin = (int)FileManager.GetValue("selected-skin", 0);
        MainmenuConnecting.ConnectInfo.horn = (int)FileManager.GetValue("selected-horn", 0);

        ServerInfo.CurrentMap = -2;
        ServerInfo.PreInfoIsTutorial = true;

        LoadingScene.SceneToLoad = "Game";
        SceneManager.LoadScene("Loading");
    }

    public void ButtonStartChallengeClick()
    {
        if (IsQueueing)
        {
            StartQueueingClick();
        }

        ButtonLeaveLobbyClick();

        // Requires a current weekly challenge, because UniqueID is read from it directly. OnEnable
        // shows the challenge bar only when one exists.
        Inventory.LastAttemptedWeeklyChallenge = WeeklyChallengesData.Inst.GetCurrentChallenge().UniqueID;

        Debug.Log("Loading game scene...");
        MainmenuConnecting.ConnectInfo = new ConnectInfo();
        MainmenuConnecting.ConnectInfo.ip = "imitationServer";
        MainmenuConnecting.ConnectInfo.port = 35000;
        MainmenuConnecting.ConnectInfo.playername = SteamSelfInfo.SelfName;
        MainmenuConnecting.ConnectInfo.skin = (int)FileManager.GetValue("selected-skin", 0);
        MainmenuConnecting.ConnectInfo.horn = (int)FileManager.GetValue("selected-horn", 0);

        ServerInfo.PreInfosIsChallenge = true;
        ServerInfo.PreInfoIsTutorial = false;

        LoadingScene.SceneToLoad = "Game";
        SceneManager.LoadScene("Loading");
    }

    /// <summary>
    /// Forces a list rebuild, tells the server this client left, closes the connection and resets
    /// all lobby and host state. It is safe to call with no connection open.
    /// </summary>
    public void ButtonLeaveLobbyClick()
    {
        refreshPlayerlist = true;

        if (server != null)
        {
            // Packet: id, leave_lobby, own SteamID (8 bytes), CurrentLobbyID (4 bytes). Unlike the
            // leave sent after a found game, it carries no lobby code.
            List<byte> bytes = new List<byte>();
            bytes.Add((byte)Udp_ToMasterServer_Msg.id);
            bytes.Add((byte)Udp_ToMasterServer_Msg.leave_lobby);
            bytes.AddRange(BitConverter.GetBytes(SteamSelfInfo.SelfSteamID));     //8
            bytes.AddRange(BitConverter.GetBytes(CurrentLobbyID));      //12
            server.SendUdp(bytes.ToArray());

            server.ReceiveUdpData -= Server_ReceiveUdpData;
            server.Stop();
            server = null;
        }
        IsQueueing = false;
        PlayersInLobby = new CSteamID[0];
        isSelfLobbyHost = false;

        lobbyUsers.Clear();
        lobbyUsers = new List<ulong>();
        lobbyUsersOld = new List<ulong>();
    }


    bool refreshPlayerlist = false;
    /// <summary>
    /// Steam ids of the current members, host first. It is empty after leaving and rebuilt on each
    /// list refresh.
    /// </summary>
    public CSteamID[] PlayersInLobby { get; protected set; } = new CSteamID[0];

    /// <summary>
    /// Replaced on each lobby_info reply. Update sizes the scroll view from it.
    /// </summary>
    List<ulong> lobbyUsers = new List<ulong>();
    List<ulong> lobbyUsersOld = new List<ulong>();

    float delayedSendQueueSolo;
    float delayedSendCreateLobbyIn;
    float delayedSendJoinLobbyIn;


    /// <summary>
    /// Seconds until StartQueueingClick accepts another click. Update counts it down.
    /// </summary>
    float startQueueingButtonCooldown;
    /// <summary>
    /// Toggles the queue on the server side only. Starting sends start_queueing if connected, or
    /// opens a connection that later sends queue_solo. Stopping sends stop_queueing. Both are
    /// blocked for 1.5 seconds after any accepted click.
    /// </summary>
    public void StartQueueingClick()
    {
        if (startQueueingButtonCooldown <= 0)
        {
            startQueueingButtonCooldown = 1.5f;

            if (!IsQueueing)
            {
                if (server != null)
                {
                    // No name & password is joining the same lobby + refreshing the queue

                    List<byte> bytes = new List<byte>();
                    // Packet: id, start_queueing, own SteamID (8 bytes), CurrentLobbyID (4 bytes),
                    // lobby code bytes, then name and password, each as a length byte followed by
                    // UTF-8 bytes.
                    bytes.Add((byte)Udp_ToMasterServer_Msg.id);
                    bytes.Add((byte)Udp_ToMasterServer_Msg.start_queueing);
                    bytes.AddRange(BitConverter.GetBytes(SteamSelfInfo.SelfSteamID));     //8
                    bytes.AddRange(BitConverter.GetBytes(CurrentLobbyID));      //12
                    bytes.AddRange(Utils.LobbyCodeBytes(inputFieldLobbycode.Text));     //37

                    // On name & password
                    if (curOpenPanel == 1 || curOpenPanel == 2)
                    {
                        // An empty name in the custom lobby panel becomes the Steam persona name,
                        // or "NoName" without Steam.
                        if (curOpenPanel == 1 && inputFieldLobbyName.Text.Length == 0)
                        {
                            if (SteamManager.Initialized)
                            {
                                inputFieldLobbyName.Text = SteamFriends.GetPersonaName();
                            }
                            else
                            {
                                inputFieldLobbyName.Text = "NoName";
                            }
                        }
                        byte[] name = Encoding.UTF8.GetBytes(inputFieldLobbyName.Text);
                        bytes.Add((byte)name.Length);
                        bytes.AddRange(name);

                        byte[] password = Encoding.UTF8.GetBytes(inputFieldPassword.Text);
                        bytes.Add((byte)password.Length);
                        bytes.AddRange(password);
                    }
                    else
                    {
                        // Outside the custom lobby and browser panels, both lengths are sent as 0.
                        bytes.Add(0);     //name length = 0
                        bytes.Add(0);     //password length = 0
                    }

                    server.SendUdp(bytes.ToArray());
                }
                else
                {
                    // Name & password isn't reacessed after lobby buttons are disabled anyway
                    if (curOpenPanel == 1 && inputFieldLobbyName.Text.Length == 0)
                    {
                        // The name is set before connecting because delaySendQueueSolo reads it
                        // about a second after the connection is ready.
                        if (SteamManager.Initialized)
                        {
                            inputFieldLobbyName.Text = SteamFriends.GetPersonaName();
                        }
                        else
                        {
                            inputFieldLobbyName.Text = "NoName";
                        }
                    }
                    // Mode 0 makes Update send queue_solo once the new connection is picked up.
                    createServer();
                    delayedSendMode = 0;            //0 = solo, 1 = join lobby, 2 = create lobby
                }
            }
            else
            {
                if (server != null)
                {
                    // Packet: id, stop_queueing, own SteamID (8 bytes), CurrentLobbyID (4 bytes).
                    // Without a connection nothing is sent.
                    List<byte> bytes = new List<byte>();
                    bytes.Add((byte)Udp_ToMasterServer_Msg.id);
                    bytes.Add((byte)Udp_ToMasterServer_Msg.stop_queueing);
                    bytes.AddRange(BitConverter.GetBytes(SteamSelfInfo.SelfSteamID));     //8
                    bytes.AddRange(BitConverter.GetBytes(CurrentLobbyID));      //12
                    server.SendUdp(bytes.ToArray());
                }
            }
        }
    }

    /// <summary>
    /// Starts a new job each call, replacing any earlier reference. Update polls createdServer and
    /// takes its server when it is set.
    /// </summary>
    void createServer()
    {
        jobMatchmaking = new JobMatchmaking();
        jobMatchmaking.ip = matchmakingServerIP;
        jobMatchmaking.port = matchmakingServerPort;
        jobMatchmaking.Start();
        isCreatingServer = true;
    }

    bool foundGameServer = false;
    bool wasGameServerFound = false;
    IPAddress gameServerIP;
    int gameServerPort;
    /// <summary>
    /// Counts down from 2 seconds once the first found_game_server reply arrives. When it reaches
    /// zero, Update loads the game scene.
    /// </summary>
    float connectToGameserverIn;

    float refreshLobbyPanelCounter;
    float pingLobbyCounter;

    /// <summary>
    /// Both are read from FileManager on every access and fall back to built-in defaults, so a
    /// changed setting applies to the next createServer.
    /// </summary>
    public static string matchmakingServerIP => (string)FileManager.GetValue("matchmaking-server-ip", "203.0.113.10");
    public static int matchmakingServerPort => (int)FileManager.GetValue("matchmaking-server-port", 35001);

    int lobbyIDToJoin;
    string lobbyInputfieldText = "";
    string serverStatusText = "";

    /// <summary>
    /// Packet: id, queue_solo, own SteamID (8 bytes), version hash, lobby code bytes, then name and
    /// password, each as a length byte followed by UTF-8 bytes.
    /// </summary>
    void delaySendQueueSolo()
    {
        List<byte> bytes = new List<byte>();
        bytes.Add((byte)Udp_ToMasterServer_Msg.id);
        bytes.Add((byte)Udp_ToMasterServer_Msg.queue_solo);
        bytes.AddRange(BitConverter.GetBytes(SteamSelfInfo.SelfSteamID));     //8
        bytes.AddRange(Utils.ServerVersionHash());     //32
        bytes.AddRange(Utils.LobbyCodeBytes(inputFieldLobbycode.Text));     //56

        byte[] name = Encoding.UTF8.GetBytes(inputFieldLobbyName.Text);
        bytes.Add((byte)name.Length);
        bytes.AddRange(name);

        byte[] password = Encoding.UTF8.GetBytes(inputFieldPassword.Text);
        bytes.Add((byte)password.Length);
        bytes.AddRange(password);
        server.SendUdp(bytes.ToArray());
    }

    /// <summary>
    /// Set from the gameserver_status reply. Update shows or hides the matching object about once
    /// per second.
    /// </summary>
    bool serversBurning = false;
    public void ButtonDiscordClick()
    {
        Application.OpenURL("https://discord.example/invite");
    }
}
