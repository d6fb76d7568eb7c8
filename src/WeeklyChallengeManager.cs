using UnityEngine;
using System.Collections.Generic;
using TMPro;

/// <summary>
/// Manages the weekly challenge race
/// </summary>
public class WeeklyChallengeManager : MonoBehaviour
{
    [Header("References")]
    [SerializeField]
    private GUIIngame guiIngame = null;
    [SerializeField]
    private GUIEscapeMenu guiEscapeMenu = null;
    [SerializeField]
    private GUIPlayerlist guiPlayerlist = null;
    [SerializeField]
    private Transform guiCamera = null;
    [SerializeField]
    private PlayerMovement playerMovement = null;
    [SerializeField]
    private GameObject menuPanel = null;
    [SerializeField]
    private Canvas chatPanel = null;
    [SerializeField]
    private TextMeshPro textMeshCurrentTime = null; //Turns on when your cd/racing
    [SerializeField]
    private TextMeshPro textMeshPersonalBest = null; //Turns on when your cd/racing
    [SerializeField]
    private TextMeshPro textMeshPersonalBestTitle = null; //Turns on when your cd/racing
    [SerializeField]
    private TextMeshPro textMeshTargetTime = null; //Turns on when your cd/racing
    [SerializeField]
    private TextMeshPro textMeshTargetTimeTitle = null; //Turns on when your cd/racing
    [SerializeField]
    private Color colorInRace = new Color(); //Text color when @ race (blue)
    [SerializeField]
    private Color colorBeforeRace = new Color(); //Text color when @ menu (white)

    private ElvizoInputManager elvizoInputManager;
    private BuildingManager buildingManager;
    private Network network;
    private ServerProgram serverProgram;
    private WeeklyChallengeIngamePanel ingameMenuPanel;
    private CanonBoostTrigger holdAmpelTrigger;

    private bool playerInGoal = false; //Player in goal
    private bool isPlayerDriving = false; //Race (not cd)
    private bool playerTouchedGoal = false; //Reached goal (game prob ended by winning time)
    private float drivingTime = 0; //Time for driving
    private WeeklyChallengeData weeklyChallenge = null; //The challenge

    private MapsManager mapsManager; //Maps manager

    private float textsColorLerpS = 0; //Color of text 1 = in race, 0 = before race
    private float resetByResetButtonDeadTimer = 0; //N seconds
    // Use this for initialization
    void Start() //Init components, switch to freeze strategy
    {
        mapsManager = FindObjectOfType<MapsManager>(); //Find mapsmanager
        elvizoInputManager = FindObjectOfType<ElvizoInputManager>();
        buildingManager = FindObjectOfType<BuildingManager>();
        serverProgram = FindObjectOfType<ServerProgram>();
        network = FindObjectOfType<Network>();
        ingameMenuPanel = menuPanel.GetComponent<WeeklyChallengeIngamePanel>();

        // The scene runs as a challenge only if the flag was set before loading; the flag is
        // cleared once used so a later normal load of this scene removes the manager. Destroy takes
        // effect at the end of the frame, so the manager is also disabled: its Update would run
        // this frame without a map.
        if (!ServerInfo.PreInfosIsChallenge) //Accidently loaded challenge
        {
            enabled = false;
            Destroy(gameObject);
            return;
        }
        else //We want to load the challenge!!!
        {
            ServerInfo.PreInfosIsChallenge = false; //Consume the challenge flag
        }

        guiPlayerlist.MakeEverythingInvisibleTutorial();
        guiEscapeMenu.ChangeSurrenderButtonText(GenLanguage.Translate("Retry"));
        weeklyChallenge = WeeklyChallengesData.Inst.GetCurrentChallenge(); //Get challenge
        if (weeklyChallenge != null) //There is a challenge for loading
        {
            ServerInfo.CurrentMap = weeklyChallenge.challengeMapSpecialID; //Set ID
        }
        ShowMenuPanel();
        // The map is set only when a current challenge exists, as in the branch above.
        if (weeklyChallenge != null)
        {
            serverProgram.SetMap(weeklyChallenge.challengeMapSpecialID);
        }
        // A large round count keeps the server from ending the session between repeated attempts.
        serverProgram.SetAmountOfRounds(1024);

        chatPanel.enabled = false; //Disable all chat elements
    }

