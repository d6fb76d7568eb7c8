using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using TMPro;

/// <summary>
/// Script, welches für die Bewegung der Kamera zuständig ist. Verschiedene Kameramodis können über einen enum festgelegt werden.
/// </summary>
public class CameraMovement : MonoBehaviour
{

    // Referenzen
    [SerializeField]
    private AnimationCurve specFlyToCurve; // Animationskurve
    [Header("References")]
    [SerializeField]
    private Transform player; // Referenz zum Transform des Spielers
    public Transform ReferencePlayerTransform
    {
        get { return player; }
        set { player = value; }
    }
    private PlayerCheckpointManager playerCheckpointManager; // Checkpoint Manager des Spielers
    private Rigidbody playerRig; // Rigidbody des Spielers
    [SerializeField]
    private Transform followMapSline; // Die Referenz zum Map-Spline
    public Transform ReferenceFollowMapSpline
    {
        get { return followMapSline; }
        set { followMapSline = value; }
    }
    [SerializeField]
    private Transform followMapSplineLookat; // Die Referenz zum Map-Spline
    public Transform ReferenceFollowMapSplineLookat
    {
        get { return followMapSplineLookat; }
        set { followMapSplineLookat = value; }
    }
    [SerializeField] TextMeshPro spectatingPlayerNameText; // Text für zuschauenden Spieler
    [SerializeField] ElvizoAnim animSpectate; // Animation der Spectator-Text
    [SerializeField] Transform animSpectatePosVisible; // Sichtbare Position der Spectator-Text
    [SerializeField] Transform animSpectatePosInvisible; // Versteckte Position der Spectator-Text
    private PlayersManager playersManager; // Spielermanager
    private ChatManager chatManager; // Chatmanager
    private SplitscreenManager splitscreenManager; // Splitscreenmanager
    private Network network; // Netzwerkreferenz
    private Camera camera; // Referenz zur Kamera
    private PlayerMovement playerMovement; // Bewegung des Spielers
    private ElvizoInputManager inputManager; // InputManager

    /// <summary>
    /// Autonome Bewegung für die Kameragravitation
    /// </summary>
    private Vector3 lookDirection; // Autonome Bewegung der Kamera in grade mit Gravitation
    private float gravityDegree = 0; // Schwankungswert mit Gravitation, Float für die Berechnung
    private float currentDegreeTurn = 0; // Änderung des Schwankungswert, Float für die Berechnung

    /// <summary>
    /// Drehung, um auf einen Spieler zu  schauen
    /// </summary>
    private float currentDegreeTurnX = 0; // Änderung des X-Achse, um auf einen Spieler zu schauen
    /// <summary>
    /// This is only updated by checkObjectsBlockingView, which runs in PLAYER_FOLLOW. In other
    /// modes it keeps its last value.
    /// </summary>
    public bool IsCameraNotOcluded { get; protected set; } = false;

    /// <summary>
    /// Spectator-Mode
    /// </summary>
    private int spectatePlayerIndex; // Kamera im Zuschauenmodus: Welcher Spieler soll angesehen werden?
    private DynamicObjects mapDynamicObjects; // Dynamische Objekte der Map

    /// <summary>
    /// Freie Spectator-Cam
    /// </summary>
    private FirstPersonCamera freeSpecCam; // Freie Zuschauerkamera
    /// <summary>
    /// Highlights-Modus
    /// </summary>
    private float highlightsCamYRot = 0; // Y-Rotation während der Highlightsphase
    private float highlightsCamYRotDest = 0; // Y-Rotation (Ziel) während der Highlightsphase

    public HighlightsPlayer[] HighlightsPlayersToFollow { get; set; } = new HighlightsPlayer[0];

    /// <summary>
    /// Self-Goal-Mode
    /// </summary>
    private float watchSelfGoalFor = 0; // Wie lange betrachtet der Spieler seinen Torwritt?
    private Vector3 selfGoalDestPos = Vector3.zero; // Zielposition der Kamera im Self-Goal-Modus


    /// <summary>
    /// Andere
    /// </summary>
    private float watchDeadPlayerFor = 0; // Wie lange betrachtet der Spieler noch den leeren Platz eines toten Spielers?

    private Transform podestSpawnPos; // Die Referenz des Spawns im Podest-Modus
    private CameraMode cameraMode = CameraMode.SPLINE_FOLLOW; // Der aktuelle Kameramodus

    /// <summary>
    /// Activating the camera resets its local pose under the parent. Deactivating it leaves the
    /// pose unchanged.
    /// </summary>
    public bool IsActive { get { return isActive; } set { isActive = value; if (isActive) { transform.localPosition = Vector3.zero; transform.localRotation = Quaternion.identity; } } }
    private bool isActive = true; // Kamera ist in Benutzung

    /// <summary>
    /// Eine handvoll von Werten zur Optimierung:
    /// </summary>
    [Header("Settings")]
    [SerializeField] float factorVelocitySteer = 1; // Relevant: Wie stark beeinflusst die Kamera die Steuerung des Spielers?
    [SerializeField] float speedCapVelocitySteer = 20; // Relevant: Wie schnell muss der Spieler sein, dass die Kamera uneingeschränkt in grade und instrumentarisch mit der Steuerung des Spielers reagieren kann?
    [SerializeField] float speedInYMinVelocitySteer = 2; // Die Kamera verändert sich wenn nur der Geschwindigkeitswert in Y ungemein 0 ist;  Relevant: Wie wie stark darf der Spieler in Y-Richtung schwanken, dass keine Kamerabewegung zur Gradeausrichtung passiert?

    [SerializeField] float camTurnSpeed = 2; // Relevant: Wie schnell dreht sich die Kamera, wenn die Maus bewegt wird?
    [SerializeField][Range(0, 1)] float camTurnSpeedLerp = 0.3f; // Relevant: Wie schnell passt sich die Kamera dem Ziel an? (Smoothness)
    [SerializeField] [Range(0, 1)] float camGravTurnSpeed = 2; // Relevant: Wie schnell dreht sich die Kamera um die horizontale Achse (in Grad), wenn der Spieler sich in Y-Richtung bewegt?
    [SerializeField] [Range(0, 1)] float lerpSpeed = 0.5f; // Relevant: Die langsamkeit der Interpolation der Spielerbewegung zur Kamerabewegung (geringere Werte sind smoother aber schneller)
    [SerializeField] [Range(0, 1)] float lerpSpeedDeadPlayer = 0.5f; // Relevant: Die langsamkeit der Interpolation der Spielerbewegung zur Kamerabewegung (geringere Werte sind smoother aber schneller)
    [SerializeField] public Vector3 offset = new Vector3(0, 2.1f, -6.6f); // Die maximale Abhebung von der Spielerposition
    [SerializeField] public Vector3 offsetPodest = new Vector3(0, 2.1f, -6.6f);
    [SerializeField] public float podestXTilt = 10;

