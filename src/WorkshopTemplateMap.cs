/*
 * Map that builds its course at runtime from a downloaded workshop custom map. It waits until the
 * download ends, then spawns checkpoints, obstacles, environment spawn points and editor objects
 * at their stored transforms and wires up forbidden zones. The base map's Awake runs only inside
 * that build step, and the base Update is held back until the build has run.
 */
using UnityEngine;
using System.Collections.Generic;

// Für eine Map ist hier eine Vorlage zu finden, um schneller Maps erstellen zu können.

public class WorkshopTemplateMap : Map
{
    /// <summary>
    /// Prefab spawned once per checkpoint entry; its children must hold a Checkpoint and a
    /// CanonBoostTrigger with a BoxCollider.
    /// </summary>
    [SerializeField]
    private GameObject prefabCheckpoint;

    private CustomMap customMap;
    /// <summary>
    /// Set once the map is built; it gates both the build and the base Update.
    /// </summary>
    private bool inited = false;

    /// <summary>
    /// Spawned objects are kept so a rebuild can destroy them first.
    /// </summary>
    private List<GameObject> instCheckpointGameObjects = new List<GameObject>();
    private List<GameObject> instObjects = new List<GameObject>();
    public WorkshopMap WorkshopMap { get; set; }

    /// <summary>
    /// Only a single start checkpoint target is set here; base Awake waits until the checkpoints
    /// exist.
    /// </summary>
    protected override void Awake()
    {
        checkpointTargets = new Checkpoint[1];
        checkpointTargets[0] = start.GetComponentInChildren<Checkpoint>();
    }

    /// <summary>
    /// Replaces base Start: it only fetches Network and subscribes to state changes.
    /// </summary>
    protected override void Start()
    {
        network = FindObjectOfType<Network>();
        network.GameStateChange += Network_GameStateChange;
    }

    protected override void Update()
    {
        if (inited)
            base.Update();

        // WorkshopMap must be assigned before the first Update, since its IsDownloading is read
        // every frame until the build runs.
        if (!inited && !WorkshopMap.IsDownloading)
            initializeCustomMap();
    }