    //Update: used to connect to hold-ampel-trigger after ampel was instantiated
    void Update()
    {
        // The trigger is spawned after Start, so it is searched for by name each frame until
        // found, then subscribed once.
        if (holdAmpelTrigger == null && Network.IsTutorial) //Tutorial loaded but ampel not found yet
        {
            GameObject g = GameObject.Find("HoldAmpel Trigger IDF002"); //Find hold ampel object by name
            if (g != null) //Yay, we have found it!
            {
                Debug.Log("Found hold ampel trigger");
                holdAmpelTrigger = g.GetComponent<CanonBoostTrigger>();
                holdAmpelTrigger.triggerEnter += HoldAmpelTriggerEnter; //Subscribe to hold ampel event
            }
        }

        if (network.State == GameState.POST_GAME || network.State == GameState.POINTS_SCREEN) //In post game
        {
            // Reports ready every frame while in post-game so the server can move on.
            network.SendSelfInGoal(new List<byte>(), new List<int>(), new List<int>()); //Ready

            // playerInGoal makes this block run once per finished round until the next start
            // resets it.
            if (!playerInGoal) //Not restarted yet...
            {
                playerInGoal = true;
                ShowMenuPanel();

                if (playerTouchedGoal) //You finished it
                {
                    ingameMenuPanel.UpdateOwnResult(drivingTime);
                }

                serverProgram.ResetServer(); //Reset all
                serverProgram.SetMap(weeklyChallenge.challengeMapSpecialID);
                serverProgram.SetAmountOfRounds(1024);

                // A round that ended without touching the goal is restarted 1 s later instead of
                // waiting on the panel.
                if (!playerTouchedGoal) //Accidently reset challenge
                {
                    Debug.Log("Restart challenge automatically");
                    Invoke("ButtonStartClick", 1.0f); //Start again
                }
            }
        }

        // The dead time stops the timer from restarting in the frames right after
        // RestartChallenge, while the state may still read GAME.
        if (!isPlayerDriving && network.State == GameState.GAME && resetByResetButtonDeadTimer <= 0) //Game started (and not in dead time due to using "reset challenge"!)
        {
            isPlayerDriving = true;
            drivingTime = 0;
        }

        // Before driving, a player outside the start area is moved back to its middle.
        if (!isPlayerDriving && !mapsManager.Map.AmpelManager.IsInsideSanityCheck(playerMovement.transform.position)) //Ampel sanity check
        {
            Debug.Log("Reset sanity");
            playerMovement.transform.position = mapsManager.Map.AmpelManager.SanityCheckMiddlePos;
        }

        if (resetByResetButtonDeadTimer > 0) //Count down button dead time
        {
            resetByResetButtonDeadTimer -= Time.deltaTime;
        }

        //Texts coloration
        textsColorLerpS = Mathf.MoveTowards(textsColorLerpS, (isPlayerDriving) ? 1 : 0, Time.deltaTime); //ChangeColor (lerp between 0-1)
        textMeshPersonalBest.color = Color.Lerp(colorBeforeRace, colorInRace, textsColorLerpS);
        textMeshPersonalBestTitle.color = Color.Lerp(colorBeforeRace, colorInRace, textsColorLerpS);
        textMeshTargetTime.color = Color.Lerp(colorBeforeRace, colorInRace, textsColorLerpS);
        textMeshTargetTimeTitle.color = Color.Lerp(colorBeforeRace, colorInRace, textsColorLerpS);

        if (isPlayerDriving)
        {
            drivingTime += Time.deltaTime;
            textMeshCurrentTime.text = WeeklyChallengeProgressBar.TimeToLongString(drivingTime); //Set time text
        }
        else
        {
            textMeshCurrentTime.text = WeeklyChallengeProgressBar.TimeToLongString(0);
        }
    }

    //Player touched goal collider
    public void PlayerTouchedGoalCollider()
    {
        playerTouchedGoal = true;
        LeaderboardsManager.Inst.RefreshLeaderboardInstant(); //Force-refresh leaderboard
    }

    //Event: hold ampel trigger entered
    private void HoldAmpelTriggerEnter(Collider c)
    {
        serverProgram.SetHoldAmpel(true); //Hold the ampel
    }