    [SerializeField] float timeWatchingSelfGoal = 4f; // Den eigenen Treffer kurz angucken
    [SerializeField] float selfGoalDestOffset = 4f;

    /// <summary>
    /// Lerp-Smooth-Damp
    /// </summary>
    private Vector3 trackedCamVelocity = Vector3.zero; // Die Kameravelocity wird von der LerpSmooth-Damp benutzt
    private Vector3 trackedCamOldPos = Vector3.zero; // Alte Kameraposition vor der Bewegung
    [SerializeField] float selfGoalSmoothTime = 1; // Die Geschwindigkeit der LerpSmooth-Damp Kamera
    [SerializeField] float selfGoalMaxSpeed = 10; // Obergrenze der Geschwindigkeit der LerpSmooth-Damp Kamera


    /// <summary>
    /// Drehung, um auf einen toten Spieler zu  schauen
    /// </summary>
    /// 
    private Vector3 deadPlayerDestPos = Vector3.zero;

    /// <summary>
    /// Spec Cam
    /// </summary>
    /// 
    [Header("Spec Cam")]
    [SerializeField] private float specRotateSpeed = 60; // Rotate-Geschwindigkeit der Spectator-Cam
    [SerializeField] private float specMoveSpeed = 10; // Bewegungsgeschwindigkeit der Spectator-Cam
    [SerializeField] private float specMoveSpeedFast = 20; // Bewegungsgeschwindigkeit der Spectator-Cam, wenn Shift gedrückt wird

    /// <summary>
    /// Effekte
    /// </summary>
    private List<Obstacle> curSemiTransObstacles = new List<Obstacle>(); // Referenzen zu halbtransparenten Cube-Objekten
    private List<Transform> curSemiTransMapElsTransforms = new List<Transform>(); // Referenzen zu halbtransparenten Map-Objekten

    /// <summary>
    /// Settings Spline
    /// </summary>
    [Space]
    [SerializeField][Header("Settings Spline")] float splineLerpSpeed = 0.5f; // Relevant: Die langsamkeit der Interpolation der Spielerbewegung zur Kamerabewegung (geringere Werte sind smoother aber schneller)


    /// <summary>
    /// Highlight-Kamera Settings
    /// </summary>
    [Header("Highlights")]
    [SerializeField] float highlightsCamDistanceFactor = 1; // Relevant: Wie weit zoomt die Kamera raus? 1 = linearer Anteil von Geschwindigkeit auf Kameradistanz
    [SerializeField] float highlightsYRotLerpSpeed = 1; // Relevant: Wie schnell dreht die Kamera nach dem Spieler?
    [SerializeField] float highlightsConstantHeight = 0.45f; // Relevant: Wie hoch fliegt die Kamera im Highlightsmodus?
    [SerializeField] float highlightsMoveLerpSpeed = 0.1f; // Relevant: Bei einem kleineren Wert bewegt sich die Kamera glatter auf den Spieler zu
    [SerializeField] float highlightsLookLerpSpeed = 2f; // Relevant: Bei einem kleineren Wert dreht sich die Kamera glatter zum Spieler
    [SerializeField] float highlightsPlayersBetweenDistanceFactor = 1f; // Distanz Verstaerkungs-Faktor wenn 2 Spieler verfolgt werden
    private Vector2 highlightsFlatOffset = new Vector2(1, 0); // Relevant: Auf welcher horiztonalen Position ist die Kamera abgestellt?
    private Vector3 highlightsLookDirection = new Vector3(1, 0, 0); // Relevant: In welche Richtung dreht sich die Kamera?

    public event CameraModeChange cameraModeChanged;
    public delegate void CameraModeChange(CameraMode oldMode, CameraMode newMode);