    private void initializeCustomMap()
    {
        // An identity transform makes the children's local scale equal their world scale and
        // leaves the stored world positions unchanged by the parent.
        transform.position = Vector3.zero;
        transform.localScale = Vector3.one;
        transform.rotation = Quaternion.identity;

        // Set before building so the next Update never starts a second build.
        inited = true;

        // Alte Checkpoints löschen
        for (int i = 0; i < instCheckpointGameObjects.Count; i++)
        {
            Destroy(instCheckpointGameObjects[i]);
        }

        instCheckpointGameObjects = new List<GameObject>();

        // Alte Objekte löschen
        for (int i = 0; i < instObjects.Count; i++)
        {
            Destroy(instObjects[i]);
        }

        instObjects = new List<GameObject>();

        // Map holen
        customMap = WorkshopMap.CustomMap;

        // Anzahl Checkpoints bestimmen
        for (int i = 0; i < customMap.MapObjects.Count; i++)
            if (customMap.MapObjects[i].type == CustomMapObjectType.CHECKPOINT)
            {
                // Checkpoints are spawned in file order; where each is placed is later decided by
                // its entry's cpIndex.
                GameObject go = Instantiate(prefabCheckpoint, transform); // Checkpoint spawnen

                instCheckpointGameObjects.Add(go); // Verweis auf Checkpoint ablegen
            }

        checkpoints = new Checkpoint[instCheckpointGameObjects.Count]; // Checkpoint Referenzarray erzeugen
        // Checkpoint Scripts referenzieren
        for (int i = 0; i < checkpoints.Length; i++)
            checkpoints[i] = instCheckpointGameObjects[i].GetComponentInChildren<Checkpoint>();

        // Gameplay nicht im Awake init,
        // da Checkpoint Referenzen sonst zu spät klappen,
        // weil diese erst spawnen, wenn Map fertig spawnt
        base.Awake();

        List<Transform> environmentObjectSpawnsList = new List<Transform>();

        // Forbidden Zones holen
        forbiddenZones = new BoxCollider[checkpoints.Length + 3];
        // Layout: slots 0 and 1 hold the start's two boost triggers, slot 2 the goal's, and slot 3
        // onward the checkpoints in order; four checkpoints give seven zones.
        for (int i = 0; i < checkpoints.Length; i++)
            forbiddenZones[i + 3] = checkpoints[i].GetComponentInChildren<CanonBoostTrigger>().transform.GetComponent<BoxCollider>();

        // The start object needs at least two CanonBoostTrigger children.
        CanonBoostTrigger[] startBoosts = start.GetComponentsInChildren<CanonBoostTrigger>();
        forbiddenZones[0] = startBoosts[0].transform.GetComponent<BoxCollider>();
        forbiddenZones[1] = startBoosts[1].transform.GetComponent<BoxCollider>();
        forbiddenZones[2] = goal.GetComponentInChildren<CanonBoostTrigger>().transform.GetComponent<BoxCollider>();

        // Forbidden Zones abonnieren
        for (int i = 0; i < forbiddenZones.Length; i++)
        {
            // Each zone needs a CanonBoostTrigger on the same object as its BoxCollider, since the
            // trigger is looked up there.
            forbiddenZones[i].GetComponent<CanonBoostTrigger>().triggerEnter += Forbidden_Zone_Enter;
            forbiddenZones[i].GetComponent<CanonBoostTrigger>().triggerExit += Forbidden_Zone_Exit;
        }


        // Alle CustomMap-Objekte spawnen
        for (int i = 0; i < customMap.MapObjects.Count; i++)
        {
            // Neues Objekt der Map hinzufügen
            Transform tr = null;
            // Only environment spawn points and editor objects take the stored scale; start, goal,
            // checkpoints and obstacles keep their own.
            bool enableScaling = true;
            // Start and goal are existing objects that are moved, not spawned.
            if (customMap.MapObjects[i].type == CustomMapObjectType.START)
            {
                tr = start.transform;
                enableScaling = false;
            }
            else if (customMap.MapObjects[i].type == CustomMapObjectType.GOAL)
            {
                tr = goal.transform;
                enableScaling = false;
            }
            else if (customMap.MapObjects[i].type == CustomMapObjectType.CHECKPOINT)
            {
                // cpIndex is 1-based: cpIndex 2 places checkpoints[1]. It must lie between 1 and
                // the checkpoint count.
                tr = checkpoints[customMap.MapObjects[i].cpIndex - 1].transform.parent; // Checkpoint Parent Transform klappt auch
                enableScaling = false;
            }
            else if (customMap.MapObjects[i].type == CustomMapObjectType.OBSTACLE)
            {
                int id = customMap.MapObjects[i].obstacleID; // Hole Hindernis in ID 
                enableScaling = false;
                GameObject tmpGo = Instantiate(ObstaclesContainer.Inst.GetObstacleByID(id).prefab, transform); // Spawn Hindernis
                tmpGo.GetComponent<Obstacle>().SetMapInstanceID (-1); // Deaktiviere alle interaktiven Verbindung

                instObjects.Add(tmpGo); // Füge Transform dem Sortiment hinzu

                tr = tmpGo.transform;
            }
            else if (customMap.MapObjects[i].type == CustomMapObjectType.ENV_OBJ)
            {
                // Only an empty placeholder is made here; its transform ends up in
                // environmentObjectSpawns.
                GameObject tmpGo = new GameObject("EnvSpawn");
                tmpGo.transform.parent = transform;
                environmentObjectSpawnsList.Add(tmpGo.transform);
                tr = tmpGo.transform;
            }
            else // Bei allen anderen
            {
                string path = "MapEditor/";

                CustomMapObject cmo = customMap.MapObjects[i];
                // The prefab path is the enum name under Resources/MapEditor, so each remaining
                // type needs a prefab with exactly that name.
                GameObject tmpGo = Instantiate(Resources.Load<GameObject>(path + cmo.type.ToString()), transform); // Instantiiere aus dem Resources/MapEditor Ordner
                instObjects.Add(tmpGo);
                tr = tmpGo.transform;
            }

            // Setze Position, Rotation & Scale
            tr.position = customMap.MapObjects[i].pos;
            // rot holds Euler angles in degrees.
            tr.rotation = Quaternion.Euler(customMap.MapObjects[i].rot);

            if (enableScaling)
                tr.localScale = customMap.MapObjects[i].scale;
        }

        // The environment spawn points are stored only after every entry has been placed.
        environmentObjectSpawns = environmentObjectSpawnsList.ToArray();

        // Workshop Map löschen
        Destroy(WorkshopMap.gameObject);
    }
}
