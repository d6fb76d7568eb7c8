/*
 * Renders one scoreboard row: a bar of coloured cubes for points already held, new cubes that fly
 * in beside it, and a count label. SetBasicPoints rebuilds the bar from old points, and
 * AddPointsAnimated spawns new cubes that Update places one per animTimePerElement.
 * AnimateSquashPoints later moves each new cube onto the end of the bar at animTimeSquash
 * intervals. runningAnimIndex is shared by both phases, first counting cubes placed and then cubes
 * squashed, and IsAnimating stays true until each phase ends so the manager can wait on it.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class PointsScreenPlayerElement : MonoBehaviour
{
    #region Inspector Variables

    [Header("Settings")]
    [SerializeField] private float spacing = .5f;
    [SerializeField] private float animTimePerElement = .5f;
    [SerializeField] private float animTimeSquash = .1f;
    [SerializeField] private Vector3 spawnOffset = Vector3.zero;
    [SerializeField] private Vector3 spawnOffsetRotation = Vector3.zero;
    /// <summary>
    /// When the reveal has placed this many new cubes, one wonderCube object is spawned on the row.
    /// </summary>
    [SerializeField] private int wonderCubePointsSpawn = 20;
    [SerializeField] private float soundSpawnSpacing = 0.1f;
    [SerializeField] private float soundSquashSpacing = 0.1f;

    [Space]
    [Header("Prefabs")]
    [SerializeField] private Material[] pointsColors;
    [SerializeField] private GameObject prefabPointCube;
    [SerializeField] private GameObject prefabParticleSystemCubeSpawn;
    [SerializeField] private GameObject wonderCube;

    [Space]
    [Header("References")]
    [SerializeField] private Transform leftPosition;
    [SerializeField] private TextMeshPro textMeshPlayername;
    [SerializeField] private Transform leftPositionParent;
    [SerializeField] private Transform midPosition;
    [SerializeField] private TextMeshPro textMeshCurPoints;
    [SerializeField] private MeshRenderer backgroundCube;

    #endregion

    #region Member Variables

    /// <summary>
    /// Cubes for old points already on the bar; instNewElements holds the cubes being revealed and
    /// squashed.
    /// </summary>
    private List<Transform> instElements = new List<Transform>();
    private List<Transform> instNewElements = new List<Transform>();

    private bool playSoundsSpawn;
    private bool playSoundsSquash;


    private float waitTime;
    private float waitTimeSquash;
    /// <summary>
    /// Counts cubes placed during the reveal; AnimateSquashPoints resets it to 0 so it then counts
    /// squashed cubes.
    /// </summary>
    private int runningAnimIndex;

    /// <summary>
    /// Accumulates seconds so the game-state check runs about once a second.
    /// </summary>
    private float gameStateChecker;

    private float waitForSquashElementsFinish;

    private Network network;


    /// <summary>
    /// The row's starting material, restored in solo mode after a team round recoloured the row.
    /// </summary>
    private Material backgroundCubeMaterialNormal;

    private byte playerID;
    private float scaleFactor;
    private int amountOldElements;

    #endregion

    #region Basic

    /// <summary>
    /// The material may already be cached by the PlayerID setter, which can run before Start.
    /// </summary>
    private void Start()
    {
        if(backgroundCubeMaterialNormal == null)
        {
            backgroundCubeMaterialNormal = backgroundCube.sharedMaterial;
        }
        network = FindObjectOfType<Network>();


        // Baseline volume for the squash sounds, which vary by ±0.1 around it.
        standardVolumeSoundSquash = Sounds.Inst.sounds[AudioManager.GetIndex("PointSound")].volume;
    }
    private void Update()
    {
        gameStateChecker += Time.deltaTime;
        if(gameStateChecker >= 1)
        {
            gameStateChecker = 0;
            // In these states IsAnimating is forced off, so a row left mid-animation cannot stall
            // the next points screen.
            if(network.State == GameState.ALL_READY || network.State == GameState.TRANSITION_TO_START || network.State == GameState.PRE_GAME)
                {
                    if(IsAnimating)
                    {
                        Debug.Log("Resetting IsAnimting, cause it was still true");
                    }
                    IsAnimating = false;
                }
        }

        // Reveal phase: each tick moves the next new cube into its slot along midPosition.forward
        // and bursts particles in that cube's colour.
        if(waitTime > 0)
        {
            waitTime -= Time.deltaTime;
            if(waitTime <= 0f)
            {
                waitTime += animTimePerElement;
                // A zero or negative interval would end the timer; 0.01 keeps the phase running.
                if(waitTime <= 0f)
                {
                    waitTime = 0.01f;
                }

                // Ending the reveal also stops the spawn-sound loop in delayedSoundSample.
                if(runningAnimIndex >= instNewElements.Count)
                {

                    playSoundsSpawn = false;

                    IsAnimating = false;
                    waitTime = 0f;
                }
                else
                {
                    // Slot r lies r × spacing along midPosition.forward; e.g. spacing 0.5 and r 4
                    // gives 2 units.
                    instNewElements[runningAnimIndex].GetComponent<ElvizoAnim>().LocalPosition = midPosition.localPosition + midPosition.forward * runningAnimIndex * spacing;
                    instNewElements[runningAnimIndex].GetComponent<ElvizoAnim>().LocalRotation = Vector3.zero;

                    GameObject pSys = Instantiate(prefabParticleSystemCubeSpawn, transform);
                    ParticleSystem.MainModule mainModule = pSys.GetComponent<ParticleSystem>().main;
                    mainModule.startColor = instNewElements[runningAnimIndex].GetComponent<MeshRenderer>().sharedMaterial.color;
                    pSys.transform.localPosition = midPosition.localPosition + midPosition.forward * runningAnimIndex * spacing;
                    Destroy(pSys, 5f);

                    runningAnimIndex++;
                    
                    // Checked only in the reveal step, so it fires when placement reaches exactly
                    // this count.
                    if(runningAnimIndex == wonderCubePointsSpawn)
                    {
                        GameObject wsp = Instantiate(wonderCube, transform);
                        wsp.transform.localPosition = Vector3.zero;
                        wsp.transform.localRotation = Quaternion.identity;
                    }
                }
            }
        }
        if(waitTimeSquash > 0f)
        {
            waitTimeSquash -= Time.deltaTime;

            // Slot for the next squashed cube, past the old cubes and those already squashed,
            // offset by half a spacing and scaled by scaleFactor. E.g. spacing 0.5, 6 old cubes,
            // runningAnimIndex 2 and scaleFactor 0.5 give x = (0.25 + 4) × 0.5 = 2.125. The label
            // eases toward it each frame.
            Vector3 targetPosition = leftPositionParent.localPosition + (new Vector3(spacing * 0.5f, 0, 0) + new Vector3(spacing * (runningAnimIndex + instElements.Count), 0, 0)) * scaleFactor;
            textMeshCurPoints.transform.localPosition = Vector3.Lerp(textMeshCurPoints.transform.localPosition, targetPosition, 20f * Time.deltaTime);

            if(waitTimeSquash <= 0f)
            {
                if(runningAnimIndex < instNewElements.Count)
                {
                    waitTimeSquash += animTimeSquash;
                    if(waitTimeSquash <= 0f)
                    {
                        waitTimeSquash = 0.01f;
                    }

                    if (!Network.IsTutorial)
                    {
                        AudioManager.Play("PointSound", false, -1, SpawnPointsSoundDelay, false, Vector3.zero, null, Random.Range(0.7f, 1.3f));
                    }

                    // Only x is shrunk by scaleFactor, matching the bar's compression.
                    Vector3 targetScale = new Vector3(scaleFactor * prefabPointCube.transform.localScale.x, 1f * prefabPointCube.transform.localScale.y, 1f * prefabPointCube.transform.localScale.z);
                    instNewElements[runningAnimIndex].GetComponent<ElvizoAnim>().LocalPosition = targetPosition;
                    instNewElements[runningAnimIndex].GetComponent<ElvizoAnim>().Scale = targetScale;


                    // The label counts up as each cube lands.
                    textMeshCurPoints.text = (runningAnimIndex + instElements.Count).ToString();

                    runningAnimIndex++;
                }
                else
                {

                    playSoundsSquash = false;

                    textMeshCurPoints.text = Points.ToString();
                    // After the last cube, a 0.6 s grace lets the cube animations settle before
                    // IsAnimating clears.
                    waitForSquashElementsFinish = 0.6f;
                    waitTimeSquash = 0f;
                }
            }
        }
        if(waitForSquashElementsFinish > 0f)
        {
            waitForSquashElementsFinish -= Time.deltaTime;
            if(waitForSquashElementsFinish <= 0f)
            {
                waitForSquashElementsFinish = 0f;
                IsAnimating = false;
            }
        }
    }
    #endregion

    #region Public

    /// <summary>
    /// Can run straight after Instantiate, so it looks up the network and caches the material
    /// itself. If the network exists but the player is unknown in solo mode, the row keeps its
    /// current name and material.
    /// </summary>
    public byte PlayerID
    {
        get { return playerID; }
        set
        {
            playerID = value;

            if(network == null)
            {
                network = FindObjectOfType<Network>();
            }
            if (backgroundCubeMaterialNormal == null)
            {
                backgroundCubeMaterialNormal = backgroundCube.sharedMaterial;
            }

            if (network)
            {
                // Solo mode shows the player's name; in team mode playerID is a team index into
                // the team colour and name tables.
                if (network.GetPlayer(playerID) != null && ServerInfo.AmountOfTeams <= 1)
                {
                    backgroundCube.sharedMaterial = backgroundCubeMaterialNormal;
                    textMeshPlayername.text = network.GetPlayer(playerID).playername;
                    return;
                }
                else if(ServerInfo.AmountOfTeams >= 2)
                {
                    //In case of Team-Mode: Use Color of playerID as Team-Color and team name
                    backgroundCube.sharedMaterial = TeamColors.Inst.teamMaterials[playerID];
                    textMeshPlayername.text = TeamColors.Inst.teamNames[playerID];
                    return;
                }
            }
            else
            {
                backgroundCube.sharedMaterial = backgroundCubeMaterialNormal;
                textMeshPlayername.text = "Playername";
            }
        }
    }

    float standardVolumeSoundSquash;
    /// <summary>
    /// Sound loop that reschedules itself via Invoke; spawn sounds take precedence, and the loop
    /// stops once both flags are false. Spawn pitch rises 0.05 per placed cube, e.g. 1.5 after ten.
    /// </summary>
    private void delayedSoundSample()
    {
        if (playSoundsSpawn)
        {
            if (!Network.IsTutorial)
            {
                AudioManager.Play("PointSoundDeep", false, -1, SpawnPointsSoundDelay, false, Vector3.zero, null, 1f + runningAnimIndex * 0.05f);
            }

            Invoke("delayedSoundSample", soundSpawnSpacing);
            return;
        }
        if (playSoundsSquash)
        {
            if (!Network.IsTutorial)
            {
                AudioManager.Play("PointSound", false, standardVolumeSoundSquash + Random.Range(-0.1f, 0.1f), SpawnPointsSoundDelay, false, Vector3.zero, null, Random.Range(0.82f, 1.18f));
            }

            Invoke("delayedSoundSample", soundSquashSpacing);
        }
    }

    /// <summary>
    /// Set by AddPointsAnimated and AnimateSquashPoints; cleared at the end of each phase or by the
    /// state check in Update.
    /// </summary>
    public bool IsAnimating
    {
        get;
        protected set;
    }

    /// <summary>
    /// Resets runningAnimIndex so squashing walks instNewElements from the first cube.
    /// </summary>
    public void AnimateSquashPoints()
    {
        playSoundsSquash = true;
        delayedSoundSample();
        IsAnimating = true;
        runningAnimIndex = 0;
        waitTimeSquash = animTimeSquash;
    }

    /// <summary>
    /// Old plus new cube count; the manager ranks rows by it, and it is shown once squashing ends.
    /// </summary>
    public int Points
    {
        get { return instElements.Count + instNewElements.Count; }
    }

    /// <summary>
    /// Cubes spawn at slot i + runningAnimIndex, after the cubes already placed. The manager calls
    /// again only once this row stops animating, so runningAnimIndex then equals the placed count.
    /// An empty array still sets IsAnimating, which the next reveal tick clears.
    /// </summary>
    public void AddPointsAnimated(int[] points)
    {
        Debug.Log("Animating points: " + points.Length);
        IsAnimating = true;

        playSoundsSpawn = true;
        delayedSoundSample();

        for (int i = 0; i < points.Length; i++)
        {
            GameObject ins = Instantiate(prefabPointCube, transform);
            ins.transform.position = midPosition.position + midPosition.forward * spacing * (i + runningAnimIndex) + spawnOffset;
            ins.GetComponent<ElvizoAnim>().LocalPosition = midPosition.localPosition + midPosition.forward * spacing * (i + runningAnimIndex) + spawnOffset;
            ins.transform.localRotation = Quaternion.Euler(spawnOffsetRotation);
            ins.GetComponent<ElvizoAnim>().LocalRotation = spawnOffsetRotation;
            ins.GetComponent<MeshRenderer>().sharedMaterial = pointsColors[points[i]];

            instNewElements.Add(ins.transform);
        }

        waitTime = animTimePerElement;
    }

    /// <summary>
    /// Resets the row for a new round: destroys all cubes and lays the old points along
    /// leftPositionParent's local z, with the parent z-scaled by scaleFactor. The label is empty
    /// for zero points and sits just past the bar.
    /// </summary>
    public void SetBasicPoints(int[] points, float scaleFactor)
    {
        this.scaleFactor = scaleFactor;
        amountOldElements = points.Length;
        runningAnimIndex = 0;
        for (int i = 0; i < instElements.Count; i++)
        {
            Destroy(instElements[i].gameObject);
        }
        for (int i = 0; i < instNewElements.Count; i++)
        {
            Destroy(instNewElements[i].gameObject);
        }
        instElements = new List<Transform>();
        instNewElements = new List<Transform>();
        for (int i = 0; i < points.Length; i++)
        {
            GameObject ins = Instantiate(prefabPointCube, leftPositionParent);
            ins.transform.localPosition = new Vector3(0, 0, spacing * .5f) + new Vector3(0, 0, spacing * i);
            // Set inside the loop, so with no points the parent scale is left unchanged.
            leftPositionParent.localScale = new Vector3(1f, 1f, scaleFactor);
            ins.GetComponent<MeshRenderer>().sharedMaterial = pointsColors[points[i]];

            instElements.Add(ins.transform);
        }
        textMeshCurPoints.text = points.Length == 0 ? "" : points.Length.ToString();

        textMeshCurPoints.transform.localPosition = leftPositionParent.localPosition + new Vector3(spacing * 0.5f * scaleFactor, 0, 0) + new Vector3(spacing * points.Length * scaleFactor, 0, 0);
    }

    public float SpawnPointsSoundDelay
    {
        get;
        set;
    }

    public float SpawnPointsSoundPitchPerSample
    {
        get;
        set;
    }

    #endregion
}