    /// <summary>
    /// Kameramode Property, der Updatet einige Werte
    /// </summary>
    public CameraMode Mode
    {
        get
        {
            return cameraMode;
        }
        set {
            CameraMode oldMode = cameraMode;
            cameraMode = value;
            if (cameraMode == CameraMode.WATCH_DEAD_PLAYER) {
                // The target sits 2.5 units behind the camera and is captured once, at the moment
                // the mode is set.
                deadPlayerDestPos = -transform.forward * 2.5f + transform.position;
                // The timer restarts every time this mode is assigned, even when it is already
                // active.
                watchDeadPlayerFor = WatchDeadPlayerTime;
            }

            // Spectator-Text je nach Kameramodus an- und ausschalten
            if (cameraMode == CameraMode.SPECTATE || cameraMode == CameraMode.FREE_SPECTATE)
            {
                // Kamera wird auf die sichtbare Position der Spectator-Text animiert
                animSpectate.Position = animSpectatePosVisible.position;
                animSpectate.Visible = true;
            }
            else
            {
                // Text ist unsichtbar
                spectatingPlayerNameText.text = "";
                // Kamera bewegt sich auf die unsichtbare Position
                animSpectate.Position = animSpectatePosInvisible.position;
            }

            // The parent is moved onto the camera and the camera is zeroed locally, so the free
            // camera starts exactly at the current view. Only the yaw is kept, which leaves the
            // rig level.
            if (cameraMode == CameraMode.FREE_SPECTATE) // Kamera ist bald frei im annehmen von Eingaben im FreeSpec-Modus
            {
                // Setze Position und Rotation synchron zu der räumlichen Activity
                transform.parent.position = transform.position;
                transform.parent.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);
                transform.localPosition = Vector3.zero;
                transform.localRotation = Quaternion.identity;

            }
            else
            {
                // Nehme die Kamera aus der räumlichen Activity
                freeSpecCam.Exit();
                // Any pitch or roll left on the parent by the free camera is cleared when another
                // mode is set.
                transform.parent.localRotation = Quaternion.identity;
            }

            // Spawn im Podest setzen
            if (cameraMode == CameraMode.PODEST)
            {
                MapsManager mapsManager = FindObjectOfType<MapsManager>();
                podestSpawnPos = mapsManager.Map.PodestSpawn;
            }

            // Position im Self-Goal-Modus setzen
            if (cameraMode == CameraMode.SELF_GOAL_CAM)
            {
                // Init
                if (oldMode == CameraMode.SPLINE_FOLLOW)
                {
                    selfGoalDestPos = transform.position - transform.forward * selfGoalDestOffset;
                    watchSelfGoalFor = timeWatchingSelfGoal;
                }
                // Bei Zuschauern setze die Kamera immer für 40 Sekunden für die PostGame cam um, falls der Spieler das Game betritt oder aus der Goal-Cam rauszoomt
                else if(oldMode==CameraMode.SPECTATE)
                {
                    // Spectators get 40 seconds of this mode before moveGoalAnimation switches
                    // back to spectating.
                    watchSelfGoalFor = 40;
                }
            }

            // Je nach anderes Skript bescheid geben, das sich der Modus geändert hat
            cameraModeChanged?.Invoke(oldMode, cameraMode);
        }
    }
    public float WatchDeadPlayerTime { get; set; }
    public int SplitscreenPlayerIndex { get; set; }

    /// <summary>
    /// Lässt die Kamera laufen und gibt die Position der Kamera entsprechend des Spielers wieder
    /// </summary>
    void FixedUpdate()
    {
        if (!IsActive)
            return;
        // Je nach Kamera-Modus verschiedene Arten der Bewegung
        switch (Mode)
        {
            case CameraMode.PLAYER_FOLLOW:
                {
                    float playerTurnY = playerMovement.CurrentTurnDegree; // Referenziert die aktuelle Drehung in Y von der Bewegung des Spielers
                    float playerTurnX = playerMovement.CurrentTurnDegreeX; // Referenziert die aktuelle Drehung in X von der Bewegung des Spielers
                    if (inputManager.PlayerInputs[SplitscreenPlayerIndex].GetLookBackButton()) // Bei der "zurückgucken"-Taste drehen wir die Kamera um 180 Grad
                    {
                        if (chatManager == null || !chatManager.IsTyping)
                            playerTurnY += 180;
                    }
                    followPlayer(playerRig.velocity, player.transform.position, playerTurnY, playerTurnX); // Folge dem Spieler
                    checkObjectsBlockingView();
                }
                break;
            case CameraMode.WATCH_DEAD_PLAYER:
                { // Folgt nicht mehr dem Spieler mehr, driftet in Schrifrichtung von Toten Spieler raus
                    transform.position = Vector3.Lerp(transform.position, deadPlayerDestPos, lerpSpeedDeadPlayer * Time.deltaTime); // Bewegt die Kamera hinter den Spieler
                    Vector3 forwardP = transform.forward; // Schaut in die Vorwärtsrichtung
                    forwardP.y = 0;
                    forwardP.Normalize();
                    transform.forward = Vector3.Lerp(transform.forward, forwardP, lerpSpeedDeadPlayer * Time.deltaTime);
                    watchDeadPlayerFor -= Time.deltaTime;
                    if (watchDeadPlayerFor <= 0f)
                    {
                        watchDeadPlayerFor = 0;
                        // Assigning through the property runs all the setter side effects, such as
                        // the text, the parent reset and the event.
                        Mode = CameraMode.PLAYER_FOLLOW;
                    }
                }
                break;
            case CameraMode.SPECTATE: // Spectate Modus: Kamera ohne jegliche Manipulation und ohne Sicht des Spielers, fliegt stattdessen zu verschiedenen Spielern
                // SPECTATE runs before any player checks, so the cursor is confined on every
                // physics step in this mode.
                Cursor.lockState = CursorLockMode.Confined; // Cursor im Spectator-Mode immer im Fenster gehalten
                // The spectate index covers two ranges. Indexes from 0 to OtherPlayers.Length - 1
                // are remote players, and higher ones are splitscreen players offset by that
                // length. With 3 remote players, index 4 means splitscreen player 1.
                if (spectatePlayerIndex < playersManager.OtherPlayers.Length) {
                    OtherPlayer spectatingPlayer = playersManager.OtherPlayers[spectatePlayerIndex]; // Referenziert den aktuell angesehenen Spieler
                    followPlayer(spectatingPlayer.Velocity, spectatingPlayer.transform.position, spectatingPlayer.CurrentTurnDegree, spectatingPlayer.CurrentTurnDegreeX); // Folgt dem Spieler
                } else {
                    PlayerMovement playerMovementP = splitscreenManager.GetPlayerByIndex(spectatePlayerIndex - playersManager.OtherPlayers.Length);
                    if(playerMovementP == null || playerMovementP.transform == null) {
                        // A missing splitscreen player moves on to the next candidate and skips
                        // following for this step.
                        SpectateNextPlayer();
                        break;
                    }
                    followPlayer(playerMovementP.Velocity, playerMovementP.transform.position, playerMovementP.CurrentTurnDegree, playerMovementP.CurrentTurnDegreeX); 
                }
                break;
            case CameraMode.FREE_SPECTATE:
                freeSpecCam.Update(); // Hat einen eigenen Update-loop
                break;
            case CameraMode.PODEST: // Lerpe die Kamera auf den Platz 1
                // A fixed 5% of the remaining gap is closed per physics step. The target is
                // offsetPodest turned by the spawn rotation and tilted down by podestXTilt.
                transform.position = Vector3.Lerp(transform.position, podestSpawnPos.position + podestSpawnPos.rotation * offsetPodest, 0.05f);
                transform.rotation = Quaternion.Lerp(transform.rotation, podestSpawnPos.rotation * Quaternion.Euler(podestXTilt, 0, 0), 0.05f);
                break;
            case CameraMode.HIGHLIGHTS: // Fliegt über einen oder mehreren Spieler hinweg (Umschaltmodus)
                // With an empty array, or a single null entry, the camera stays where it is.
                if (HighlightsPlayersToFollow.Length == 1 && HighlightsPlayersToFollow[0]!=null) {
                    followHighlightPlayer(HighlightsPlayersToFollow[0].Velocity, HighlightsPlayersToFollow[0].Position);
                } else if(HighlightsPlayersToFollow.Length>1) {
                    followHighlightPlayers(HighlightsPlayersToFollow);
                }
                break;
            case CameraMode.SELF_GOAL_CAM: // Zeigt den Tor-Wurf vom eigenen Spieler
                moveGoalAnimation(); // Die Kamera wird in diesem Falle nur auf ein Bildschirmslot geflogen
                break;
            default:
                break;
        }
    }

    void refreshPlayerSpectateText() {
        if (spectatePlayerIndex < playersManager.OtherPlayers.Length) {
            spectatingPlayerNameText.text = GenLanguage.Translate("Spectating: ") + playersManager.OtherPlayers[spectatePlayerIndex].Playername;
        } else {
            PlayerInfo player = network.GetPlayer(splitscreenManager.GetPlayerByIndex(spectatePlayerIndex - playersManager.OtherPlayers.Length).SplitscreenID);
            if (player != null) {
                spectatingPlayerNameText.text = GenLanguage.Translate("Spectating: ") + player.playername;
            }
        }
    }

    /// <summary>
    /// Verschiebt die Kamera auf den Goal-Wurf
    /// </summary>
    void moveGoalAnimation()
    {
        watchSelfGoalFor -= Time.deltaTime; // Zeitbegrenzung für das beobachten des Tor-Wurfs
        if (watchSelfGoalFor <= 0f)
        { // Nachdem die Zeit abgelaufen ist, wird der Spieler auf den Spectate-Modus gesetzt und der nächste Spieler angesehen
            watchSelfGoalFor = 0;
            // The mode has to be SPECTATE before SpectateNextPlayer, because that method only acts
            // in the spectate modes.
            Mode = CameraMode.SPECTATE;
            SpectateNextPlayer();
            return;
        }
        // Bewegt die Kamera auf den Tor-Wurf
        transform.position = Vector3.SmoothDamp(transform.position, selfGoalDestPos, ref trackedCamVelocity, selfGoalSmoothTime, selfGoalMaxSpeed, Time.deltaTime);
    }

    /// <summary>
    /// Prüft objekte, die zwischen Kamera und Spieler auffallen und lässt entsprechen Objekte transparent dazwischen
    /// </summary>
    void checkObjectsBlockingView()
    {
        // The ray runs from the player to the camera and has exactly their distance as its length,
        // so only colliders between the two are hit.
        RaycastHit[] hits = Physics.RaycastAll(new Ray(player.position, transform.position - player.position), Vector3.Distance(transform.position, player.position));

        // Schau bei allen vorigen Transparenten Objekten ob diese immer noch transparent sind (veraltet)
        for (int i = 0; i < curSemiTransMapElsTransforms.Count; i++) {
            if (curSemiTransMapElsTransforms[i] == null) {
                curSemiTransMapElsTransforms.RemoveAt(i);
                i--;
            }
        }

        // These are copies of the currently transparent sets. Whatever is still in them after the
        // hit loop was not hit this step and gets restored.
        List<Obstacle> lastList = new List<Obstacle>();
        List<Transform> toRestoreMapTransforms = new List<Transform>();
        lastList.AddRange(curSemiTransObstacles);
        toRestoreMapTransforms.AddRange(curSemiTransMapElsTransforms);

        // This stays true only if the ray hits nothing at all. Any collider, even one that is
        // neither an Obstacle nor part of a Map, counts as occlusion.
        IsCameraNotOcluded = true;
        // Schau bei allen Objekten, ob diese Transparent gemacht werden sollen.
       for(int h = 0; h < hits.Length; h++) {
            IsCameraNotOcluded = false;
            // An Obstacle anywhere up the parent chain takes priority over the Map check.
            Obstacle obstacle = hits[h].transform.GetComponentInParent<Obstacle>();
            if (obstacle != null) {
                if (!curSemiTransObstacles.Contains(obstacle)) {
                    curSemiTransObstacles.Add(obstacle);
                    obstacle.IsSemiTransparent = true;
                }
                lastList.Remove(obstacle);
            } else {
                if (hits[h].transform.GetComponentInParent<Map>() != null) {
                    if (!curSemiTransMapElsTransforms.Contains(hits[h].transform)) {
                        // The component is added only once per transform while that transform
                        // stays in the list. It gets this camera so it can refer back to it.
                        TempSemiTransparent tempSemiTransparent = hits[h].transform.gameObject.AddComponent<TempSemiTransparent>();
                        tempSemiTransparent.CameraMovement = this;
                        curSemiTransMapElsTransforms.Add(hits[h].transform);
                    }
                    toRestoreMapTransforms.Remove(hits[h].transform);
                }
            }
        }
        // Obstacles no longer in the way are switched back and forgotten.
        foreach (Obstacle ob in lastList) {
            ob.IsSemiTransparent = false;
            curSemiTransObstacles.Remove(ob);
        }
        for (int i = 0; i < toRestoreMapTransforms.Count; i++) {
            TempSemiTransparent tempSemiTransparent = toRestoreMapTransforms[i].GetComponent<TempSemiTransparent>();
            if (tempSemiTransparent != null) {
                // A transform without a TempSemiTransparent component is still removed from the
                // list.
                tempSemiTransparent.RestoreOldMaterial();
            }
            curSemiTransMapElsTransforms.Remove(toRestoreMapTransforms[i]);
        }
    }

    /// <summary>
    /// Folgt dem Spieler mit der Kamera (Berechnung)
    /// </summary>
    /// <param name="playerVelocity">Die Geschwindigkeit vom Spieler</param>
    /// <param name="position">Die Global-Position vom Spieler</param>
    /// <param name="turnDegree">Wie weit ist wir der Spieler im Yaw abgelenkt?</param>
    /// <param name="turnDegreeX">Wie weit ist wir der Spieler im Pitch abgelenkt?</param>
    void followPlayer(Vector3 playerVelocity, Vector3 position, float turnDegree, float turnDegreeX)
    {

        // The position before this step's move is kept so the step's velocity can be measured
        // below.
        trackedCamOldPos = transform.position;

        // This is the angle between the velocity and its flat XZ projection, signed by the
        // vertical direction. A velocity of (0, -10, 10) gives 45 * -1 = -45, and a straight
        // vertical or zero velocity gives 0 or 90 with the sign of y.
        float angleVelocityToXZ = Vector3.Angle(new Vector3(playerVelocity.x, 0, playerVelocity.z), playerVelocity) * Mathf.Sign(playerVelocity.y); // Damit die Kamera sich nur in Y vertikal dreht, wenn der Spieler fliegt
        // Only falling counts here. A negative angle becomes positive and is scaled by
        // factorVelocitySteer, while rising or flat motion gives 0. With a factor of 1, -45
        // becomes 45.
        angleVelocityToXZ = angleVelocityToXZ < 0 ? -factorVelocitySteer * angleVelocityToXZ : 0;

        // This is the falling speed as a fraction of speedCapVelocitySteer. Falling at 10 with a
        // cap of 20 gives 0.5, and the value is clamped to 1 at or above the cap. Rising gives a
        // negative fraction, but the angle is already 0 in that case.
        float speedInYP = -playerRig.velocity.y / speedCapVelocitySteer;
        speedInYP = speedInYP > 1 ? 1 : speedInYP;
        // For example, 45 degrees times 0.5 gives a target tilt of 22.5 degrees.
        angleVelocityToXZ = speedInYP * angleVelocityToXZ;
        // The lerp fraction is camGravTurnSpeed per physics step. The MoveTowards on the next line
        // then closes at most camGravTurnSpeed more degrees.
        gravityDegree = Vector2.Lerp(new Vector2(gravityDegree, 0), new Vector2(angleVelocityToXZ, 0), camGravTurnSpeed).x;
        gravityDegree = Vector2.MoveTowards(new Vector2(gravityDegree, 0), new Vector2(angleVelocityToXZ, 0), camGravTurnSpeed).x;

        // This is exponential smoothing per fixed step, not scaled by time. With 0.3, a jump of
        // the target from 0 to 90 gives 27 after one step and 45.9 after two.
        currentDegreeTurn = Vector2.Lerp(new Vector2(currentDegreeTurn, 0), new Vector2(turnDegree, 0), camTurnSpeedLerp).x;
        currentDegreeTurnX = Vector2.Lerp(new Vector2(currentDegreeTurnX, 0), new Vector2(turnDegreeX, 0), camTurnSpeedLerp).x;
        // A turnDegreeX below -1000 acts as a marker value. The pitch then comes from the
        // fall-based gravityDegree instead of the smoothed pitch of the followed player.
        float pitch = turnDegreeX >= -1000 ? currentDegreeTurnX : gravityDegree;
        // lookDirection is captured once in Start, so yaw and pitch rotate the camera's initial
        // forward, not the world forward.
        Vector3 lookDir = Quaternion.Euler(pitch, currentDegreeTurn, 0) * lookDirection; // v From here...
        Vector3 offTF = Quaternion.Euler(pitch, currentDegreeTurn, 0) * offset; // v To here ist das für das Schauen zum Spieler und verschieben der Kamera an der richtigen Stelle.
                                                                                // Die Kamera guckt zum Spieler:
        transform.forward = lookDir;
        // Die Kamera in liniarer Interpolation zum Spieler positionieren:
        Vector3 curPos = Vector3.zero;
        curPos = position + offTF; // Von der Abweichung von der gravitaristischen Drehung, ob der Spieler nach oben oder nach unten fliegt
        // lerpSpeed is a fixed fraction per physics step. A value of 1 snaps the camera to the
        // target, and 0 freezes it.
        transform.position = Vector3.Lerp(transform.position, curPos, lerpSpeed);

        /// Die Geschwindigkeit der Ausrichtung der Kamera wird für die LerpSmoothDamp-Funktion praktisch:
        trackedCamVelocity = (transform.position - trackedCamOldPos) / Time.deltaTime;

    }

    /// <summary>
    /// Folg mehreren Spielern wie der gewöhnliche FollowPlayer, nur mit Zoom-Effekt und stets zentrierten Spielern (Berechnung)
    /// </summary>
    /// <param name="players">Die Spieler, denen gefolgt wird</param>

    void followHighlightPlayers(HighlightsPlayer[] players)
    {
        /// Ziele (Positionen/Geschwindigkeit)
        Vector3 averagePosition = Vector3.zero;
        Vector2 averageVelocity = Vector2.zero;
        float distance = 0f;

        // Ermittle den Bildschirmassatz
        Vector2 minPoint = new Vector2(Screen.width, Screen.height);
        Vector2 maxPoint = new Vector2(0, 0);
        foreach (HighlightsPlayer p in players) {
            if (p != null) {
                Vector2 flatVelocity = new Vector2(p.Velocity.x, p.Velocity.z);
                // The base distance is 7 plus speed times the factor. A speed of 10 with a factor
                // of 1 gives 17.
                float distanceP = p.Velocity.magnitude * highlightsCamDistanceFactor + 7; // Distanz der Kamera mitf.
                float camLeftDist = 2, camRightDist = 2, camTopDist = 2, camBottomDist = 2; // Wie viel Platz ist vorhanden?
                // This probes 2 units along world +X, -X, +Z and -Z. A side with no hit keeps the
                // distance 2.
                if (Physics.Raycast(new Ray(p.Position, new Vector3(1, 0, 0)), out RaycastHit rightHit, 2)) {
                    camRightDist = rightHit.distance;
                }
                if (Physics.Raycast(new Ray(p.Position, new Vector3(-1, 0, 0)), out RaycastHit leftHit, 2)) {
                    camLeftDist = leftHit.distance;
                }
                if (Physics.Raycast(new Ray(p.Position, new Vector3(0, 0, 1)), out RaycastHit upHit, 2)) {
                    camTopDist = upHit.distance;
                }
                if (Physics.Raycast(new Ray(p.Position, new Vector3(0, 0, -1)), out RaycastHit downHit, 2)) {
                    camBottomDist = downHit.distance;
                }
                // The weight is (2 - distance) * 0.5. A free side gives 0 and leaves the velocity
                // unchanged, a hit at 1 gives 0.5, and a hit at 0 replaces the velocity by the
                // unit vector toward that side.
                flatVelocity = Vector2.Lerp(flatVelocity, new Vector2(1, 0), (2 - camRightDist) * 0.5f); // Bewegung nach rechts deaktivieren
                flatVelocity = Vector2.Lerp(flatVelocity, new Vector2(-1, 0), (2 - camLeftDist) * 0.5f); // Bewegung nach links deaktivieren
                flatVelocity = Vector2.Lerp(flatVelocity, new Vector2(0, 1), (2 - camTopDist) * 0.5f); // Bewegung nach oben deaktivieren
                flatVelocity = Vector2.Lerp(flatVelocity, new Vector2(0, -1), (2 - camBottomDist) * 0.5f); // Bewegung nach unten deaktivieren
                averageVelocity += flatVelocity;
                distance += distanceP; // Zoomdaten
                Vector3 screenPoint = camera.WorldToScreenPoint(p.Position);
                if(screenPoint.x < minPoint.x) {
                    minPoint.x = screenPoint.x;
                }
                if (screenPoint.y < minPoint.y) {
                    minPoint.y = screenPoint.y;
                }
                if (screenPoint.x > maxPoint.x) {
                    maxPoint.x = screenPoint.x;
                }
                if (screenPoint.y > maxPoint.y) {
                    maxPoint.y = screenPoint.y;
                }
                averagePosition += p.Position; // Positionsdaten
            }
        }
        // Berechne den Abstand zwischen 2 Spielern
        minPoint = Vector2.Scale(minPoint, new Vector2(1f / Screen.width, 1f / Screen.height));
        maxPoint = Vector2.Scale(maxPoint, new Vector2(1f / Screen.width, 1f / Screen.height));
        float playersDistance = Vector2.Distance(minPoint, maxPoint) * highlightsPlayersBetweenDistanceFactor; // Erhöhter Zoom
        // These averages divide by the full array length, including any null entries skipped
        // above.
        distance /= players.Length;
        averageVelocity /= players.Length;
        averagePosition /= players.Length;
        distance += playersDistance;
        /// Flugrichtung in Interpolation zur Dreh-Richtung
        highlightsFlatOffset = Vector2.Lerp(highlightsFlatOffset, -averageVelocity.normalized, Time.fixedDeltaTime * highlightsYRotLerpSpeed * averageVelocity.magnitude);
        // The whole offset, including the height, scales with the distance, so the camera rises as
        // it zooms out. For example, a distance of 17 with a height of 0.45 puts it 7.65 units up.
        Vector3 curPos = new Vector3(highlightsFlatOffset.x, highlightsConstantHeight, highlightsFlatOffset.y) * distance; // Aktuelle relative Position

        // Umsetzung von Positions- und Blickveränderung
        transform.position = Vector3.Lerp(transform.position, averagePosition + curPos, Time.fixedDeltaTime * highlightsMoveLerpSpeed);
        /// Kamera dreht sich in Interpolation zum Spieler mit der aktuellen Kamera-Position
        highlightsLookDirection = Vector3.Lerp(highlightsLookDirection, (averagePosition - transform.position), Time.fixedDeltaTime * highlightsLookLerpSpeed);
        transform.forward = highlightsLookDirection;
    }

    /// <summary>
    /// Folg dem Spieler wie der gewöhnliche FollowPlayer, nur mit Zoom-Effekt und stets zentriertem Spieler (Berechnung)
    /// </summary>
    /// <param name="playerVelocity">Die Geschwindigkeit des Spielers</param>
    /// <param name="position">Die Position des Spielers</param>

    void followHighlightPlayer(Vector3 playerVelocity, Vector3 position)
    {
        Vector2 flatVelocity = new Vector2(playerVelocity.x, playerVelocity.z);
        // The same zoom rule applies as for several players: 7 plus speed times
        // highlightsCamDistanceFactor.
        float distance = playerVelocity.magnitude * highlightsCamDistanceFactor + 7;
        float camLeftDist = 2, camRightDist = 2, camTopDist = 2, camBottomDist = 2;
        if (Physics.Raycast(new Ray(position, new Vector3(1, 0, 0)), out RaycastHit rightHit, 2)) {
            camRightDist = rightHit.distance;
        }
        if (Physics.Raycast(new Ray(position, new Vector3(-1, 0, 0)), out RaycastHit leftHit, 2)) {
            camLeftDist = leftHit.distance;
        }
        if (Physics.Raycast(new Ray(position, new Vector3(0, 0, 1)), out RaycastHit upHit, 2)) {
            camTopDist = upHit.distance;
        }
        if (Physics.Raycast(new Ray(position, new Vector3(0, 0, -1)), out RaycastHit downHit, 2)) {
            camBottomDist = downHit.distance;
        }
        flatVelocity = Vector2.Lerp(flatVelocity, new Vector2(1, 0), (2 - camRightDist) * 0.5f); // Bewegung nach rechts deaktivieren
        flatVelocity = Vector2.Lerp(flatVelocity, new Vector2(-1, 0), (2 - camLeftDist) * 0.5f); // Bewegung nach links deaktivieren
        flatVelocity = Vector2.Lerp(flatVelocity, new Vector2(0, 1), (2 - camTopDist) * 0.5f); // Bewegung nach oben deaktivieren
        flatVelocity = Vector2.Lerp(flatVelocity, new Vector2(0, -1), (2 - camBottomDist) * 0.5f); // Bewegung nach unten deaktivieren

        /// Flugrichtung in Interpolation zur Dreh-Richtung
        highlightsFlatOffset = Vector2.Lerp(highlightsFlatOffset, -flatVelocity.normalized, Time.fixedDeltaTime * highlightsYRotLerpSpeed * flatVelocity.magnitude);
        Vector3 curPos = new Vector3(highlightsFlatOffset.x, highlightsConstantHeight, highlightsFlatOffset.y) * distance; // Aktuelle relative Position

        // Umsetzung von Positions- und Blickveränderung
        transform.position = Vector3.Lerp(transform.position, position + curPos, Time.fixedDeltaTime * highlightsMoveLerpSpeed);
        /// Kamera dreht sich in Interpolation zum Spieler mit der aktuellen Kamera-Position
        highlightsLookDirection = Vector3.Lerp(highlightsLookDirection, (position - transform.position), Time.fixedDeltaTime * highlightsLookLerpSpeed);
        transform.forward = highlightsLookDirection;
    }

    /// <summary>
    /// Interpoliert die Kamera in Linie zum Spline, wenn sich im SplineFollow-Modus benutzt wird
    /// </summary>
    void Update()
    {
        // Spline mode moves every rendered frame in Update, while all other modes move in
        // FixedUpdate.
        if (Mode == CameraMode.SPLINE_FOLLOW && IsActive)
        {
            transform.position = Vector3.Lerp(transform.position, followMapSline.position, splineLerpSpeed);
            transform.LookAt(followMapSplineLookat);
        }
    }

    /// <summary>
    /// Einen bestimmten Spieler in der Spectator-View folgen
    /// </summary>
    /// <param name="playerID">Der Spieler, der angesehen werden soll</param>
    public void SpectateSpecificPlayer(byte playerID)
    {
        // This only works in the spectate modes. Asking for this camera's own splitscreen player
        // is ignored.
        if (Mode == CameraMode.SPECTATE || Mode == CameraMode.FREE_SPECTATE)
        {
            if (IsActive && playerID != playerMovement.SplitscreenID)
            {
                Mode = CameraMode.SPECTATE;
                int spectPlayerIndexP = -1;
                for (int i = 0; i < playersManager.OtherPlayers.Length; i++)
                {
                    if (playersManager.OtherPlayers[i].PlayerID == playerID) {
                        spectPlayerIndexP = i;
                        break;
                    }                 
                }
                // A splitscreen match overwrites a remote match with the same ID, because the loop
                // does not stop at the first hit.
                for(int spliterID = 0; spliterID < SplitscreenManager.AmountOfSplitscreenPlayers; spliterID++) {
                    if (splitscreenManager.GetPlayerByIndex(spliterID).SplitscreenID == playerID) {
                        spectPlayerIndexP = spliterID + playersManager.OtherPlayers.Length;
                    }
                }
                
 
                // The index only changes if the player was found, is known to the network and not in the
                // goal. The name text is refreshed either way.
                if (spectPlayerIndexP >= 0 && network.GetPlayer(playerID)!=null && !network.GetPlayer(playerID).isInGoal) {
                    spectatePlayerIndex = spectPlayerIndexP;
                }
                refreshPlayerSpectateText();
            }
        }
    }
    /// <summary>
    /// Spectator-Modus: Folgt den Spielern folgend (vorwärts), wenns steuert
    /// </summary>
    public void SpectateNextPlayer() {
        if (IsActive)
        {
            if (Mode == CameraMode.SPECTATE || Mode == CameraMode.FREE_SPECTATE)
            {
                Mode = CameraMode.SPECTATE;
                bool inGoal = true;
                // There are at most 21 switches. The search stops at the first player not in the
                // goal. An unknown player leaves inGoal as it was, so the search goes on.
                for (int c = 0; inGoal && c <= 20; c++)
                {
                    switchToNextPlayer();
                    if (spectatePlayerIndex < playersManager.OtherPlayers.Length)
                    {
                        PlayerInfo playerInfo = network.GetPlayer(playersManager.OtherPlayers[spectatePlayerIndex].PlayerID);
                        if (playerInfo!=null)
                        {
                            inGoal = playerInfo.isInGoal;
                        }
                    }
                    else
                    {
                        PlayerInfo playerInfo = network.GetPlayer(splitscreenManager.GetPlayerByIndex(spectatePlayerIndex - playersManager.OtherPlayers.Length).SplitscreenID);
                        if (playerInfo != null)
                        {
                            inGoal = playerInfo.isInGoal;
                        }
                    }
                }
                Debug.Log("SpectIndex: " + spectatePlayerIndex);

                refreshPlayerSpectateText();
            }
        }
    }

    /// <summary>
    /// Wechsle beim Spect-Modus um einen Spieler nach vorne
    /// </summary>
    void switchToNextPlayer() {
        spectatePlayerIndex++;
        // This wraps over remote and splitscreen players combined. With 3 + 2 players, index 4
        // becomes 0.
        spectatePlayerIndex %= playersManager.OtherPlayers.Length + splitscreenManager.SplitscreenIDs.Length;
        
        // This camera's own splitscreen slot is skipped once. The second modulo wraps again if the
        // skip passed the end.
        if(spectatePlayerIndex>= playersManager.OtherPlayers.Length && splitscreenManager.SplitscreenIDs[spectatePlayerIndex - playersManager.OtherPlayers.Length] == playerMovement.SplitscreenID) {
            spectatePlayerIndex++;
        }
        spectatePlayerIndex %= playersManager.OtherPlayers.Length + splitscreenManager.SplitscreenIDs.Length;
    }

    /// <summary>
    /// Wechsle beim Spect-Modus um einen Spieler nach hinten
    /// </summary>
    void switchToPrevPlayer()
    {
        spectatePlayerIndex--;
        if (spectatePlayerIndex < 0) {
            // Going below 0 wraps to the last index of the combined range.
            spectatePlayerIndex = playersManager.OtherPlayers.Length + splitscreenManager.SplitscreenIDs.Length - 1;
        }
        if (spectatePlayerIndex >= playersManager.OtherPlayers.Length && splitscreenManager.SplitscreenIDs[spectatePlayerIndex - playersManager.OtherPlayers.Length] == playerMovement.SplitscreenID) {
            // This camera's own slot is skipped going backwards, and the check below wraps again
            // if the skip went below 0.
            spectatePlayerIndex--;
        }
        if (spectatePlayerIndex < 0) {
            spectatePlayerIndex = playersManager.OtherPlayers.Length + splitscreenManager.SplitscreenIDs.Length - 1;
        }
    }

    /// <summary>
    /// Spectator-Modus: Folgt den Spielern folgend (rückwärts)
    /// </summary>
    public void SpectatePrevPlayer()
    {
        if (IsActive)
        {
            if (Mode == CameraMode.SPECTATE || Mode == CameraMode.FREE_SPECTATE)
            {
                Mode = CameraMode.SPECTATE;
                bool inGoal = true;
                for (int c = 0; inGoal && c <= 20; c++)
                {
                    switchToPrevPlayer();
                    if (spectatePlayerIndex < playersManager.OtherPlayers.Length)
                    {
                        PlayerInfo playerInfo = network.GetPlayer(playersManager.OtherPlayers[spectatePlayerIndex].PlayerID);
                        if (playerInfo != null)
                        {
                            inGoal = playerInfo.isInGoal;
                        }
                    }
                    else
                    {
                        PlayerInfo playerInfo = network.GetPlayer(splitscreenManager.GetPlayerByIndex(spectatePlayerIndex - playersManager.OtherPlayers.Length).SplitscreenID);
                        if (playerInfo != null)
                        {
                            inGoal = playerInfo.isInGoal;
                        }
                    }
                }
                Debug.Log("SpectIndex: "+spectatePlayerIndex);
                refreshPlayerSpectateText();
            }
        }
    }

    /// <summary>
    /// ändert die Kameramodi, je nach Spielphase
    /// </summary>
    /// <param name="newState">Der neue Zustand der Phase</param>
    /// <param name="oldState">Der alte Zustand der Phase</param>
    private void Network_GameStateChange(GameState newState, GameState oldState)
    {
        // Leaving NONE into any state, as when joining a running game, starts spectating first.
        // That branch returns before the other checks.
        if (oldState == GameState.NONE && newState != GameState.NONE)
        {
            Mode = CameraMode.SPECTATE;
            SpectateNextPlayer();
            return;
        }
        if(newState == GameState.POST_GAME)
        {
            Mode = CameraMode.SELF_GOAL_CAM;
            return;
        }
        if(newState == GameState.NONE || newState == GameState.ALL_READY)
        {
            Mode = CameraMode.SPLINE_FOLLOW;
            return;
        }
        if(newState == GameState.TRANSITION_TO_START)
        {
            Mode = CameraMode.PLAYER_FOLLOW;
            // The dynamic objects are looked up at this point because the map has to be known to
            // the checkpoint manager by then.
            setupDynamicObjects();
            return;
        }
        if(newState == GameState.HIGHTLIGHTS)
        {
            Mode = CameraMode.HIGHLIGHTS;
            return;
        }
    }

    /// <summary>
    /// Referenz um die Map zu bekommen
    /// </summary>
    private void setupDynamicObjects()
    {
        Map map = playerCheckpointManager.Map;
        if (map) {
            mapDynamicObjects = map.GetComponentInChildren<DynamicObjects>();
        }
    }

    /// <summary>
    /// Preparier Render, Checkpoints Rechts und Links erscheinen an der richtigen Stelle (LetterBox/Shutter)
    /// </summary>
    /// <param name="context">Scriptable Render Context</param>
    /// <param name="cam">Welche Kamera?</param>
    private void preRender(ScriptableRenderContext context, Camera cam)
    {
        // The render callbacks fire for every camera. Only this camera's render is changed, so
        // each splitscreen view shows its own player's checkpoints.
        if (cam == camera)
        {
            // The highlights set before rendering are undone in postRender, so they only appear in
            // this camera's image.
            setCheckpointMaterial(true);
            renderDynamicObjects(true);
        }
    }

    /// <summary>
    /// Render, Checkpoints Rechts und Links erscheinen nicht mehr (LetterBox/Shutter nicht mehr)
    /// </summary>
    /// <param name="context">Scriptable Render Context</param>
    /// <param name="cam">Welche Kamera?</param>
    private void postRender(ScriptableRenderContext context, Camera cam)
    {
        if (cam == camera)
        {
            setCheckpointMaterial(false);
            renderDynamicObjects(false);
        }
    }
    /// <summary>
    /// Veranlasst, das die vorigen Checkpoints rot erscheinen und den nächsten Checkpoint Grün oder Pink macht
    /// </summary>
    /// <param name="toggle"></param>
    void setCheckpointMaterial(bool toggle)
    {
        Map map = playerCheckpointManager.Map;
        if (map != null)
        {
            Checkpoint currentCheckpoint = playerCheckpointManager.getCurrentCheckpoint();
            if (currentCheckpoint)
            {
                // The same list is marked reached before rendering and reset afterwards. It must
                // not change between the two calls, or some marks would stay set.
                List<Checkpoint> checkpointRenders = map.getCheckpointRenderList(currentCheckpoint);
                foreach (Checkpoint curCheckpoint in checkpointRenders)
                {
                    if (toggle)
                    {
                        curCheckpoint.setReached();
                    }
                    else
                    {
                        curCheckpoint.resetRechead();
                    }
                }
                Checkpoint nextCheckpoint = map.getNextCheckpoint(currentCheckpoint);
                if (nextCheckpoint)
                {
                    if (toggle)
                    {
                        nextCheckpoint.setActive();
                    }
                    else
                    {
                        nextCheckpoint.setInactive();
                    }
                }
            }
        }
    }

    /// <summary>
    /// wird von der Map aufgerufen, damit DynamicObjects im Render erscheinen kann
    /// </summary>
    /// <param name="toggle">Möchte man sie sehen oder nicht?</param>
    void renderDynamicObjects(bool toggle)
    {
        if (mapDynamicObjects)
        {
            Checkpoint currentCheckpoint = playerCheckpointManager.getCurrentCheckpoint();
            if (currentCheckpoint)
            {
                // This runs only after setupDynamicObjects has found a DynamicObjects child on the
                // map.
                mapDynamicObjects.Render(currentCheckpoint, toggle);
            }
        }
    }
    /// <summary>
    /// Holt die Referenzen vom Rigidbody, Playermovement, PlayerInput, auch um die Spectatepunkte zu benutzen
    /// </summary>
    private void Start()
    {
        chatManager = FindObjectOfType<ChatManager>();
        playerMovement = player.GetComponent<PlayerMovement>();
        inputManager = FindObjectOfType<ElvizoInputManager>();
        RenderPipelineManager.beginCameraRendering += preRender;
        RenderPipelineManager.endCameraRendering += postRender;
        camera = GetComponent<Camera>();
        playersManager = FindObjectOfType<PlayersManager>();
        splitscreenManager = FindObjectOfType<SplitscreenManager>();
        network = FindObjectOfType<Network>();
        if (network!=null) {
            network.GameStateChange += Network_GameStateChange;
        }
        // The forward at start becomes the base direction for all follow rotations.
        lookDirection = transform.forward;
        playerRig = player.GetComponent<Rigidbody>();
        playerCheckpointManager = player.GetComponent<PlayerCheckpointManager>();
        spectatingPlayerNameText.text = "";

        // Animierte Spectator position
        animSpectate.transform.position = animSpectatePosInvisible.position;
        animSpectate.Position = animSpectatePosInvisible.position;

        // Referenzen an die Free-SpecCam-Klasse weitergeben
        freeSpecCam = new FirstPersonCamera(transform, inputManager.PlayerInputs[SplitscreenPlayerIndex], transform.parent, specFlyToCurve);
        freeSpecCam.MoveSpeed = specMoveSpeed;
        freeSpecCam.RotateSpeed = specRotateSpeed;
        freeSpecCam.MoveSpeedFast = specMoveSpeedFast;
        freeSpecCam.RightMouseToggle = true; // Die Maus wird aktiviert, wenn man die rechte Maustaste drückt
    }
}

/// <summary>
/// Verschiedene Kamera-Modes
/// </summary>
public enum CameraMode
{
    SPLINE_FOLLOW, // Normale Bewegung auf einer Animationsspur
    PLAYER_FOLLOW, // Bewegung folgt den player
    SPECTATE, // Spectator Modus
    WATCH_DEAD_PLAYER,
    FREE_SPECTATE,
    PODEST,
    HIGHLIGHTS,
    SELF_GOAL_CAM,
    /// <summary>
    /// VOTE_MAPS has no case in FixedUpdate, so the camera does not move in that mode.
    /// </summary>
    VOTE_MAPS
}
