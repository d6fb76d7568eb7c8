/*
 * Runs one game session over UDP. A 10 ms one-shot timer drives doTimerOperation, which broadcasts
 * periodic status and moves a state machine through BUILDING, ALL_READY, TRANSITION_TO_START,
 * PRE_GAME, GAME, POST_GAME and POINTS_SCREEN, and after the last round through PODEST and
 * MAP_VOTE. ReceiveBytes parses client messages, in which the first two bytes select a command and
 * the third usually names the sender's player slot, and it updates the player and obstacle state
 * that the timer later sends out. goToState runs each state's entry actions, such as assigning
 * teams, clearing per-race flags and handing out points and credits; only ResetServer's return to
 * BUILDING bypasses it. Obstacles arrive as per-player submissions during ALL_READY and go out in
 * size-limited chunks until every client acknowledges them or a timeout passes, while a silence
 * watchdog frees the slots of clients that stop sending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Text;
using System.Net;
using System.Threading;
using System.Runtime.CompilerServices;

namespace CubeRacer2Server.Games
{
    /// <summary>
    /// Players are addressed by the byte ID carried at position 2 of incoming messages. The
    /// 256-slot arrays below cover every byte value, and maxPlayers limits how many of those slots
    /// can be in use at once.
    /// </summary>
    public class Game
    {
        /// <summary>
        /// Turns a tutorial instance into a regular one. Clearing the tutorial flag lets the
        /// watchdog disconnect silent players again and stops disconnectPlayer from exiting the
        /// process. With amountRounds at -1, the check after the points screen (currentRound &gt;
        /// amountRounds) is true from the first finished round onward, because currentRound is at
        /// least 2 by then. So every race leads to PODEST and then MAP_VOTE.
        /// </summary>
        public void ResetTutorialServer()
        {
            isTutorialServer = false;
            amountRounds = -1;
            // 12000 * 10 * 100 = 12,000,000, counted in seconds because buildTimeLeft drops by 0.1
            // every ten 10 ms ticks.
            timeForBuilding = 12000 * 10 * 100;
            timeForPostGame = 4f;
            creditsPerRound = 6000;
        }


        /// <summary>
        /// Read by the constructor, ReceiveBytes, goToState and ResetServer to choose short timings
        /// and a fixed credit grant. Changing it after construction affects only those later reads,
        /// not the timings the constructor has already replaced.
        /// </summary>
        public bool isCheatRapidServer = false;

        private Server server;
        private int port;
        private System.Threading.Timer timer;
        /// <summary>
        /// Counts 10 ms ticks. Every periodic send is scheduled as timerCounter modulo an interval,
        /// so an interval of 100 fires about once per second and an interval of 10 about every 100
        /// ms.
        /// </summary>
        private int timerCounter;
        /// <summary>
        /// Exclusive upper bound for random map indices. It is used both for the map ResetServer
        /// picks and for the options drawn for MAP_VOTE.
        /// </summary>
        private int amountOfMaps = 19;
        /// <summary>
        /// Exclusive upper bound for the weather value SetMap draws, so with 6 the weather byte is
        /// 0 to 5.
        /// </summary>
        private int amountOfWeathers = 6;
        /// <summary>
        /// Credits added to each connected player on entering POST_GAME. On rapid servers this is
        /// also the starting amount at join and after a reset.
        /// </summary>
        private int creditsPerRound = 80;
        /// <summary>
        /// How many distinct map options goToState draws when entering MAP_VOTE.
        /// </summary>
        private int mapVoteOptionsAmount = 3;

        //DEFAULT SETTINGS
        private float timeWhileAllReady = 1f;
        /// <summary>
        /// Whole seconds. goToState multiplies this by 100 to get the number of ticks
        /// TRANSITION_TO_START waits before it may move on.
        /// </summary>
        private int timeForPregameTransition = 1;
        /// <summary>
        /// Seconds POST_GAME lasts. postGameCounter counts up to it by 0.01 per tick.
        /// </summary>
        private float timeForPostGame = 4f;
        /// <summary>
        /// Seconds PODEST lasts, loaded into podestScreenCounter on entry.
        /// </summary>
        private float timeForPodest = 30f;
        /// <summary>
        /// Seconds of building, loaded into buildTimeLeft on each entry to BUILDING through
        /// goToState and sent to clients as a whole number in the server info.
        /// </summary>
        private float timeForBuilding = 78f;
        /// <summary>
        /// Percentage of racing players that must be in goal before the finishing countdown starts.
        /// It is also sent to clients as a single byte, so it must stay within 0 to 255.
        /// </summary>
        private float percentInGoalStartTimer = 50f;
        /// <summary>
        /// Seconds the finishing countdown gives the players who are still racing before they are
        /// put in goal with a penalty.
        /// </summary>
        private float gameFinishGoalTimeLeft = 60f;
        /// <summary>
        /// Seconds a teams-mode vote stays open.
        /// </summary>
        private float timeForTeamsModeVote = 10f;

        /// <summary>
        /// Delay in seconds from entering PRE_GAME until ampel state 1 is sent.
        /// </summary>
        private float timeBeforeAmpelStarts = 1.2f;
        /// <summary>
        /// Seconds between ampel states 1 and 2 and between 2 and 3. It also sets the last step
        /// when IsAmpelTimeConstant is set.
        /// </summary>
        private float timeForEachAmpelLight = 0.6f;
        /// <summary>
        /// Bounds in seconds for the random delay between ampel state 3 and state 4, the state that
        /// starts the race.
        /// </summary>
        private float minTimeForGreen = 0.6f;
        private float maxTimeForGreen = 1.8f;

        private int hundredsSecondsSendPositions = 1;

        /// <summary>
        /// Soft limit for one obstacle chunk. someObstaclesToBytes stops only after the obstacle
        /// that reaches it, so a chunk can be larger by one obstacle record.
        /// </summary>
        private int maxBytesPerObstacleMessage = 512;


        //------------------



        private byte maxPlayers = 16;
        /// <summary>
        /// Rounds played before the podest. It is compared against currentRound after POST_GAME has
        /// already incremented it.
        /// </summary>
        private int amountRounds = 6;
        /// <summary>
        /// One-based round number. It returns to 1 in ResetServer and rises on each entry to
        /// POST_GAME.
        /// </summary>
        private int currentRound = 1;

        /// <summary>
        /// Map index sent to clients. ResetServer uses -2 on tutorial servers and a random index in
        /// 0..amountOfMaps-1 otherwise.
        /// </summary>
        private int currentMap = 0;
        private int currentElo = 0; // always zero for now
        /// <summary>
        /// Number of teams. Values of 1 or less mean no teams: the assign functions then put
        /// everyone on team 0 and points get no team multiplier.
        /// </summary>
        private int amountOfTeams = 0;
        /// <summary>
        /// Weather value and random byte, both drawn anew by every SetMap call and broadcast every
        /// 201 ticks.
        /// </summary>
        private byte currentWeather;
        private byte weatherRandomByte;
        /// <summary>
        /// When false, sendRemoteObstacles still sends its header but leaves out every remote
        /// obstacle record.
        /// </summary>
        private bool visibleBuilding = true;

        /// <summary>
        /// Player objects by slot. A slot may hold an object only while its connectedPlayers flag
        /// is set; disconnectPlayer clears both.
        /// </summary>
        private Player[] players;
        /// <summary>
        /// Parallel to players. Most loops test this flag before touching players[i], and a slot
        /// counts as occupied only while it is set.
        /// </summary>
        private bool[] connectedPlayers;
        /// <summary>
        /// Remaining ALL_READY time in ticks (hundredths of a second). It is allowed to go negative
        /// while the state waits for obstacles.
        /// </summary>
        private int countdownTillTransition = 0;

        /// <summary>
        /// Ticks left before TRANSITION_TO_START may end, set from timeForPregameTransition * 100
        /// on entry.
        /// </summary>
        private int preGameTransitionCounter = 0;
        private float postGameCounter = 0f;
        private float pointsScreenCounter = 0f;
        private float podestScreenCounter = 0f;

        /// <summary>
        /// Build time left in seconds. This starting value is replaced by ResetServer, which the
        /// constructor always calls, and later by goToState on entry to BUILDING.
        /// </summary>
        private float buildTimeLeft = 10 * 60;

        /// <summary>
        /// Seconds left for map voting, set to 10 on entry to MAP_VOTE. It keeps counting below
        /// zero until -3, when the map is switched.
        /// </summary>
        private float mapVoteCounter = 0f;

        /// <summary>
        /// Set on entry to GAME. Every race time is the wall-clock time since this moment, so goal
        /// messages must not arrive before GAME starts.
        /// </summary>
        private DateTime raceStartTime = DateTime.Now;
        /// <summary>
        /// Map indices offered in the current vote. Players vote with a position in this list, not
        /// with a map index.
        /// </summary>
        private List<int> mapsToVote = new List<int>();

        /// <summary>
        /// Player IDs voting for each side of the teams-mode vote. ReceiveBytes keeps each player
        /// in at most one of the two lists.
        /// </summary>
        private List<byte> teamsModeVotesLeft = new List<byte>();
        private List<byte> teamsModeVotesRight = new List<byte>();

        /// <summary>
        /// Seconds left before ALL_READY moves on even if some players have not sent their
        /// obstacles; set to 8 on entry.
        /// </summary>
        private float allReadyStateTimeout = 0f;
        /// <summary>
        /// Seconds left before TRANSITION_TO_START moves on even if some players have not confirmed
        /// receipt; set to 12 on entry.
        /// </summary>
        private float transitionStartStateTimeout = 0f;

        /// <summary>
        /// Obstacles submitted by players during ALL_READY and streamed to clients in chunks. Only
        /// ResetServer clears this list, so obstacles from earlier rounds stay in it.
        /// </summary>
        private List<Obstacle> obstacles = new List<Obstacle>();
        /// <summary>
        /// Seconds during which obstacle chunks are broadcast regardless of state. ResetServer sets
        /// it to 3, and each tick takes 0.01 off.
        /// </summary>
        private float sendObstaclesFor = 0f;
        /// <summary>
        /// Raised once per second and broadcast right away; reset to 0 on entry to
        /// TRANSITION_TO_START.
        /// </summary>
        private int obstaclesSyncCounter = 0;

        /// <summary>
        /// Obstacles players are currently placing during BUILDING. remoteObstaclesPlayerOrigin
        /// holds the sender ID for the entry at the same index, so both lists must always be
        /// changed together.
        /// </summary>
        private List<Obstacle> remoteObstacles = new List<Obstacle>();
        private List<byte> remoteObstaclesPlayerOrigin = new List<byte>();
        /// <summary>
        /// Instance IDs sent after the obstacle count in sendObstaclesAmount; ResetServer empties
        /// the list.
        /// </summary>
        private List<int> destroyedObstacleInstIDs = new List<int>();

        /// <summary>
        /// Stops the automatic round-one teams vote from starting again once it has finished;
        /// ResetServer clears it.
        /// </summary>
        private bool wasTeamsVotedYet = false;
        private float teamsVotingTimeLeft = 0f;
        private TeamVoteState teamVoteState = TeamVoteState.NO_VOTE;

        /// <summary>
        /// Source of uniqueInstanceID for submitted obstacles. ResetServer does not reset it, so
        /// IDs stay distinct for the life of this Game.
        /// </summary>
        private int globalObstaclesIndexCounter = 0;

        /// <summary>
        /// One generator shared by map, weather, team and ampel draws, all of which run on the
        /// timer thread or in ReceiveBytes.
        /// </summary>
        private System.Random random;
        /// <summary>
        /// 0 before the first step of PRE_GAME. Each step adds one and is sent, and reaching 4
        /// starts GAME.
        /// </summary>
        private byte ampelState = 0;
        private float ampelCountdown = 0f;
        /// <summary>
        /// While set, the PRE_GAME countdown is frozen and the ampel state does not advance.
        /// </summary>
        private bool ampelCounterIsHold;

        /// <summary>
        /// Current state, sent to all clients every 10 ticks.
        /// </summary>
        private GameState state = GameState.BUILDING;

        /// <summary>
        /// Seconds of silence after which the watchdog disconnects a player.
        /// </summary>
        private float clientTimeout = 10f;
        /// <summary>
        /// Seconds left in the finishing countdown, active only while timeLeftToReachGoalActive is
        /// set during GAME.
        /// </summary>
        private float timeLeftToReachGoal = 0f;
        private bool timeLeftToReachGoalActive = false;

        private DateTime tempMeasureTime = System.DateTime.Now;

        /// <summary>
        /// Rapid settings replace the defaults before ResetServer runs, so ResetServer already sees
        /// the rapid build time and credit values.
        /// </summary>
        public Game(Server server, int runningPort, bool isTutorialServer = false)
        {
            this.isTutorialServer = isTutorialServer;


            // Tutorial servers always use the rapid settings.
            if (isTutorialServer)
            {
                isCheatRapidServer = true;
            }


            if (isCheatRapidServer) // _______ Rapid Cheat Mode
            {
                amountRounds = 60;
                minTimeForGreen = 0.100f;
                maxTimeForGreen = 0.100f;
                timeForEachAmpelLight = 0.500f;
                timeBeforeAmpelStarts = 0.500f;
                timeForBuilding = 12000 * 10 * 100;
                timeForPostGame = 0.500f;
                creditsPerRound = 6000;
            }

            //10 = 10ms = 100 times per second
            this.port = runningPort;
            this.server = server;
            // Creates a one-shot timer due in 10 ms with no period. ThreadingTimerElapsed re-arms
            // it only after the tick's work is done, so ticks never overlap and the real spacing
            // is 10 ms plus the time that work takes.
            this.timer = new System.Threading.Timer(new TimerCallback(ThreadingTimerElapsed), null, 10, System.Threading.Timeout.Infinite);
            this.random = new System.Random();
            // 256 slots, so any byte read from a message is a valid index.
            this.players = new Player[256];
            this.connectedPlayers = new bool[256];
            for (int i = 0; i < connectedPlayers.Length; i++)
            {
                connectedPlayers[i] = false;
            }
            // Picks the first map, empties the obstacle lists and puts the game in BUILDING before
            // any client connects.
            this.ResetServer();
        }

        /// <summary>
        /// Disarms the timer and drops it. No method in this class creates a new timer, so a
        /// stopped Game stays stopped.
        /// </summary>
        public void Stop()
        {
            this.timer.Change(Timeout.Infinite, Timeout.Infinite);
            this.timer = null;
        }


        /// <summary>
        /// Re-arms only after the work, which keeps each tick from starting before the previous one
        /// has finished.
        /// </summary>
        private void ThreadingTimerElapsed(object state)
        {
            doTimerOperation();
            timer.Change(10, Timeout.Infinite);
        }


        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            doTimerOperation();
        }


        /// <summary>
        /// Runs one 10 ms tick. The sends shared by all states go first, then the current state's
        /// work. All timing here assumes 0.01 s per tick and never measures elapsed time.
        /// </summary>
        private void doTimerOperation()
        {
            timerCounter++;
            // On wrap the counter becomes 0, which every modulo test accepts, so all periodic
            // sends fire together on that tick.
            if (timerCounter >= 65536)
            {
                timerCounter = 0;
            }

            // After ResetServer sets this to 3 s, a chunk goes out every 9 ticks for about 300
            // ticks, which is roughly 33 chunks.
            if (sendObstaclesFor > 0f)
            {
                sendObstaclesFor -= 0.01f;

                if (timerCounter % 9 == 0)
                {
                    sendAllObstacles();
                }
            }
            // Every 80 ticks, sends the obstacle count and the destroyed instance IDs so clients
            // can compare them with what they hold.
            if (timerCounter % 80 == 0)
            {
                sendObstaclesAmount();
            }
            // Once per 100 ticks, passing 1 s of elapsed silence to the watchdog.
            if (timerCounter % 100 == 0)
            {
                //tick players watchdog with seconds
                tickPlayersWatchdog(1f);
            }
            if (timerCounter % 1000 == 0)
            {
                sendMatchmakingWatchdogInfo();
            }
            // Sends the full player list every 20 ticks over the reliable channel.
            if(timerCounter % 20 == 0)
            {
                sendPlayerlist();
            }
            // Sends the state every 10 ticks, so a client that misses a change learns of it within
            // about 100 ms.
            if (timerCounter % 10 == 0)
            {
                sendState();
            }
            if (timerCounter % 101 == 0)
            {
                sendServerInfoToClients();
            }
            // Raises the sync counter once per second and sends it straight away.
            if (timerCounter % 100 == 0)
            {
                tempMeasureTime = System.DateTime.Now;
                obstaclesSyncCounter++;
                sendObstaclesSyncCounter();
            }
            // Weather, teams, checkpoint indices and skills each go out on their own interval, a
            // few seconds apart.
            if (timerCounter % 201 == 0)
            {
                sendCurrentWeather();
            }
            if (timerCounter % 297 == 0)
            {
                sendTeams();
            }
            if (timerCounter % 287 == 0)
            {
                sendPlayerCPIndices();
            }
            if (timerCounter % 257 == 0)
            {
                sendPlayersSkillList();
            }


            switch (state)
            {
                case GameState.BUILDING:
                    {
                        // Ready flags go out every 12 ticks while building, so clients see each
                        // toggle quickly.
                        if ((timerCounter % 12) == 0)
                        {
                            sendIsReadyList();
                        }
                        if ((timerCounter % 102) == 0)
                        {
                            sendPlayerBuildingCredits();
                        }
                        if ((timerCounter % 10) == 0)
                        {
                            // Takes 0.1 s off every 10 ticks and stops at 0. Reaching 0 does not
                            // change state here; BUILDING ends only through checkAllPlayersReady.
                            buildTimeLeft -= (0.100f);
                            if (buildTimeLeft < 0)
                            {
                                buildTimeLeft = 0;
                            }
                            sendBuildTimeLeft();
                        }
                        if((timerCounter % 100) == 0)
                        {
                            sendAllPoints();
                        }

                        // Sends what other players are currently placing, about every 0.84 s.
                        if ((timerCounter % 84) == 0)
                        {
                            sendRemoteObstacles();
                        }
                        if ((timerCounter % 78) == 0)
                        {
                            sendBuildingCameraPositions();
                        }
                        if ((timerCounter % 51) == 0)
                        {
                            sendTeamVotesStatus();
                        }
                        // Every 30 ticks, passing 0.3 s, so the vote timer runs in step with the
                        // ticks.
                        if ((timerCounter % 30) == 0)
                        {
                            handleTeamsModeVote(0.3f);
                        }


                        break;
                    }
                case GameState.ALL_READY:
                    {
                        // During the ALL_READY countdown, ready flags, teams and skills go out
                        // much more often than in other states.
                        if ((timerCounter % 12) == 0)
                        {
                            sendIsReadyList();
                        }
                        if ((timerCounter % 11) == 0)
                        {
                            sendTeams();
                        }
                        if ((timerCounter % 13) == 0)
                        {
                            sendPlayersSkillList();
                        }


                        //update timeouts
                        allReadyStateTimeout -= (0.01f);

                        //Decrease counter
                        int oldSeconds = countdownTillTransition;
                        // Counts hundredths of a second down by one each tick.
                        countdownTillTransition--;

                        // Rounds up to whole seconds. For example, 150 ticks gives (150 + 99) /
                        // 100 = 2, and 100 ticks gives 1.
                        int oldSecondsCeiling = (oldSeconds + 99) / 100;
                        int newSecondsCeiling = (countdownTillTransition + 99) / 100;

                        // The countdown is sent and the exit tested only when the whole-second
                        // value changes. From 100, the value stays 1 down to 1 and becomes 0 at 0,
                        // so the first test falls on tick 100. If that test fails, integer
                        // division rounds toward zero, so the value stays 0 until the counter
                        // reaches -199. The next test therefore comes about two seconds later and
                        // then every second after, with the negative value sent cast to a byte.
                        if (oldSecondsCeiling != newSecondsCeiling)
                        {
                            sendAllReadyCountdown((byte)newSecondsCeiling);

                            //call only when going to next state
                            if (newSecondsCeiling <= 0 && (haveAllPlayersSentObstacles() || allReadyStateTimeout <= 0f))
                            {
                                // Logs when the exit was forced by the 8 s timeout rather than by
                                // every player having sent obstacles.
                                if(allReadyStateTimeout <= 0f)
                                {
                                    ServerProgram.Write("AllReady state timeout happened");
                                }
                                goToState(GameState.TRANSITION_TO_START);
                            }
                        }
                        break;
                    }
                case GameState.TRANSITION_TO_START:
                    {
                        //send every Nx10 ms list of obstancles
                        if ((timerCounter % 9) == 0)
                        {
                            // Streams the obstacle chunks every 9 ticks while clients are
                            // collecting them.
                            sendAllObstacles();
                        }

                        //update timeouts
                        transitionStartStateTimeout -= (0.01f);


                        // Unlike ALL_READY, the exit is tested on every tick. It needs at least
                        // timeForPregameTransition seconds to pass, and then either every
                        // connected player has confirmed receipt or the 12 s timeout has run out.
                        preGameTransitionCounter--;
                        if (preGameTransitionCounter <= 0 && (haveAllPlayersReceivedAllObstacles() || transitionStartStateTimeout <= 0f))
                        {
                            if (transitionStartStateTimeout <= 0f)
                            {
                                ServerProgram.Write("Transition to start timeout happened");
                            }
                            goToState(GameState.PRE_GAME);
                        }
                        break;
                    }
                case GameState.PRE_GAME:
                    {
                        // Steps the ampel: after timeBeforeAmpelStarts comes state 1, then 2 and 3
                        // after timeForEachAmpelLight each, then 4 after the green delay. With the
                        // defaults that is 1.2 + 0.6 + 0.6 + a random 0.6 to 1.8, so the race
                        // starts 3.0 to 4.2 s after entry.
                        if (!ampelCounterIsHold)
                        {
                            ampelCountdown -= (0.010f);
                            if (ampelCountdown <= 0f)
                            {
                                ampelState++;
                                sendAmpelState(ampelState);
                                if (ampelState == 1 || ampelState == 2)
                                {
                                    ampelCountdown = timeForEachAmpelLight;
                                }
                                if (ampelState == 3)
                                {
                                    if (IsAmpelTimeConstant)
                                    {
                                        ampelCountdown = timeForEachAmpelLight;
                                    }
                                    else
                                    {
                                        // Uniform between minTimeForGreen and maxTimeForGreen.
                                        // Rapid servers set both to 0.1, so the delay is always
                                        // 0.1 s there.
                                        ampelCountdown = (float)(random.NextDouble() * (maxTimeForGreen - minTimeForGreen) + minTimeForGreen);
                                    }
                                }
                                // State 4 is sent to clients before GAME begins, so they receive
                                // the final step along with the state change.
                                if (ampelState >= 4)
                                {
                                    goToState(GameState.GAME);
                                }
                            }
                        }
                        break;
                    }
                case GameState.GAME:
                    {
                        // The finishing countdown is turned on by checkAllPlayersInGoal and counts
                        // down 0.1 s every 10 ticks.
                        if (timeLeftToReachGoalActive)
                        {
                            if ((timerCounter % 10) == 0)
                            {
                                timeLeftToReachGoal -= 0.100f;
                                sendTimeLeftReachGoal();
                                if (timeLeftToReachGoal <= 0)
                                {
                                    // Marks every remaining racer as finished with the surrender
                                    // penalty, so the following check finds nobody still racing
                                    // and enters POST_GAME.
                                    putAllPlayersInGoal();
                                    checkAllPlayersInGoal();
                                }
                            }
                        }
                        if ((timerCounter % 45) == 0)
                        {
                            sendPlayersInGoal();
                        }
                        break;
                    }
                case GameState.POST_GAME:
                    {
                        if ((timerCounter % 45) == 0)
                        {
                            sendPlayersInGoal();
                        }
                        // Counts up rather than down and is reset to 0 before leaving, since
                        // goToState does not reset it.
                        postGameCounter += (0.01f);
                        if (postGameCounter >= timeForPostGame)
                        {
                            postGameCounter = 0;
                            goToState(GameState.POINTS_SCREEN);
                        }
                        break;
                    }
                case GameState.POINTS_SCREEN:
                    {
                        pointsScreenCounter -= (0.01f);
                        if (pointsScreenCounter <= 0)
                        {
                            ServerProgram.Write("Gone to building");
                            // currentRound was already incremented on entry to POST_GAME. With 6
                            // rounds, the sixth race leaves it at 7, which is greater than 6, so
                            // the podest follows.
                            if (currentRound > amountRounds)
                            {
                                ServerProgram.Write("Showing game end podest");
                                goToState(GameState.PODEST);
                            }
                            else
                            {
                                goToState(GameState.BUILDING);
                            }
                        }
                        if((timerCounter % 45) == 0)
                        {
                            sendAllPoints();
                        }
                        break;
                    }
                case GameState.PODEST:
                    {
                        podestScreenCounter -= (0.01f);

                        // Sends the remaining podest time about every 0.4 s.
                        if (((timerCounter % 40) == 0))
                        {
                            sendTimeLeft(podestScreenCounter);
                        }

                        if (podestScreenCounter <= 0)
                        {
                            ServerProgram.Write("Going to map vote");
                            goToState(GameState.MAP_VOTE);
                        }
                        break;
                    }
                case GameState.MAP_VOTE:
                    {
                        mapVoteCounter -= (0.01f);

                        if ((timerCounter % 40) == 0)
                        {
                            sendTimeLeft(mapVoteCounter);
                        }

                        if ((timerCounter % 25) == 0)
                        {
                            sendMapVoteOptions();
                        }
                        if ((timerCounter % 24) == 0)
                        {
                            sendMapVotesCount();
                        }


                        // Votes are accepted only while the counter is above 0, but the switch
                        // waits until -3. Vote counts keep being sent during those three extra
                        // seconds.
                        if (mapVoteCounter <= (0 - 3f))
                        {
                            ServerProgram.Write("Switch map, going to building");
                            // ResetServer runs first because it picks a random map;
                            // switchToVotedMap then replaces map and weather with the vote result.
                            // ResetServer sets BUILDING directly, so the BUILDING entry actions in
                            // goToState do not run.
                            ResetServer();
                            switchToVotedMap();
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Dispatches on the first two bytes: client commands start with 0 followed by a command
        /// number, and most carry the sender's player ID at byte 2. Messages shorter than three
        /// bytes are dropped. Each branch expects the full layout its fixed offsets read.
        /// </summary>
        public void ReceiveBytes(IPAddress ip, int port, byte[] data)
        {

            if (data.Length >= 3)
            {

                // data2 and playerID hold the same byte, one as int and one as byte, and the
                // branches below use either.
                int data2 = data[2];
                byte playerID = data[2];


                // Any message from a connected slot resets that slot's silence timer before its
                // command is examined.
                if (connectedPlayers[data2])
                {
                    players[data2].NoMessageFor = 0;
                }

                ////////////////////////////////////////////////////////////////////////////////
                if (data[0] == 0 && data[1] == 0) //connect
                {
                    // Admits players only while one more still fits under maxPlayers; the loop
                    // below checks capacity again for each record.
                    if ((getPlayerAmount() + 1) <= maxPlayers)
                    {
                        // A connect message is a list of records starting at byte 2, each a 4-byte
                        // big-endian length followed by that many bytes. One player is created per
                        // record. For example, [0,0, 0,0,0,2, a,b] gives one player with two
                        // additional bytes, and i moves 2 + 4 + 2 = 8, which ends the loop.
                        for (int i = 2; i + 4 <= data.Length && getPlayerAmount() < maxPlayers; i += 4 + ((((int)(data[i + 0]) << 24)) | ((int)(data[i + 1]) << 16) | ((int)(data[i + 2]) << 8) | ((int)(data[i + 3]))))
                        {
                            byte freeID = getNextFreeID();

                            int additionalByteLength = ((((int)((data[i + 0]) << 24)) | ((int)(data[i + 1]) << 16) | ((int)(data[i + 2]) << 8) | ((int)(data[i + 3]))));
                            // Stops at a negative length or one that runs past the end of the
                            // message, so no copy reads beyond data.
                            if (additionalByteLength < 0 || additionalByteLength > data.Length - i - 4)
                            {
                                break;
                            }
                            byte[] additionalBytes = new byte[additionalByteLength];
                            for (int j = 0; j < additionalByteLength; j++)
                            {
                                additionalBytes[j] = data[i + 4 + j];
                            }

                            // Each new player takes the lowest free slot, and that slot number
                            // becomes its ID.
                            Player p = new Player(freeID);
                            p.AdditionalBytes = additionalBytes;
                            players[freeID] = p;
                            connectedPlayers[freeID] = true;

                            // On rapid servers players start with a full round of credits.
                            // Otherwise credits come from ResetServer and from each POST_GAME.
                            if (isCheatRapidServer)
                            {
                                players[freeID].BuildingCredits = creditsPerRound;
                            }

                            // Runs after the slot is marked connected, so the team counts in
                            // assignNewPlayerTeam already include this slot.
                            assignNewPlayerTeam(freeID);

                            ServerProgram.Write("Player connected. ID: [" + freeID + "]. Additionals: " + additionalByteLength);
                            // Replies over the reliable channel to the address the connect came
                            // from, carrying the assigned ID.
                            sendConnectSuccessfully(ip, port, freeID);
                        }
                    }
                    else
                    {
                        ServerProgram.Write("Rejected player connection. Cur players: " + getPlayerAmount() + "/" + maxPlayers);
                    }
                }
                ////////////////////////////////////////////////////////////////////////////////
                else if (data[0] == 0 && data[1] == 1) //position of client
                {
                    //always ignore commands which might work out of "sync"
                    if (connectedPlayers[playerID])
                    {
                        // Reads twelve floats from byte 3 (position, rotation, velocity and
                        // angular velocity, three each) with BitConverter in the machine's byte
                        // order, unlike the big-endian integers used elsewhere in this protocol.
                        players[playerID].Position[0] = (System.BitConverter.ToSingle(data, 3));
                        players[playerID].Position[1] = (System.BitConverter.ToSingle(data, 3 + (1 * 4)));
                        players[playerID].Position[2] = (System.BitConverter.ToSingle(data, 3 + (2 * 4)));
                        players[playerID].Rotation[0] = (System.BitConverter.ToSingle(data, 3 + (3 * 4)));
                        players[playerID].Rotation[1] = (System.BitConverter.ToSingle(data, 3 + (4 * 4)));
                        players[playerID].Rotation[2] = (System.BitConverter.ToSingle(data, 3 + (5 * 4)));
                        players[playerID].Velocity[0] = (System.BitConverter.ToSingle(data, 3 + (6 * 4)));
                        players[playerID].Velocity[1] = (System.BitConverter.ToSingle(data, 3 + (7 * 4)));
                        players[playerID].Velocity[2] = (System.BitConverter.ToSingle(data, 3 + (8 * 4)));
                        players[playerID].AngularVelocity[0] = (System.BitConverter.ToSingle(data, 3 + (9 * 4)));
                        players[playerID].AngularVelocity[1] = (System.BitConverter.ToSingle(data, 3 + (10 * 4)));
                        players[playerID].AngularVelocity[2] = (System.BitConverter.ToSingle(data, 3 + (11 * 4)));

                        // Each received position is relayed to all clients at once rather than on
                        // a timer.
                        sendPositions(playerID);
                    }
                }
                else if (data[0] == 0 && data[1] == 2) //ready switched
                {
                    // Ready toggles count only while building; in other states they are ignored.
                    if (state == GameState.BUILDING)
                    {
                        if (players[data2] != null)
                        {
                            // Each message flips the flag, so a repeated message undoes the
                            // previous one. The skill byte is stored on every toggle.
                            players[data2].IsReady = (!players[data2].IsReady);
                            players[data2].Skill = data[3];
                            ServerProgram.Write("Player switched ready");
                            checkAllPlayersReady();
                        }
                    }
                }
                else if (data[0] == 0 && data[1] == 3) //reached goal
                {
                    if (state == GameState.GAME)
                    {
                        if (connectedPlayers[data2] && !players[data2].IsInGoal)
                        {
                            players[data2].IsInGoal = true;
                            // Race time in seconds since GAME began.
                            players[data2].RaceTime = ((float)(DateTime.Now - raceStartTime).TotalSeconds);
                            // The vertical position at finish is kept for the height ranking in
                            // distributeRacePoints.
                            players[data2].HeightInGoal = players[data2].Position[1];



                            // After byte 3 come 5-byte records: owner ID, then 16-bit big-endian
                            // deadly and helpful counts credited to that owner. For example, [7,
                            // 0,3, 0,1] adds 3 deadly and 1 helpful instance to player 7.
                            for (int i = 3; i < data.Length /*Obbacle data*/; i += 5)
                            {
                                byte oPlayerID = data[i + 0];
                                int deadlyPoints = ((data[i + 1]) << 8 | data[i + 2]);
                                int helpfullPoints = ((data[i + 3]) << 8 | data[i + 4]);
                                // Counts for owners who are not connected are dropped.
                                if (connectedPlayers[oPlayerID])
                                {
                                    players[oPlayerID].DeadlyInstances += deadlyPoints;
                                    players[oPlayerID].HelpfullInstances += helpfullPoints;
                                }
                            }


                            ServerProgram.Write("Player [" + playerID + "] is in goal. Time: " + (players[data[2]].RaceTime).ToString("n3"));
                            checkAllPlayersInGoal();
                        }
                    }
                }
                else if (data[0] == 0 && data[1] == 4) //player sent his obstacles
                {
                    // Accepted once per player per ALL_READY. GotObstacles is cleared on entry to
                    // TRANSITION_TO_START, which opens the next round's submission.
                    if ((state == GameState.ALL_READY) && connectedPlayers[playerID] && (!players[playerID].GotObstacles))
                    {
                        int addedObstacles = 0;
                        // Records start at byte 3: a 4-byte big-endian obstacle ID, a 4-byte
                        // big-endian length, then the payload. The loop moves 8 + length bytes per
                        // record, so a payload of 20 bytes advances i by 28.
                        for (int i = 3; i < data.Length /*Obbacle data*/; i += 8 /*id+length = 8 bytes*/ + ((data[i + 4] << 24) | (data[i + 5] << 16) | (data[i + 6] << 8) | (data[i + 7])))
                        {
                            int obstacleID = (data[i + 0] << 24) | (data[i + 1] << 16) | (data[i + 2] << 8) | (data[i + 3]);
                            int obstacleLength = (data[i + 4] << 24) | (data[i + 5] << 16) | (data[i + 6] << 8) | (data[i + 7]);

                            byte[] obstacleData = new byte[obstacleLength];
                            for (int n = 0; n < obstacleLength; n++)
                            {
                                obstacleData[n] = data[i + 8 + n];
                            }

                            Obstacle obstacle = new Obstacle();
                            obstacle.obstacleID = obstacleID++;
                            // Every submitted obstacle gets a new instance ID from the shared
                            // counter, whichever player sent it.
                            obstacle.uniqueInstanceID = globalObstaclesIndexCounter++;
                            obstacle.serializedBytes = obstacleData;
                            obstacles.Add(obstacle);
                            addedObstacles++;
                        }

                        players[playerID].GotObstacles = true;
                        // A new submission requires a fresh receipt confirmation during
                        // TRANSITION_TO_START.
                        players[playerID].HasReceivedAllObstacles = false;
                        ServerProgram.Write("Player [" + playerID + "] sent his obstacles. Amount: " + addedObstacles);
                    }
                }
                else if (data[0] == 0 && data[1] == 5) //player received all obstacles
                {
                    // Confirmations count only during TRANSITION_TO_START. Entry to GAME clears
                    // them again.
                    if ((state == GameState.TRANSITION_TO_START) && connectedPlayers[playerID])
                    {
                        if (!players[playerID].HasReceivedAllObstacles)
                        {
                            players[playerID].HasReceivedAllObstacles = true;

                            ServerProgram.Write("Player [" + playerID + "] has received the ALL OBSTACLES message");
                        }
                    }
                }
                else if (data[0] == 0 && data[1] == 6) //request global obstacles
                {
                    // Sends the next chunk only to the requester. It advances the same cursor as
                    // the broadcasts, so later broadcasts continue after it.
                    sendAllObstacles(ip, port);
                }
                else if (data[0] == 0 && data[1] == 7)
                {
                    // Sets the points-screen countdown to one second whatever its value, which
                    // only has an effect while POINTS_SCREEN is running.
                    pointsScreenCounter = 1f;
                }
                else if (data[0] == 0 && data[1] == 8) //sync timer thingy
                {
                    // Relays the message to all clients over the reliable channel with header 128,
                    // 15, copying every byte from index 2 on.
                    byte[] syncTimerByteCommand = new byte[data.Length];
                    syncTimerByteCommand[0] = 128;
                    syncTimerByteCommand[1] = 15;

                    for (int i = 2; i < syncTimerByteCommand.Length; i++)
                    {
                        syncTimerByteCommand[i] = data[i];
                    }

                    server.SendUdpRelAll(syncTimerByteCommand);
                }
                else if (data[0] == 0 && data[1] == 9) //sync timer thingy ACNOWLEDGED from client 
                {
                    // Echoes only byte 2 to all clients with header 128, 17, over the unreliable
                    // channel.
                    byte[] syncTimerByteCommand = new byte[3];
                    syncTimerByteCommand[0] = 128;
                    syncTimerByteCommand[1] = 17;
                    syncTimerByteCommand[2] = data[2];

                    server.SendUdpAll(syncTimerByteCommand);
                }
                else if (data[0] == 0 && data[1] == 10) //surrender
                {
                    // Surrender finishes the player like a goal message but adds a 600 s penalty.
                    // For example, giving up at 42 s records 642 s.
                    if (state == GameState.GAME)
                    {
                        if (connectedPlayers[playerID] && !players[playerID].IsInGoal)
                        {
                            players[playerID].IsInGoal = true;
                            //add timepenalty
                            players[playerID].RaceTime = (((float)(DateTime.Now - raceStartTime).TotalSeconds) + 600f);
                            // A height of -100000 ranks below any real finish height in
                            // distributeRacePoints.
                            players[playerID].HeightInGoal = -100000f;


                            for (int i = 3; i < data.Length /*Obbacle data*/; i += 5)
                            {
                                byte oPlayerID = data[i + 0];
                                int deadlyPoints = ((data[i + 1]) << 8 | data[i + 2]);
                                int helpfullPoints = ((data[i + 3]) << 8 | data[i + 4]);
                                if (connectedPlayers[oPlayerID])
                                {
                                    players[oPlayerID].DeadlyInstances += deadlyPoints;
                                    players[oPlayerID].HelpfullInstances += helpfullPoints;
                                }
                            }

                            // The check runs before the log line and may already have moved the
                            // game to POST_GAME.
                            checkAllPlayersInGoal();
                            ServerProgram.Write("Player [" + playerID + "] surrendererd. Time: " + (players[data2].RaceTime).ToString("n3"));
                        }
                    }
                }
                else if (data[0] == 0 && data[1] == 11 && connectedPlayers[playerID]) //admin settings
                {
                    // Admin settings are accepted from any connected slot.
                    ServerProgram.Write("Received admin settings from player [" + playerID + "]");

                    // Expected layout: map index as int32 at byte 3, a 64-bit ID at byte 7, a
                    // reset flag at byte 15 and the team count as int32 at byte 16, all in
                    // BitConverter's machine byte order. The message must therefore be at least 20
                    // bytes long.
                    int mapIndex = BitConverter.ToInt32(data, 3);

                    ulong customMapID = BitConverter.ToUInt64(data, 7);
                    bool resetToDefault = data[15] == 1;

                    int amountOfTeams = BitConverter.ToInt32(data, 16);

                    // The reset runs first so that the map and team values from this message apply
                    // on top of it.
                    if (resetToDefault)
                    {
                        ResetServer();
                    }

                    // -1 leaves the current map unchanged; the team count uses the same convention
                    // below.
                    if (mapIndex != -1)
                    {
                        SetMap(mapIndex);
                    }

                    // No more teams than a full server is split into, which the clients have colours for.
                    if (amountOfTeams != -1 && amountOfTeams <= TeamDistributions.GetAmountOfTeams(maxPlayers))
                    {
                        // Only the count changes here. Players are actually assigned on entry to
                        // ALL_READY in round one, or one at a time when they join.
                        SetTeams(amountOfTeams);
                    }

                }
                else if (data[0] == 0 && data[1] == 12) //map vote
                {
                    // Votes count only during MAP_VOTE and only before its counter reaches 0.
                    if (state == GameState.MAP_VOTE)
                    {
                        if (mapVoteCounter > 0)
                        {
                            Player player = players[playerID];
                            // If byte 3 is 1, byte 4 becomes the chosen position in mapsToVote;
                            // any other value withdraws the vote.
                            bool updateVote = data[3] == 1;
                            int byteIndex = data[4];
                            if (connectedPlayers[playerID])
                            {
                                if (updateVote == true)
                                {
                                    player.MapVoteIndex = byteIndex;
                                }
                                else
                                {
                                    player.MapVoteIndex = -1;
                                }
                            }
                        }
                    }
                }
                else if (data[0] == 0 && data[1] == 14)
                {
                    // Sets the silence timer of every ID listed from byte 2 onward to the timeout.
                    // The next watchdog tick adds 1 s, reaching 11 >= 10, and disconnects them
                    // wherever the watchdog is allowed to disconnect.
                    for (int i = 2; i < data.Length; i++)
                    {
                        if (connectedPlayers[data[i]])
                        {
                            if (players[data[i]] != null)
                            {
                                players[data[i]].NoMessageFor = clientTimeout;
                            }
                        }
                    }
                }
                else if (data[0] == 0 && data[1] == 15)
                {
                    // Relays to all clients with header 128, 24, copying bytes from index 2 on,
                    // over the unreliable channel.
                    byte[] syncTimerByteCommand = new byte[data.Length];
                    syncTimerByteCommand[0] = 128;
                    syncTimerByteCommand[1] = 24;

                    for (int i = 2; i < syncTimerByteCommand.Length; i++)
                    {
                        syncTimerByteCommand[i] = data[i];
                    }

                    server.SendUdpAll(syncTimerByteCommand);
                }
                else if (data[0] == 0 && data[1] == 16)
                {
                    // Same relay as above, with header 128, 25.
                    byte[] syncTimerByteCommand = new byte[data.Length];
                    syncTimerByteCommand[0] = 128;
                    syncTimerByteCommand[1] = 25;

                    for (int i = 2; i < syncTimerByteCommand.Length; i++)
                    {
                        syncTimerByteCommand[i] = data[i];
                    }

                    server.SendUdpAll(syncTimerByteCommand);
                }
                else if (data[0] == 0 && data[1] == 17) //remote obstacles
                {
                    // Only accepted while building, from a connected sender.
                    if (state == GameState.BUILDING)
                    {
                        if (connectedPlayers[playerID])
                        {
                            int remoteObIndex = 0;
                            // First drops every entry this sender stored earlier. The index steps
                            // back after each removal so the entry that slides into place is not
                            // skipped.
                            for (int i = 0; i < remoteObstacles.Count; i++)
                            {
                                if (data[2] == remoteObstaclesPlayerOrigin[i])
                                {
                                    remoteObstacles.RemoveAt(i);
                                    remoteObstaclesPlayerOrigin.RemoveAt(i);
                                    i--;
                                }
                            }
                            // Records start at byte 3, each with a 12-byte header (obstacle ID,
                            // instance ID and length, all 4-byte big-endian) followed by the
                            // payload, so each step moves 12 + length bytes.
                            for (int i = 3; i < data.Length /*Obbacle data*/; i += 4 /*id*/ + 4 /*instanceid*/ + 4 /*length*/ + ((data[i + 8] << 24) | (data[i + 9] << 16) | (data[i + 10] << 8) | (data[i + 11])))
                            {
                                int obstacleID = (data[i + 0] << 24) | (data[i + 1] << 16) | (data[i + 2] << 8) | (data[i + 3]);
                                int obstacleInstance = (data[i + 4] << 24) | (data[i + 5] << 16) | (data[i + 6] << 8) | (data[i + 7]);
                                int obstacleLength = (data[i + 8] << 24) | (data[i + 9] << 16) | (data[i + 10] << 8) | (data[i + 11]);
                                byte[] obstacleData = new byte[obstacleLength];
                                for (int n = 0; n < obstacleLength; n++)
                                {
                                    obstacleData[n] = data[i + 12 + n];
                                }
                                bool foundRemoteObstacle = false;
                                // Looks for an existing entry with the same instance ID and only
                                // replaces its payload if one is found.
                                for (int r = 0; r < remoteObstacles.Count; r++)
                                {
                                    if (remoteObstacles[r].uniqueInstanceID == obstacleInstance)
                                    {
                                        remoteObstacles[r].serializedBytes = obstacleData;
                                        foundRemoteObstacle = true;
                                        break;
                                    }
                                }
                                if (!foundRemoteObstacle)
                                {
                                    // Otherwise appends a new entry and records the sender in the
                                    // parallel origin list.
                                    Obstacle obstacle = new Obstacle();
                                    obstacle.obstacleID = obstacleID++;
                                    obstacle.uniqueInstanceID = obstacleInstance;
                                    obstacle.serializedBytes = obstacleData;

                                    remoteObstacles.Add(obstacle);
                                    remoteObstaclesPlayerOrigin.Add(data[2]);
                                }
                                remoteObIndex++;
                            }
                        }
                    }
                }
                else if (data[0] == 0 && data[1] == 18) //building camera position
                {
                    // Stores six floats from byte 3 (camera position then rotation), which
                    // sendBuildingCameraPositions broadcasts every 78 ticks during BUILDING.
                    if (connectedPlayers[playerID])
                    {
                        float x = System.BitConverter.ToSingle(data, 3);
                        float y = System.BitConverter.ToSingle(data, 3 + (1 * 4));
                        float z = System.BitConverter.ToSingle(data, 3 + (2 * 4));
                        float rotX = System.BitConverter.ToSingle(data, 3 + (3 * 4));
                        float rotY = System.BitConverter.ToSingle(data, 3 + (4 * 4));
                        float rotZ = System.BitConverter.ToSingle(data, 3 + (5 * 4));

                        players[playerID].BuildingCameraPosition[0] = x;
                        players[playerID].BuildingCameraPosition[1] = y;
                        players[playerID].BuildingCameraPosition[2] = z;
                        players[playerID].BuildingCameraRotation[0] = rotX;
                        players[playerID].BuildingCameraRotation[1] = rotY;
                        players[playerID].BuildingCameraRotation[2] = rotZ;
                    }
                }
                // Replaces players' additional bytes. Records start at byte 2: a one-byte owner
                // ID, a 4-byte big-endian length, then the payload. For example, [5, 0,0,0,1, x]
                // gives player 5 the single byte x. Owners that are not connected are skipped.
                if(data[0] == 0 && data[1] == 19)
                {
                    for(int i = 2; i < data.Length /*Obbacle data*/; i += 5 /*owner id + length = 5 bytes*/ + ((data[i + 1] << 24) | (data[i + 2] << 16) | (data[i + 3] << 8) | (data[i + 4])))
                    {
                        int playerIdOfSender = data[i + 0];
                        int additionalByteLength = ((((int)((data[i + 1]) << 24)) | ((int)(data[i + 2]) << 16) | ((int)(data[i + 3]) << 8) | ((int)(data[i + 4]))));

                        byte[] additionalBytes = new byte[additionalByteLength];
                        for (int j = 0; j < additionalByteLength; j++)
                        {
                            additionalBytes[j] = data[i + 5 + j];
                        }

                        Player p = players[playerIdOfSender];
                        if (p != null && connectedPlayers[playerIdOfSender])
                        {
                            p.AdditionalBytes = additionalBytes;
                        }
                    }
                }
                ////////////////////////////////////////////////////////////////////////////////
                else if (data[0] == 0 && data[1] == 20) //send skin textures
                {
                    // Relays to all clients with header 128, 29, keeping the sender ID and payload
                    // unchanged.
                    if (connectedPlayers[playerID])
                    {
                        byte[] skinTextureData = new byte[data.Length];
                        skinTextureData[0] = 128;
                        skinTextureData[1] = 29;
                        skinTextureData[2] = data[2];
                        for (int i = 3; i < data.Length; i++)
                        {
                            skinTextureData[i] = data[i];
                        }

                        server.SendUdpAll(skinTextureData);
                    }
                }
                else if (data[0] == 0 && data[1] == 21) //send skin colors
                {
                    // Relays skin colours with header 128, 30, copying bytes from index 2 on.
                    if (connectedPlayers[playerID])
                    {
                        byte[] skinColorData = new byte[data.Length];
                        skinColorData[0] = 128;
                        skinColorData[1] = 30;
                        for (int i = 2; i < data.Length; i++)
                        {
                            skinColorData[i] = data[i];
                        }

                        server.SendUdpAll(skinColorData);
                    }
                }
                else if (data[0] == 0 && data[1] == 22) //send voice data
                {
                    // Relays voice data with header 128, 31, copying bytes from index 2 on, over
                    // the unreliable channel.
                    if (connectedPlayers[playerID])
                    {
                        byte[] voiceData = new byte[data.Length];
                        voiceData[0] = 128;
                        voiceData[1] = 31;
                        for (int i = 2; i < data.Length; i++)
                        {
                            voiceData[i] = data[i];
                        }

                        server.SendUdpAll(voiceData);
                    }
                }
                else if (data[0] == 0 && data[1] == 23) //checkpoint index
                {
                    // Stores the checkpoint byte, which sendPlayerCPIndices broadcasts every 287
                    // ticks.
                    if (connectedPlayers[playerID])
                    {
                        players[playerID].CurrentCPIndex = (data[3]);
                    }
                }
                else if (data[0] == 0 && data[1] == 24) //teams mode vote
                {
                    // Byte 3 picks a side: 0 moves the player into the left list, 1 into the
                    // right, and other values change nothing. Votes are stored in any state but
                    // are counted only when handleTeamsModeVote closes a vote.
                    if (connectedPlayers[playerID])
                    {
                        byte voteResult = data[3];

                        if (voteResult == 0) //left
                        {
                            if (!teamsModeVotesLeft.Contains(playerID))
                            {
                                teamsModeVotesLeft.Add(playerID);
                            }
                            teamsModeVotesRight.Remove(playerID);
                        }
                        else if (voteResult == 1) //right
                        {
                            if (!teamsModeVotesRight.Contains(playerID))
                            {
                                teamsModeVotesRight.Add(playerID);
                            }
                            teamsModeVotesLeft.Remove(playerID);
                        }
                    }
                }
                else if (data[0] == 0 && data[1] == 27) //get personal settings
                {
                    // Replies only to the sender, with a fixed third byte of 0.
                    if (connectedPlayers[playerID])
                    {
                        byte[] personalSettingsData = new byte[3];
                        personalSettingsData[0] = 128;
                        personalSettingsData[1] = 37;
                        personalSettingsData[2] = 0; //0 personal, 1 studio

                        server.SendUdp(ip, port, personalSettingsData);
                    }
                }
                else if (data[0] == 0 && data[1] == 28) //create decal
                {
                    // Reads six floats from byte 3 and relays them at once, tagged with the
                    // sender's ID.
                    if (connectedPlayers[playerID])
                    {
                        float x = System.BitConverter.ToSingle(data, 3);
                        float y = System.BitConverter.ToSingle(data, 3 + (1 * 4));
                        float z = System.BitConverter.ToSingle(data, 3 + (2 * 4));
                        float rotX = System.BitConverter.ToSingle(data, 3 + (3 * 4));
                        float rotY = System.BitConverter.ToSingle(data, 3 + (4 * 4));
                        float rotZ = System.BitConverter.ToSingle(data, 3 + (5 * 4));

                        sendCreateDecal(playerID, x, y, z, rotX, rotY, rotZ);
                    }
                }
            }
        }



        /// <summary>
        /// One record per connected player: its ID followed by the credits as a 4-byte big-endian
        /// int, sent over the reliable channel every 102 ticks while building.
        /// </summary>
        private void sendPlayerBuildingCredits()
        {
            List<byte> byteArray = new List<byte>();
            byteArray.Add(128);
            byteArray.Add(16);

            for (int i = 0; i < players.Length; i++)
            {
                if (connectedPlayers[i])
                {
                    byteArray.Add(players[i].ID);
                    byteArray.Add((byte)(players[i].BuildingCredits >> 24));
                    byteArray.Add((byte)(players[i].BuildingCredits >> 16));
                    byteArray.Add((byte)(players[i].BuildingCredits >> 8));
                    byteArray.Add((byte)(players[i].BuildingCredits));
                }
            }
            server.SendUdpRelAll(byteArray.ToArray());
        }
        /// <summary>
        /// ID and checkpoint-index pairs for every connected player, sent reliably.
        /// </summary>
        private void sendPlayerCPIndices()
        {
            List<byte> byteArray = new List<byte>();
            byteArray.Add(128);
            byteArray.Add(32);
            for (int i = 0; i < players.Length; i++)
            {
                if (connectedPlayers[i])
                {
                    byteArray.Add(players[i].ID);
                    byteArray.Add(players[i].CurrentCPIndex);
                }
            }
            server.SendUdpRelAll(byteArray.ToArray());
        }
        /// <summary>
        /// ID and skill-byte pairs for every connected player, sent reliably.
        /// </summary>
        private void sendPlayersSkillList()
        {
            List<byte> byteArray = new List<byte>();
            byteArray.Add(128);
            byteArray.Add(33);
            for (int i = 0; i < players.Length; i++)
            {
                if (connectedPlayers[i])
                {
                    byteArray.Add(players[i].ID);
                    byteArray.Add(players[i].Skill);
                }
            }
            server.SendUdpRelAll(byteArray.ToArray());
        }
        /// <summary>
        /// 27 bytes: the two-byte header, the origin ID and six floats in BitConverter order.
        /// </summary>
        private void sendCreateDecal(byte playerOriginID, float x, float y, float z, float rotX, float rotY, float rotZ)
        {
            List<byte> byteArray = new List<byte>();
            byteArray.Add(128);
            byteArray.Add(38);
            byteArray.Add(playerOriginID);
            byteArray.AddRange(BitConverter.GetBytes(x));
            byteArray.AddRange(BitConverter.GetBytes(y));
            byteArray.AddRange(BitConverter.GetBytes(z));
            byteArray.AddRange(BitConverter.GetBytes(rotX));
            byteArray.AddRange(BitConverter.GetBytes(rotY));
            byteArray.AddRange(BitConverter.GetBytes(rotZ));
            server.SendUdpAll(byteArray.ToArray());
        }
        private void sendMatchmakingWatchdogInfo()
        {
            List<byte> msg = new List<byte>();
            msg.Add(128);
            msg.Add(0);

            msg.Add((byte)(port >> 24));
            msg.Add((byte)(port >> 16));
            msg.Add((byte)(port >> 8));
            msg.Add((byte)(port));

            msg.Add(maxPlayers);
            msg.Add((byte)getPlayerAmount());

            msg.Add((byte)(currentMap >> 24));
            msg.Add((byte)(currentMap >> 16));
            msg.Add((byte)(currentMap >> 8));
            msg.Add((byte)(currentMap));

            msg.Add((byte)(currentElo >> 24));
            msg.Add((byte)(currentElo >> 16));
            msg.Add((byte)(currentElo >> 8));
            msg.Add((byte)(currentElo));

            msg.Add((byte)currentRound);
            msg.Add((byte)amountRounds);
            msg.Add((byte)state);
        }

        /// <summary>
        /// The obstacle count uses BitConverter's machine byte order rather than the big-endian
        /// layout of obstacle records, and each destroyed instance ID follows as another 4 bytes.
        /// </summary>
        private void sendObstaclesAmount()
        {
            List<byte> byteArray = new List<byte>();
            byteArray.Add(128);
            byteArray.Add(21);

            byteArray.AddRange(BitConverter.GetBytes(obstacles.Count));

            for (int i = 0; i < destroyedObstacleInstIDs.Count; i++)
            {
                byteArray.AddRange(BitConverter.GetBytes(destroyedObstacleInstIDs[i]));
            }

            server.SendUdpAll(byteArray.ToArray());
        }

        private void sendAllObstacles()
        {
            server.SendUdpAll(someObstaclesToBytes());
        }
        private void sendAllObstacles(IPAddress ipAddress, int port)
        {
            server.SendUdp(ipAddress, port, someObstaclesToBytes());
        }

        /// <summary>
        /// One cursor shared by the broadcast and the per-request sends, so each chunk continues
        /// where the last one stopped, whoever it went to.
        /// </summary>
        private int obstacleSendingIndex = 0;

        /// <summary>
        /// Builds the next chunk of obstacle records, each laid out as ID, instance ID and length
        /// (big-endian) plus payload. With 100-byte payloads each record is 112 bytes: after four
        /// the message is 450 bytes, the fifth brings it to 562 &gt;= 512, so five go out and the
        /// cursor moves by five. With no obstacles only the header is returned.
        /// </summary>
        private byte[] someObstaclesToBytes()
        {
            List<byte> byteArray = new List<byte>();
            byteArray.Add(128);
            byteArray.Add(22);

            // Once the cursor has passed the end, streaming starts again from the first obstacle,
            // so clients keep receiving repeats until the state moves on.
            if (obstacleSendingIndex >= obstacles.Count)
            {
                obstacleSendingIndex = 0;
            }

            for (int n = obstacleSendingIndex; n < obstacles.Count; n++)
            {
                byteArray.Add((byte)(obstacles[n].obstacleID >> 24));
                byteArray.Add((byte)(obstacles[n].obstacleID >> 16));
                byteArray.Add((byte)(obstacles[n].obstacleID >> 8));
                byteArray.Add((byte)(obstacles[n].obstacleID));

                byteArray.Add((byte)(obstacles[n].uniqueInstanceID >> 24));
                byteArray.Add((byte)(obstacles[n].uniqueInstanceID >> 16));
                byteArray.Add((byte)(obstacles[n].uniqueInstanceID >> 8));
                byteArray.Add((byte)(obstacles[n].uniqueInstanceID));

                byteArray.Add((byte)(obstacles[n].serializedBytes.Length >> 24));
                byteArray.Add((byte)(obstacles[n].serializedBytes.Length >> 16));
                byteArray.Add((byte)(obstacles[n].serializedBytes.Length >> 8));
                byteArray.Add((byte)(obstacles[n].serializedBytes.Length));

                byteArray.AddRange(obstacles[n].serializedBytes);

                obstacleSendingIndex++;


                if (byteArray.Count >= maxBytesPerObstacleMessage)
                {
                    break;
                }
            }
            
            return byteArray.ToArray();
        }


        /// <summary>
        /// Sends every remote obstacle in one message, with the same record layout as the obstacle
        /// chunks. Any exception while building or sending is discarded, and that tick then sends
        /// nothing.
        /// </summary>
        private void sendRemoteObstacles()
        {
            try
            {
                List<byte> byteArray = new List<byte>();
                byteArray.Add(128);
                byteArray.Add(26);


                if (visibleBuilding)
                {
                    for (int n = 0; n < remoteObstacles.Count; n++)
                    {
                        byteArray.Add((byte)(remoteObstacles[n].obstacleID >> 24));
                        byteArray.Add((byte)(remoteObstacles[n].obstacleID >> 16));
                        byteArray.Add((byte)(remoteObstacles[n].obstacleID >> 8));
                        byteArray.Add((byte)(remoteObstacles[n].obstacleID));

                        byteArray.Add((byte)(remoteObstacles[n].uniqueInstanceID >> 24));
                        byteArray.Add((byte)(remoteObstacles[n].uniqueInstanceID >> 16));
                        byteArray.Add((byte)(remoteObstacles[n].uniqueInstanceID >> 8));
                        byteArray.Add((byte)(remoteObstacles[n].uniqueInstanceID));

                        byteArray.Add((byte)(remoteObstacles[n].serializedBytes.Length >> 24));
                        byteArray.Add((byte)(remoteObstacles[n].serializedBytes.Length >> 16));
                        byteArray.Add((byte)(remoteObstacles[n].serializedBytes.Length >> 8));
                        byteArray.Add((byte)(remoteObstacles[n].serializedBytes.Length));

                        byteArray.AddRange(remoteObstacles[n].serializedBytes);
                    }
                }

                server.SendUdpAll(byteArray.ToArray());
            }
            catch (Exception) { }
        }
        /// <summary>
        /// One record per connected player: the slot index, then camera position and rotation as
        /// six floats, which is 25 bytes each.
        /// </summary>
        private void sendBuildingCameraPositions()
        {
            List<byte> byteArray = new List<byte>();
            byteArray.Add(128);
            byteArray.Add(28);

            for (int n = 0; n < players.Length; n++)
            {
                if (connectedPlayers[n])
                {
                    byteArray.Add((byte)n);

                    byteArray.AddRange(BitConverter.GetBytes(players[n].BuildingCameraPosition[0]));
                    byteArray.AddRange(BitConverter.GetBytes(players[n].BuildingCameraPosition[1]));
                    byteArray.AddRange(BitConverter.GetBytes(players[n].BuildingCameraPosition[2]));
                    byteArray.AddRange(BitConverter.GetBytes(players[n].BuildingCameraRotation[0]));
                    byteArray.AddRange(BitConverter.GetBytes(players[n].BuildingCameraRotation[1]));
                    byteArray.AddRange(BitConverter.GetBytes(players[n].BuildingCameraRotation[2]));
                }
            }

            server.SendUdpAll(byteArray.ToArray());
        }


        /// <summary>
        /// Records of ID, surrender flag and race time for players in goal. Nothing is sent while
        /// nobody has finished.
        /// </summary>
        private void sendPlayersInGoal()
        {
            List<byte> byteArray = new List<byte>();
            byteArray.Add(128);
            byteArray.Add(10);

            for (int i = 0; i < players.Length; i++)
            {
                if (connectedPlayers[i] && players[i].IsInGoal)
                {
                    byteArray.Add(players[i].ID);
                    byteArray.Add(players[i].HasSurrendered ? (byte)1 : (byte)0);
                    byteArray.AddRange(BitConverter.GetBytes(players[i].RaceTime));
                }
            }
            if (byteArray.Count > 2)
            {
                server.SendUdpAll(byteArray.ToArray());
            }
        }

        /// <summary>
        /// Sent over the reliable channel to one address only: header 128, 0 and the new ID.
        /// </summary>
        private void sendConnectSuccessfully(IPAddress ip, int port, byte assignedID)
        {
            byte[] connectSuccessfullyByte = new byte[3];
            connectSuccessfullyByte[0] = 128;
            connectSuccessfullyByte[1] = 0;
            connectSuccessfullyByte[2] = assignedID;

            server.SendUDPRel(ip, port, connectSuccessfullyByte);
        }

        private void sendTimeLeftReachGoal()
        {
            List<byte> byteArray = new List<byte>();
            byteArray.Add(128);
            byteArray.Add(13);
            byteArray.AddRange(BitConverter.GetBytes(timeLeftToReachGoal));

            server.SendUdpAll(byteArray.ToArray());
        }



        private void sendState()
        {
            byte[] stateByte = new byte[3];
            stateByte[0] = 128;
            stateByte[1] = 2;
            stateByte[2] = (byte)state;

            server.SendUdpAll(stateByte);
        }

        private void sendAmpelState(byte ampelState)
        {
            byte[] ampelStateByte = new byte[3];
            ampelStateByte[0] = 128;
            ampelStateByte[1] = 5;
            ampelStateByte[2] = ampelState;

            server.SendUdpAll(ampelStateByte);
        }

        private void sendAllReadyCountdown(byte secondsLeft)
        {
            //SEND COUNTDOWN TILL START
            byte[] countdownTillStart = new byte[3];
            countdownTillStart[0] = 128;
            countdownTillStart[1] = 4;
            countdownTillStart[2] = secondsLeft;

            server.SendUdpAll(countdownTillStart);
        }
        private void sendBuildTimeLeft()
        {
            List<byte> byteArray = new List<byte>();
            byteArray.Add(128);
            byteArray.Add(11);
            byteArray.AddRange(BitConverter.GetBytes(buildTimeLeft));

            server.SendUdpAll(byteArray.ToArray());
        }

        private void sendIsReadyList()
        {
            List<byte> byteArray = new List<byte>();
            byteArray.Add(128);
            byteArray.Add(3);

            for (int i = 0; i < players.Length; i++)
            {
                if (connectedPlayers[i])
                {
                    var isReady = players[i].IsReady;
                    byteArray.Add(players[i].ID);
                    byteArray.Add(isReady ? (byte)1 : (byte)0);
                }
            }
            server.SendUdpAll(byteArray.ToArray());
        }

        /// <summary>
        /// The vote time left is cast to a byte, which drops the fraction, so 7.9 s goes out as 7.
        /// </summary>
        private void sendTeamVotesStatus()
        {
            List<byte> byteArray = new List<byte>();
            byteArray.Add(128);
            byteArray.Add(34);
            byteArray.Add((byte)teamVoteState);
            byteArray.Add((byte)teamsVotingTimeLeft);

            byteArray.Add((byte)(teamsModeVotesLeft.Count));
            byteArray.Add((byte)(teamsModeVotesRight.Count));

            server.SendUdpAll(byteArray.ToArray());
        }
        /// <summary>
        /// Starts with the team count, then slot and team pairs for every connected player.
        /// </summary>
        private void sendTeams()
        {
            List<byte> byteArray = new List<byte>();
            byteArray.Add(128);
            byteArray.Add(27);
            byteArray.Add((byte)amountOfTeams);

            for (int i = 0; i < players.Length; i++)
            {
                if (connectedPlayers[i])
                {
                    byteArray.Add((byte)(i));
                    byteArray.Add(players[i].Team);
                }
            }
            server.SendUdpAll(byteArray.ToArray());
        }

        /// <summary>
        /// The sync counter goes out as a 4-byte big-endian value.
        /// </summary>
        private void sendObstaclesSyncCounter()
        {
            List<byte> byteArray = new List<byte>();
            byteArray.Add(128);
            byteArray.Add(9);

            byteArray.Add((byte)(obstaclesSyncCounter >> 24));
            byteArray.Add((byte)(obstaclesSyncCounter >> 16));
            byteArray.Add((byte)(obstaclesSyncCounter >> 8));
            byteArray.Add((byte)(obstaclesSyncCounter));


            server.SendUdpAll(byteArray.ToArray());
        }

        /// <summary>
        /// Fixed layout: map index (big-endian), eight zero bytes, max players, current round,
        /// round count, two zero bytes, build time as a whole-number int, credits per round, the
        /// goal percentage as a byte, the constant -9.81 as a float and four zero bytes.
        /// </summary>
        private void sendServerInfoToClients()
        {
            List<byte> byteArray = new List<byte>();
            byteArray.Add(128);
            byteArray.Add(6);
            byteArray.Add((byte)(currentMap >> 24));
            byteArray.Add((byte)(currentMap >> 16));
            byteArray.Add((byte)(currentMap >> 8));
            byteArray.Add((byte)(currentMap));

            byteArray.AddRange(BitConverter.GetBytes((UInt64)0));

            byteArray.Add(maxPlayers);
            byteArray.Add((byte)currentRound);
            byteArray.Add((byte)amountRounds);
            byteArray.Add((byte)0); //raceMode
            byteArray.Add((byte)0); //limit

            // The cast drops the fraction; 78 stays 78, and the rapid value 12,000,000 still fits
            // in an int.
            byteArray.AddRange(BitConverter.GetBytes((int)timeForBuilding));

            byteArray.AddRange(BitConverter.GetBytes(creditsPerRound));

            byteArray.Add((byte)percentInGoalStartTimer);

            byteArray.AddRange(BitConverter.GetBytes(-9.81f));

            var unused = BitConverter.GetBytes(0);
            byteArray.AddRange(unused);

            server.SendUdpAll(byteArray.ToArray());
        }
        /// <summary>
        /// For each connected player: its ID, a 4-byte big-endian length and its additional bytes.
        /// Sent reliably every 20 ticks.
        /// </summary>
        private void sendPlayerlist()
        {
            List<byte> playersBytes = new List<byte>();
            playersBytes.Add(128);
            playersBytes.Add(1);
            playersBytes.Add(254); /*Refreshed players command, list gets cleared and newly send starts on our side*/
            for (int i = 0; i < players.Length; i++)
            {
                if (connectedPlayers[i])
                {
                    playersBytes.Add(players[i].ID);
                    playersBytes.Add((byte)(players[i].AdditionalBytes.Length >> 24));
                    playersBytes.Add((byte)(players[i].AdditionalBytes.Length >> 16));
                    playersBytes.Add((byte)(players[i].AdditionalBytes.Length >> 8));
                    playersBytes.Add((byte)(players[i].AdditionalBytes.Length));
                    playersBytes.AddRange(players[i].AdditionalBytes);
                }
            }
            server.SendUdpRelAll(playersBytes.ToArray());
        }

        /// <summary>
        /// Broadcasts the state of the first connected slot whose ID matches, with three zero
        /// fields appended, and sends nothing if no slot matches.
        /// </summary>
        private void sendPositions(byte playerID)
        {
            List<byte> positionBytes = new List<byte>();
            positionBytes.Add(128);
            positionBytes.Add(7);
            for (int i = 0; i < players.Length; i++)
            {
                if (connectedPlayers[i] && players[i].ID == playerID)
                {
                    positionBytes.Add(players[i].ID);
                    positionBytes.AddRange(BitConverter.GetBytes(players[i].Position[0]));
                    positionBytes.AddRange(BitConverter.GetBytes(players[i].Position[1]));
                    positionBytes.AddRange(BitConverter.GetBytes(players[i].Position[2]));
                    positionBytes.AddRange(BitConverter.GetBytes(players[i].Rotation[0]));
                    positionBytes.AddRange(BitConverter.GetBytes(players[i].Rotation[1]));
                    positionBytes.AddRange(BitConverter.GetBytes(players[i].Rotation[2]));
                    positionBytes.AddRange(BitConverter.GetBytes(players[i].Velocity[0]));
                    positionBytes.AddRange(BitConverter.GetBytes(players[i].Velocity[1]));
                    positionBytes.AddRange(BitConverter.GetBytes(players[i].Velocity[2]));
                    positionBytes.AddRange(BitConverter.GetBytes(players[i].AngularVelocity[0]));
                    positionBytes.AddRange(BitConverter.GetBytes(players[i].AngularVelocity[1]));
                    positionBytes.AddRange(BitConverter.GetBytes(players[i].AngularVelocity[2]));

                    positionBytes.Add(0); //Is member of playground
                    positionBytes.AddRange(BitConverter.GetBytes(0f)); //Playground Seat X
                    positionBytes.AddRange(BitConverter.GetBytes(0f)); //Playground Seat Y
                    server.SendUdpAll(positionBytes.ToArray());
                    return;
                }
            }
        }

        /// <summary>
        /// Read every PRE_GAME tick; setting it to true freezes the ampel countdown until it is
        /// cleared again.
        /// </summary>
        public bool IsAmpelCounterHold
        {
            get { return ampelCounterIsHold; }
            set { ampelCounterIsHold = value; }
        }
        /// <summary>
        /// When set, the last ampel step uses timeForEachAmpelLight instead of a random delay.
        /// </summary>
        public bool IsAmpelTimeConstant { get; set; }

        private void sendPositions()
        {
            List<byte> positionBytes = new List<byte>();
            positionBytes.Add(128);
            positionBytes.Add(7);
            for (int i = 0; i < players.Length; i++)
            {
                if (connectedPlayers[i])
                {
                    positionBytes.Add(players[i].ID);
                    positionBytes.AddRange(BitConverter.GetBytes(players[i].Position[0]));
                    positionBytes.AddRange(BitConverter.GetBytes(players[i].Position[1]));
                    positionBytes.AddRange(BitConverter.GetBytes(players[i].Position[2]));
                    positionBytes.AddRange(BitConverter.GetBytes(players[i].Rotation[0]));
                    positionBytes.AddRange(BitConverter.GetBytes(players[i].Rotation[1]));
                    positionBytes.AddRange(BitConverter.GetBytes(players[i].Rotation[2]));
                    positionBytes.AddRange(BitConverter.GetBytes(players[i].Velocity[0]));
                    positionBytes.AddRange(BitConverter.GetBytes(players[i].Velocity[1]));
                    positionBytes.AddRange(BitConverter.GetBytes(players[i].Velocity[2]));
                    positionBytes.AddRange(BitConverter.GetBytes(players[i].AngularVelocity[0]));
                    positionBytes.AddRange(BitConverter.GetBytes(players[i].AngularVelocity[1]));
                    positionBytes.AddRange(BitConverter.GetBytes(players[i].AngularVelocity[2]));
                }
            }
            server.SendUdpAll(positionBytes.ToArray());
        }



        /// <summary>
        /// Counts only players flagged HasStartedRace, so players who joined after the race began
        /// neither block the end nor count toward the percentage. With nobody left racing,
        /// POST_GAME begins; otherwise the finishing countdown may start.
        /// </summary>
        private void checkAllPlayersInGoal()
        {
            var someoneStillRacing = false;
            int connectedPlayersCount = 0;
            int playersInGoalCount = 0;
            for (int i = 0; i < players.Length; i++)
            {
                if ((connectedPlayers[i]) && (!players[i].IsInGoal) && (players[i].HasStartedRace))
                {
                    someoneStillRacing = true;
                }
                if (connectedPlayers[i] && players[i].HasStartedRace)
                {
                    connectedPlayersCount++;
                }
                if (connectedPlayers[i] && players[i].HasStartedRace && players[i].IsInGoal)
                {
                    playersInGoalCount++;
                }
            }
            if (!someoneStillRacing)
            {
                ServerProgram.Write("All players are in goal");
                goToState(GameState.POST_GAME);
            }
            else
            {
                // For example, 2 of 4 racers in goal gives 50%, which meets the default 50 and
                // starts the 60 s countdown. The countdown starts only once, while it is not
                // already running. This branch is reached only when someone is still racing, so
                // the divisor is at least one.
                var newPlayersPercentage = ((float)playersInGoalCount / (float)connectedPlayersCount) * 100f;
                if (newPlayersPercentage >= percentInGoalStartTimer && !timeLeftToReachGoalActive)
                {
                    timeLeftToReachGoal = gameFinishGoalTimeLeft;
                    timeLeftToReachGoalActive = true;
                }
            }
        }

        /// <summary>
        /// Each remaining racer gets the surrender treatment: a race time of now plus 600 s and the
        /// lowest possible height.
        /// </summary>
        private void putAllPlayersInGoal()
        {
            for (int i = 0; i < players.Length; i++)
            {
                if ((connectedPlayers[i]) && (players[i].HasStartedRace) && (!players[i].IsInGoal))
                {
                    players[i].IsInGoal = true;
                    players[i].HeightInGoal = -100000f;
                    //add timepenalty
                    players[i].RaceTime = (((float)(DateTime.Now - raceStartTime).TotalSeconds) + 600f);
                }
            }
        }

        /// <summary>
        /// Returns true when no player is connected, since no slot can fail the check; the same
        /// holds for haveAllPlayersSentObstacles.
        /// </summary>
        private bool haveAllPlayersReceivedAllObstacles()
        {
            for (int i = 0; i < connectedPlayers.Length; i++)
            {
                if (connectedPlayers[i])
                {
                    if (!players[i].HasReceivedAllObstacles)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private bool haveAllPlayersSentObstacles()
        {
            for (int i = 0; i < connectedPlayers.Length; i++)
            {
                if (connectedPlayers[i])
                {
                    if (!players[i].GotObstacles)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Moves to ALL_READY once every connected player has set ready. It is called on every
        /// ready toggle and after a disconnect during BUILDING.
        /// </summary>
        private void checkAllPlayersReady()
        {
            var isEveryoneReady = true;
            for (int i = 0; i < players.Length; i++)
            {
                if (connectedPlayers[i] && (players[i].IsReady == false))
                {
                    isEveryoneReady = false;
                    break;
                }
            }
            if (isEveryoneReady)
            {
                goToState(GameState.ALL_READY);
            }
        }

        /// <summary>
        /// Runs the same entry actions as internal state changes.
        /// </summary>
        public void GoToState(GameState gameState)
        {
            goToState(gameState);
        }

        /// <summary>
        /// Marks every connected player as racing and jumps straight to PRE_GAME, skipping
        /// ALL_READY and the obstacle transfer. goToState resets the ampel values as well.
        /// </summary>
        public void ResetToStartWeeklyChallenge()
        {
            for (int i = 0; i < players.Length; i++)
            {
                if ((connectedPlayers[i]))
                {
                    players[i].HasStartedRace = true;
                }
            }



            timeLeftToReachGoalActive = false;
            ampelCountdown = timeBeforeAmpelStarts;
            ampelState = 0;
            goToState(GameState.PRE_GAME);
        }

        /// <summary>
        /// Sets the new state first, then runs its entry actions; the timer tick applies the
        /// state's per-tick work from the next tick on.
        /// </summary>
        private void goToState(GameState newState)
        {
            ServerProgram.Write("Changing state: [" + state.ToString() + "] -> [" + newState.ToString() + "]");
            state = newState;
            switch (state)
            {
                case GameState.BUILDING:
                    {
                        // Clears the remote lists from the last building phase and starts the
                        // build timer from timeForBuilding.
                        remoteObstacles.Clear();
                        remoteObstaclesPlayerOrigin.Clear();
                        remoteObstacles = new List<Obstacle>();
                        remoteObstaclesPlayerOrigin = new List<byte>();
                        buildTimeLeft = timeForBuilding;
                        // Moves the previous round's new points into each player's totals, so the
                        // points screen that comes before showed them separately.
                        sumUpPoints();
                        break;
                    }
                case GameState.ALL_READY:
                    {
                        //just a timeout
                        allReadyStateTimeout = 8f;

                        // With the default of 1 s this is 100 ticks.
                        countdownTillTransition = (int)(timeWhileAllReady * 100f);

                        //assign players teams
                        if (currentRound == 1)
                        {
                            assignTeams();

                            if (amountOfTeams > 1)
                            {
                                // With teams in round one, 5 s more are added, giving 600 ticks
                                // with the default.
                                countdownTillTransition = (int)((timeWhileAllReady + 5f) * 100f);
                            }
                        }

                        // Marks every player connected at this moment as racing. Players who join
                        // later stay outside the goal checks for this race.
                        for (int i = 0; i < players.Length; i++)
                        {
                            if ((connectedPlayers[i]))
                            {
                                players[i].HasStartedRace = true;
                            }
                        }

                        break;
                    }
                case GameState.TRANSITION_TO_START:
                    {
                        //just a timeout
                        transitionStartStateTimeout = 12f;

                        // Resets the sync counter so clients count from 0 for the new transfer.
                        obstaclesSyncCounter = 0;

                        // Clears submissions so that ALL_READY in the next round accepts a new set
                        // from each player.
                        for (int i = 0; i < players.Length; i++)
                        {
                            if ((connectedPlayers[i]))
                            {
                                players[i].GotObstacles = false;
                            }
                        }

                        preGameTransitionCounter = (timeForPregameTransition * 100);
                        break;
                    }
                case GameState.PRE_GAME:
                    {
                        // Stops any finishing countdown left from the previous race.
                        timeLeftToReachGoalActive = false;

                        ampelCountdown = timeBeforeAmpelStarts;
                        ampelState = 0;
                        break;
                    }
                case GameState.GAME:
                    {
                        timeLeftToReachGoalActive = false;
                        // Race times are measured from this moment, after the ampel sequence has
                        // finished.
                        raceStartTime = DateTime.Now;
                        // Resets per-race goal, ready, receipt and instance counts for each
                        // connected player.
                        for (int i = 0; i < players.Length; i++)
                        {
                            if ((connectedPlayers[i]))
                            {
                                players[i].IsInGoal = false;
                                players[i].IsReady = false;
                                players[i].HasReceivedAllObstacles = false;
                                players[i].DeadlyInstances = 0;
                                players[i].HelpfullInstances = 0;
                            }
                        }
                        break;
                    }
                case GameState.POST_GAME:
                    {
                        // The round counter rises here, before the points screen, which
                        // POINTS_SCREEN relies on when it compares against amountRounds.
                        currentRound++;
                        distributeRacePoints();
                        for (int i = 0; i < players.Length; i++)
                        {
                            if ((connectedPlayers[i]))
                            {
                                // Every connected player gains creditsPerRound, whether they raced
                                // or not.
                                players[i].BuildingCredits += creditsPerRound;
                            }
                        }
                        break;
                    }
                case GameState.POINTS_SCREEN:
                    {
                        // The points screen lasts 30 s, or 0.5 s on rapid servers; message 7 can
                        // set it to one second.
                        pointsScreenCounter = isCheatRapidServer ? 0.5f : 30f;
                        break;
                    }
                case GameState.PODEST:
                    {
                        podestScreenCounter = timeForPodest;
                        break;
                    }
                case GameState.MAP_VOTE:
                    {
                        mapVoteCounter = 10f;
                        int safeCounter = 0;
                        mapsToVote = new List<int>();
                        // Draws distinct random maps and retries duplicates by stepping i back.
                        // safeCounter counts every draw, so after 100 draws duplicates are
                        // accepted and the loop still ends.
                        for (int i = 0; i < mapVoteOptionsAmount; i++)
                        {
                            safeCounter++;
                            int newPotentialMapIndex = random.Next(0, amountOfMaps);
                            if (mapsToVote.Contains(newPotentialMapIndex) && safeCounter < 100)
                            {
                                i--;
                            }
                            else
                            {
                                mapsToVote.Add(newPotentialMapIndex);
                            }
                        }
                        // Clears every player's vote, since -1 means no vote.
                        for (int i = 0; i < connectedPlayers.Length; i++)
                        {
                            if ((connectedPlayers[i]))
                            {
                                players[i].MapVoteIndex = -1;
                            }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Puts everyone on team 0 when there are no teams. Otherwise it hands out team labels
        /// round-robin and then deals them to players at random. For example, 5 players and 2 teams
        /// give the labels [0,1,0,1,0], so three players land on team 0 and two on team 1, chosen
        /// at random.
        /// </summary>
        private void assignTeams()
        {
            ServerProgram.Write("Assigning teams. Amount: " + amountOfTeams);

            if (amountOfTeams <= 1)
            {
                for (int i = 0; i < players.Length; i++)
                {
                    if ((connectedPlayers[i]))
                    {
                        players[i].Team = 0;
                    }
                }
                return;
            }

            //determine how many players on each team left to right until full
            List<byte> teamStack = new List<byte>();
            int counter = 0;
            for (int i = 0; i < players.Length; i++)
            {
                if ((connectedPlayers[i]))
                {
                    teamStack.Add((byte)counter);
                    counter++;
                    counter %= amountOfTeams;
                }
            }

            //randomly assign teams
            for (int i = 0; i < players.Length; i++)
            {
                if ((connectedPlayers[i]))
                {
                    int randomIndexInStack = random.Next(0, teamStack.Count);

                    var t = teamStack[randomIndexInStack];
                    players[i].Team = t;
                    teamStack.RemoveAt(randomIndexInStack);
                }
            }
        }

        /// <summary>
        /// Puts a newcomer on a random team that has fewer members than the largest one, or on any
        /// team if all are equal. For example, counts [3,2,2] leave teams 1 and 2 as candidates.
        /// Each connected player's Team must be below amountOfTeams for the counting to index
        /// correctly.
        /// </summary>
        private void assignNewPlayerTeam(byte playerID)
        {
            if (amountOfTeams <= 1)
            {
                players[playerID].Team = 0;
                return;
            }

            int maximumTeamMemberAmount = 0;
            int[] playersInTeams = new int[amountOfTeams];
            for (int i = 0; i < players.Length; i++)
            {
                if (connectedPlayers[i])
                {
                    playersInTeams[players[i].Team]++;
                }
            }

            for (int i = 0; i < playersInTeams.Length; i++)
            {
                if (playersInTeams[i] > maximumTeamMemberAmount)
                {
                    maximumTeamMemberAmount = playersInTeams[i];
                }
            }

            List<int> possibleTeams = new List<int>();
            for (int i = 0; i < playersInTeams.Length; i++)
            {
                if (playersInTeams[i] < maximumTeamMemberAmount)
                {
                    possibleTeams.Add(i);
                }
            }
            if (possibleTeams.Count > 0)
            {
                int rndmTeamIndex = random.Next(0, possibleTeams.Count);
                players[playerID].Team = (byte)possibleTeams[rndmTeamIndex];
            }
            else
            {
                int rndmTeamIndex = random.Next(0, amountOfTeams);
                players[playerID].Team = (byte)rndmTeamIndex;
            }


        }

        /// <summary>
        /// Adds point entries to each finisher's NewPoints list: 0 per finish-rank point, 1 per
        /// height point, 2 per helpful point and 3 per deadly point. With two or more teams, every
        /// amount is scaled by a factor that balances team sizes.
        /// </summary>
        private void distributeRacePoints()
        {
            List<float> teamPointMultiplers = new List<float>();
            float globalPointMultiplier = 1;

            if (amountOfTeams >= 2)
            {
                // Example: 5 players in 2 teams of 3 and 2 give an average of 2.5 and a global
                // factor of 0.4. The team factors are 3/3 = 1 and 3/2 = 1.5, so members of the
                // larger team get 0.4 and members of the smaller one get 0.6.
                float averagePlayerAmount = (float)getPlayerAmount() / (float)amountOfTeams;
                globalPointMultiplier = 1 / (averagePlayerAmount);

                int[] playersInTeams = new int[amountOfTeams];
                for (int i = 0; i < playersInTeams.Length; i++)
                {
                    playersInTeams[i] = 0;
                }
                for (int i = 0; i < players.Length; i++)
                {
                    if (connectedPlayers[i])
                    {
                        playersInTeams[players[i].Team]++;
                    }
                }
                int maxTeamPlayers = 0;
                for (int i = 0; i < playersInTeams.Length; i++)
                {
                    if (playersInTeams[i] > maxTeamPlayers)
                    {
                        maxTeamPlayers = playersInTeams[i];
                    }
                }
                for (int i = 0; i < playersInTeams.Length; i++)
                {
                    // A team's factor is the largest team size divided by its own size, so smaller
                    // teams get a larger share per member.
                    teamPointMultiplers.Add(((float)maxTeamPlayers) / ((float)playersInTeams[i]));
                }
            }


            for (int i = 0; i < players.Length; i++)
            {
                if (connectedPlayers[i] && players[i].IsInGoal)
                {
                    float pointTeamMultiplier = 1f;
                    if (amountOfTeams >= 2)
                    {
                        pointTeamMultiplier = globalPointMultiplier * teamPointMultiplers[players[i].Team];
                    }
                    //Race time based points
                    float racetime = players[i].RaceTime;
                    // Rank is one plus the number of other finishers with a strictly lower time,
                    // so equal times share a rank.
                    int RaceTimeComparePoints = 0;
                    for (int j = 0; j < players.Length; j++)
                    {
                        //PlayerHasFinished
                        if ((i != j) && (connectedPlayers[j] && players[j].IsInGoal && players[j].RaceTime < racetime)) //i won't compare myself and others compare to me
                        {
                            RaceTimeComparePoints++;
                        }
                    }
                    // Adding 1 before the truncation means that a product of 0 still yields one
                    // finish entry.
                    int finishPoints = (int)((RaceResults.PointsForFinishPosition(RaceTimeComparePoints + 1) * pointTeamMultiplier) + 1f);
                    for (int p = 0; p < finishPoints; p++)
                    {
                        players[i].NewPoints.Add(0);
                    }

                    //Height points
                    float height = players[i].HeightInGoal;
                    int heightComparePoints = 0;
                    for (int j = 0; j < players.Length; j++)
                    {
                        // Height ranking works the same way, except a greater height is better.
                        if ((i != j) && (connectedPlayers[j] && players[j].IsInGoal && players[j].HeightInGoal > height)) //more height = better = more points
                        {
                            heightComparePoints++;
                        }
                    }
                    int heightPoints = (int)((RaceResults.PointsForHeightsInGoal(heightComparePoints + 1) * pointTeamMultiplier) + 1f);
                    for (int p = 0; p < heightPoints; p++)
                    {
                        players[i].NewPoints.Add(1);
                    }

                    //Helpfull
                    int helpfullPlayersInGoalAmount = 0;
                    int helpfullTotalObjectsAmount = 0;
                    for (int j = 0; j < players.Length; j++)
                    {
                        if (connectedPlayers[j] && players[j].IsInGoal)
                        {
                            helpfullPlayersInGoalAmount++;
                            helpfullTotalObjectsAmount += players[j].HelpfullInstances;
                        }
                    }
                    if (helpfullTotalObjectsAmount > 0)
                    {
                        // A player's share of all helpful instances among finishers, times the
                        // table value for that many finishers, rounded by adding 0.499, then
                        // scaled. For example, if the table gave 10 and the player had 2 of 8
                        // instances: 2.5 + 0.499 = 2.999, times a factor of 1 truncates to 2.
                        int helpfullPointsForPlayer = (int)(((((float)(players[i].HelpfullInstances) / (float)helpfullTotalObjectsAmount) * RaceResults.PointsForHelpfulls(helpfullPlayersInGoalAmount)) + 0.499f) * pointTeamMultiplier);
                        // Never awards more helpful points than there are helpful instances in
                        // total; the deadly points below are capped the same way.
                        if (helpfullPointsForPlayer > helpfullTotalObjectsAmount)
                        {
                            helpfullPointsForPlayer = helpfullTotalObjectsAmount;
                        }
                        for (int p = 0; p < helpfullPointsForPlayer; p++)
                        {
                            players[i].NewPoints.Add(2/*Helpfull*/);
                        }
                        ServerProgram.Write("Helpfull Points [" + i + "]: " + helpfullPointsForPlayer);
                    }

                    //Deadlies
                    int deadliesTotalObjectsAmount = 0;
                    for (int j = 0; j < players.Length; j++)
                    {
                        if (connectedPlayers[j] && players[j].IsInGoal)
                        {
                            deadliesTotalObjectsAmount += players[j].DeadlyInstances;
                        }
                    }
                    if (deadliesTotalObjectsAmount > 0)
                    {
                        // Deadly points use the same share-and-round formula over deadly
                        // instances, with the finisher count from the helpful loop above.
                        int deadliesPointsForPlayer = (int)(((((float)(players[i].DeadlyInstances) / (float)deadliesTotalObjectsAmount) * RaceResults.PointsForDeadlies(helpfullPlayersInGoalAmount)) + 0.499f) * pointTeamMultiplier);
                        if (deadliesPointsForPlayer > deadliesTotalObjectsAmount)
                        {
                            deadliesPointsForPlayer = deadliesTotalObjectsAmount;
                        }
                        for (int p = 0; p < deadliesPointsForPlayer; p++)
                        {
                            players[i].NewPoints.Add(3/*deadly*/);
                        }
                        ServerProgram.Write("Deadly Points [" + i + "]: " + deadliesPointsForPlayer);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the new points to the totals and starts a fresh list, leaving TotalPoints as the
        /// record across rounds until ResetServer clears it.
        /// </summary>
        private void sumUpPoints()
        {
            for (int i = 0; i < players.Length; i++)
            {
                if ((connectedPlayers[i]))
                {
                    players[i].TotalPoints.AddRange(players[i].NewPoints);
                    players[i].NewPoints = new List<int>();
                }
            }
        }

        /// <summary>
        /// Counts the votes per option and takes the highest. Because the comparison is &gt;=, a
        /// tie goes to the later option. For example, votes [2,2,0] pick option 1, and no votes at
        /// all pick the last option.
        /// </summary>
        private void switchToVotedMap()
        {
            int[] voteLevels = new int[mapsToVote.Count];

            for (int i = 0; i < voteLevels.Length; i++)
            {
                voteLevels[i] = 0;
            }

            //determine winner
            for (int i = 0; i < players.Length; i++)
            {
                if (connectedPlayers[i])
                {
                    if (players[i].MapVoteIndex != -1)
                    {
                        voteLevels[players[i].MapVoteIndex]++;
                    }
                }
            }

            //find winner
            int currentWinningAmount = 0;
            int currentWinningIndex = 0;

            for (int i = 0; i < voteLevels.Length; i++)
            {
                if (voteLevels[i] >= currentWinningAmount)
                {
                    currentWinningAmount = voteLevels[i];
                    currentWinningIndex = i;
                }
            }

            int voteLevelWonMap = mapsToVote[currentWinningIndex];
            //switch map
            SetMap(voteLevelWonMap);
        }

        /// <summary>
        /// Opens a teams-mode vote regardless of round or player count. Like the automatic vote, it
        /// is timed and closed by handleTeamsModeVote, which runs only during BUILDING.
        /// </summary>
        public void InitTeamsModeVoteExtern()
        {
            teamVoteState = TeamVoteState.VOTING_TEAM_MODE;
            teamsVotingTimeLeft = timeForTeamsModeVote;
        }

        /// <summary>
        /// In round one, once at least four players are connected, a vote opens automatically; this
        /// happens once per reset. When the time runs out the vote closes, and teams are used only
        /// if right has strictly more votes than left.
        /// </summary>
        private void handleTeamsModeVote(float passedTime)
        {
            if (currentRound == 1 && !wasTeamsVotedYet && teamVoteState == TeamVoteState.NO_VOTE)
            {
                if (getPlayerAmount() >= 4)
                {
                    teamVoteState = TeamVoteState.VOTING_TEAM_MODE;
                    teamsVotingTimeLeft = timeForTeamsModeVote;
                }
            }

            if (teamVoteState == TeamVoteState.VOTING_TEAM_MODE)
            {
                teamsVotingTimeLeft -= passedTime;
                if (teamsVotingTimeLeft <= 0f)
                {
                    teamsVotingTimeLeft = 0f;
                    wasTeamsVotedYet = true;
                    teamVoteState = TeamVoteState.NO_VOTE;

                    // A tie or no votes at all keeps the game without teams.
                    bool chooseTeams = teamsModeVotesRight.Count > teamsModeVotesLeft.Count;
                    ServerProgram.Write("Voting result: " + teamsModeVotesLeft.Count + " to " + teamsModeVotesRight.Count);

                    if (!chooseTeams)
                    {
                        SetTeams(0);
                    }
                    else
                    {
                        // The number of teams then depends on how many players are connected when
                        // the vote closes.
                        SetTeams(TeamDistributions.GetAmountOfTeams(getPlayerAmount()));
                    }
                    // Clears the vote lists so the next vote starts from zero.
                    teamsModeVotesLeft = new List<byte>();
                    teamsModeVotesRight = new List<byte>();
                }
            }

        }

        private void sendPlayerRacePoints()
        {
            List<byte> playersBytes = new List<byte>();
            playersBytes.Add(128);
            playersBytes.Add(12);
            for (int i = 0; i < players.Length; i++)
            {
                if (connectedPlayers[i])
                {
                    playersBytes.Add(players[i].ID);

                    playersBytes.Add((byte)(players[i].RacePoints >> 24));
                    playersBytes.Add((byte)(players[i].RacePoints >> 16));
                    playersBytes.Add((byte)(players[i].RacePoints >> 8));
                    playersBytes.Add((byte)(players[i].RacePoints));
                }
            }
            if (playersBytes.Count > 2)
            {
                server.SendUdpAll(playersBytes.ToArray());
            }
        }

        /// <summary>
        /// The option count followed by each map index as 4 bytes in BitConverter order, sent
        /// reliably.
        /// </summary>
        private void sendMapVoteOptions()
        {
            List<byte> byteArray = new List<byte>();
            byteArray.Add(128);
            byteArray.Add(19);

            byteArray.Add((byte)mapsToVote.Count);

            for (int i = 0; i < mapsToVote.Count; i++)
            {
                byteArray.AddRange(BitConverter.GetBytes(mapsToVote[i]));
            }

            server.SendUdpRelAll(byteArray.ToArray());
        }

        private void sendCurrentWeather()
        {
            List<byte> byteArray = new List<byte>();
            byteArray.Add(128);
            byteArray.Add(23);

            byteArray.Add(currentWeather);
            byteArray.Add(weatherRandomByte);

            server.SendUdpAll(byteArray.ToArray());
        }

        /// <summary>
        /// One byte per option with its current vote count, in mapsToVote order, sent reliably.
        /// </summary>
        private void sendMapVotesCount()
        {
            List<byte> byteArray = new List<byte>();
            byteArray.Add(128);
            byteArray.Add(20);

            int[] voteLevels = new int[mapsToVote.Count];

            for (int i = 0; i < voteLevels.Length; i++)
            {
                voteLevels[i] = 0;
            }

            //determine amounts
            for (int i = 0; i < players.Length; i++)
            {
                if (connectedPlayers[i])
                {
                    if (players[i].MapVoteIndex != -1)
                    {
                        voteLevels[players[i].MapVoteIndex]++;
                    }
                }
            }

            for (int i = 0; i < voteLevels.Length; i++)
            {
                byteArray.Add((byte)voteLevels[i]);
            }

            server.SendUdpRelAll(byteArray.ToArray());
        }

        /// <summary>
        /// A float with the time left in the podest or map-vote phase.
        /// </summary>
        private void sendTimeLeft(float timeLeft)
        {
            List<byte> byteArray = new List<byte>();
            byteArray.Add(128);
            byteArray.Add(18);

            byteArray.AddRange(BitConverter.GetBytes(timeLeft));

            server.SendUdpAll(byteArray.ToArray());
        }


        /// <summary>
        /// Run-length encodes each player's points: its ID, then (category, count) pairs for
        /// TotalPoints, the marker 254, then pairs for NewPoints, then 255. For example, totals
        /// [0,0,1,2,2,2] become 0,2, 1,1, 2,3.
        /// </summary>
        private void sendAllPoints()
        {
            List<byte> byteArray = new List<byte>();
            byteArray.Add(128);
            byteArray.Add(14);
            for (int i = 0; i < players.Length; i++)
            {
                if (connectedPlayers[i])
                {
                    byteArray.Add(players[i].ID);
                    int j = 0;
                    while (j < players[i].TotalPoints.Count)
                    {
                        int number = players[i].TotalPoints[j];
                        byteArray.Add((byte)number);

                        int howMany = 0;
                        for (; j < players[i].TotalPoints.Count && players[i].TotalPoints[j] == number; j++)
                        {
                            howMany++;
                        }
                        byteArray.Add((byte)howMany);
                    }
                    byteArray.Add((byte)(254));
                    j = 0;
                    while (j < players[i].NewPoints.Count)
                    {
                        int number = players[i].NewPoints[j];
                        byteArray.Add((byte)number);

                        int howMany = 0;
                        for (; j < players[i].NewPoints.Count && players[i].NewPoints[j] == number; j++)
                        {
                            howMany++;
                        }
                        byteArray.Add((byte)howMany);
                    }
                    byteArray.Add((byte)(255));
                }
            }
            if (byteArray.Count > 2)
            {
                server.SendUdpAll(byteArray.ToArray());
            }
        }

        /// <summary>
        /// Called once per 100 ticks with 1 s, so clientTimeout counts seconds of silence.
        /// </summary>
        private void tickPlayersWatchdog(float elapsedTime)
        {
            for (int i = 0; i < players.Length; i++)
            {
                if (connectedPlayers[i])
                {
                    players[i].NoMessageFor += elapsedTime;
                    // A tutorial server quits when its last player goes, which in process would end
                    // the game, so its one player is left to the scene that ends it.
                    if (!isTutorialServer && players[i].NoMessageFor >= clientTimeout)
                    {
                        // Disconnecting during the loop is fine here, because the slot is cleared
                        // and the loop moves on to the next index.
                        disconnectPlayer((byte)i);
                    }
                }
            }
        }

        /// <summary>
        /// Frees the slot. If nobody is left, the game resets, or the process exits on a tutorial
        /// server. Otherwise the ready or goal check runs again so the departed player cannot hold
        /// up the state.
        /// </summary>
        private void disconnectPlayer(byte id)
        {
            ServerProgram.Write("Disconnected player [" + id + "]");
            connectedPlayers[id] = false;
            players[id] = null;
            if (getPlayerAmount() == 0)
            {
                if (isTutorialServer)
                {
                    // Ends the whole process with exit code 0.
                    Environment.Exit(0);
                }

                ServerProgram.Write("Resettings server, no players");
                ResetServer();
            }
            else
            {
                if (state == GameState.BUILDING)
                {
                    checkAllPlayersReady();
                }
                else if (state == GameState.GAME)
                {
                    checkAllPlayersInGoal();
                }
            }
        }

        private bool isTutorialServer;

        /// <summary>
        /// Lists each connected slot with the length of its additional bytes, one per line, or a
        /// fixed line when the server is empty.
        /// </summary>
        public string ConnectedPlayers
        {
            get
            {
                var result = "";
                for (int i = 0; i < connectedPlayers.Length; i++)
                {
                    if (connectedPlayers[i])
                    {
                        result += "  [" + i + "] " + players[i].AdditionalBytes.Length + "\n";
                    }
                }
                if (result.Length == 0)
                {
                    result = "  No players connected\n";
                }
                return result;
            }
        }



        /// <summary>
        /// Returns to round one of BUILDING. It empties every obstacle list and streams empty
        /// obstacle chunks for 3 s, clears the teams vote, puts everyone on team 0 while keeping
        /// the chosen team count, picks a map and clears points and credits. It sets state directly
        /// and does not run goToState's entry actions.
        /// </summary>
        public void ResetServer()
        {
            //clear all obstacles in list
            obstacles.Clear();
            obstacles = new List<Obstacle>();
            remoteObstacles.Clear();
            remoteObstaclesPlayerOrigin.Clear();
            remoteObstacles = new List<Obstacle>();
            remoteObstaclesPlayerOrigin = new List<byte>();
            destroyedObstacleInstIDs.Clear();
            destroyedObstacleInstIDs = new List<int>();
            // Obstacle chunks are broadcast for the next 3 s even though the lists are now empty.
            sendObstaclesFor = 3f;

            state = GameState.BUILDING;
            // Rapid servers get their full build time here; otherwise the value is 0 until the
            // next entry to BUILDING through goToState.
            buildTimeLeft = isCheatRapidServer ? timeForBuilding : 0;
            currentRound = 1;

            //clear testing votes
            wasTeamsVotedYet = false;
            teamsModeVotesLeft = new List<byte>();
            teamsModeVotesRight = new List<byte>();

            //reset team assigns
            ServerProgram.Write("Resettings teams...");
            // Assigning with a count of 0 puts every connected player on team 0; the saved count
            // is restored afterwards for later assignments.
            int prepT = amountOfTeams;
            amountOfTeams = 0;
            assignTeams();
            amountOfTeams = prepT;

            //assign new map
            if (!ServerInfo.ImitServerDontSetMap)
            {
                // Tutorial servers use map -2; others get a random map. When ServerInfo asks to
                // keep its map, that map is used once and the flag is cleared.
                if (isTutorialServer)
                {
                    SetMap(-2);
                }
                else
                {
                    SetMap(random.Next(0, amountOfMaps));
                }
            }
            else
            {
                SetMap(ServerInfo.CurrentMap);
                ServerInfo.ImitServerDontSetMap = false;
            }

            // Applies to every non-null slot. Credits restart at creditsPerRound on rapid servers
            // and at 0 otherwise.
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null)
                {
                    players[i].TotalPoints = new List<int>();
                    players[i].NewPoints = new List<int>();
                    players[i].RacePoints = 0;
                    players[i].BuildingCredits = (isCheatRapidServer ? creditsPerRound : 0);
                }
            }
        }

        private Player getPlayerByID(byte id)
        {
            return players[id];
        }

        /// <summary>
        /// Counts connected slots by scanning all 256 flags.
        /// </summary>
        private int getPlayerAmount()
        {
            int result = 0;
            for (int i = 0; i < connectedPlayers.Length; i++)
            {
                if (connectedPlayers[i])
                {
                    result++;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the lowest free slot. Joins are capped by maxPlayers, far below 256, so a free
        /// slot exists whenever this is called.
        /// </summary>
        private byte getNextFreeID()
        {
            for (int i = 0; i < connectedPlayers.Length; i++)
            {
                if (!connectedPlayers[i])
                {
                    return (byte)i;
                }
            }
            return 255; //should never happen
        }

        /// <summary>
        /// Takes effect on the next sendRemoteObstacles call; stored remote obstacles are kept
        /// either way.
        /// </summary>
        public void SetVisibleBuilding(bool visibleBuilding)
        {
            this.visibleBuilding = visibleBuilding;
            ServerProgram.Write("Visible building " + (visibleBuilding ? "enabled" : "disabled"));
        }

        /// <summary>
        /// Values of 1 or less mean no teams. Players keep their current teams until the next
        /// assignment.
        /// </summary>
        public void SetTeams(int teamsAmount)
        {
            this.amountOfTeams = teamsAmount;
            ServerProgram.Write("Teams set to: " + (teamsAmount <= 1 ? "No teams" : this.amountOfTeams + " teams"));
        }

        /// <summary>
        /// Also draws new weather: Next's upper bound is exclusive, so the weather is 0 to
        /// amountOfWeathers - 1 and the random byte is 0 to 254.
        /// </summary>
        public void SetMap(int mapIndex)
        {
            currentMap = mapIndex;
            currentWeather = (byte)random.Next(0, amountOfWeathers);
            weatherRandomByte = (byte)random.Next(0, 255);
        }

        /// <summary>
        /// Takes effect at the next POINTS_SCREEN check, which compares it with the already
        /// incremented currentRound.
        /// </summary>
        public void SetAmountOfRounds(int roundsAmount)
        {
            this.amountRounds = roundsAmount;
        }
    }
}