    /// <summary>
    /// Shows the panel
    /// </summary>
    public void ShowMenuPanel()
    {
        menuPanel.transform.parent = guiCamera; //Child of cam
        menuPanel.transform.localPosition = Vector3.zero; //Reset pos
        menuPanel.transform.localRotation = Quaternion.identity; //Reset rot
        ingameMenuPanel.IsVisible = true;
        playerMovement.setStrategy(new PlayerMovementTutorialFreeze()); //Enable freeze-movement (no driving)
    }

    /// <summary>
    /// Hides the panel
    /// </summary>
    public void HideMenuPanel()
    {
        ingameMenuPanel.IsVisible = false;
    }

    /// <summary>
    /// Event: start button clicked in menu panel
    /// </summary>
    public void ButtonStartClick()
    {
        HideMenuPanel();

        playerInGoal = false; //Not in goal anymore
        isPlayerDriving = false; //Not driving the level yet
        playerTouchedGoal = false; //Not tocuhed goal yet

        Debug.Log("Going ready instantly");
        if (!guiIngame.IsSelfReady) //Get ready if not ready
        {
            guiIngame.GoReady(0);
        }
        if (serverProgram.IsAmpelHold())
        {
            serverProgram.SetHoldAmpel(false); //Start cd now!
        }

        serverProgram.SetConstantAmpleTime(true);

        PlayerMovementWklyChallenge s = (PlayerMovementWklyChallenge)playerMovement.FillFreeStratWithValues(new PlayerMovementWklyChallenge()); //Create special free driving strategy for timing
        s.WeeklyChallengeManager = this;
        playerMovement.ReplaceDefaultFreeStrategy(s); //Replace default strategy
        playerMovement.resetStrategy(); //Switch to challenge free strategy

        //Set panel texts for overlay
        textMeshPersonalBest.text = WeeklyChallengeProgressBar.TimeToLongString(LeaderboardsManager.Inst.CurrentWeeklyChallengeLeaderboardData.personalBestTime);
        // Target shown is the next medal up: no medal → silver time, 1 (silver) → gold time,
        // anything higher → world record.
        if (LeaderboardsManager.Inst.CurrentWeeklyChallengeLeaderboardData.medalReachedSelf <= 0) //No medal earned atm
        {
            textMeshTargetTimeTitle.text = GenLanguage.Translate("Silver time");
            textMeshTargetTime.text = WeeklyChallengeProgressBar.TimeToLongString(LeaderboardsManager.Inst.CurrentWeeklyChallengeLeaderboardData.weeklyChallenge.timeSilver);
        }
        else if (LeaderboardsManager.Inst.CurrentWeeklyChallengeLeaderboardData.medalReachedSelf == 1) //Silver medal
        {
            textMeshTargetTimeTitle.text = GenLanguage.Translate("Sapphire time");
            textMeshTargetTime.text = WeeklyChallengeProgressBar.TimeToLongString(LeaderboardsManager.Inst.CurrentWeeklyChallengeLeaderboardData.weeklyChallenge.timeGold);
        }
        else //Best player has finished it sofar
        {
            textMeshTargetTimeTitle.text = GenLanguage.Translate("World record");
            textMeshTargetTime.text = WeeklyChallengeProgressBar.TimeToLongString(LeaderboardsManager.Inst.CurrentWeeklyChallengeLeaderboardData.bestGlobalTime);
        }

        LeaderboardsManager.Inst.RefreshLeaderboardInstant(); //Update leaderboard
    }

    /// <summary>
    /// Restarts the challenge
    /// </summary>
    public void RestartChallenge()
    {
        // Works only during a timed run; restart requests in the menu or countdown are ignored.
        if (isPlayerDriving) //You wanna restart...
        {
            // Opens 0.3 s of dead time so the timer does not restart until the reset has taken
            // effect.
            resetByResetButtonDeadTimer = 0.3f;

            Debug.Log("Restart challenge");
            playerInGoal = false; //Not in goal anymore
            isPlayerDriving = false; //Not driving the level yet
            playerTouchedGoal = false; //Not tocuhed goal yet

            playerMovement.resetStrategy(); //Reset strategy
            serverProgram.ResetToStartWeeklyChallenge();
            mapsManager.Map.AmpelManager.ResetAmpelWeeklyChallenge();
        }
    }

    /// <summary>
    /// Event: exit clicked in menu panel (return to main menu)
    /// </summary>
    public void ButtonExitClick()
    {
        guiIngame.ButtonExitClick(); //Do exit...
    }
}
