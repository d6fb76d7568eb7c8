using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;

/// <summary>
/// Drives the weather of a map: skybox, particles, day lights, environment props, sandblock
/// material, post-processing and ambient sounds, all chosen by one weather index. SetCurrentWeather
/// only stores the index and a seed byte. Update checks about once a second and rebuilds everything
/// when the index, the current map or the seed changed since the last build. Prop choice and
/// rotation come from the seed through Utils.GetRandPositiveMod, so the same seed, map and index
/// give the same layout. Start registers this component with Network and sets index -1, so nothing
/// is built until a valid index is set.
/// </summary>
public class WeatherManager : MonoBehaviour
{
    [Header("Weather Settings")]
    [SerializeField] private GameObject[] weatherparticles;
    [SerializeField] private GameObject[] dayLights;
    [SerializeField] private Material[] skyBoxes;
    [SerializeField] private VolumeProfile[] postProcessingProfiles;
    [SerializeField] private Material[] sandBlockMaterials;
    [SerializeField] private WeatherObjectsContainer[] environmentObjects;
    [SerializeField] private string[] environmentSoundNames;


    [Space][Header("References")]
    [SerializeField] private Volume ppVolume;
    private Network network;
    private MapsManager mapsManager;

    /// <summary>
    /// Remembered values from the last rebuild; a difference in any of them triggers a new build.
    /// </summary>
    private int oldMap = -1;
    private List<GameObject> instEnvObjs = new List<GameObject>();
    private int currentWeatherIndex = -1;
    private int oldWeatherIndex = -1;
    private int oldMapRemember = -1;
    private VolumeProfile defaultPPProfile;
    private byte randomWeatherByte;
    /// <summary>
    /// Starts equal to randomWeatherByte, so a seed change alone is only noticed once a valid index
    /// has been set.
    /// </summary>
    private byte oldRandomWeatherByte;

    void Start()
    {
        // Each skybox is replaced by a runtime copy, so later changes to it, such as the _Rotation
        // value, touch copies and not the project's material assets.
        Material[] instSkyboxes = new Material[skyBoxes.Length];

        for (int i = 0; i < instSkyboxes.Length; i++)
        {
            instSkyboxes[i] = new Material(skyBoxes[i]);
            skyBoxes[i] = instSkyboxes[i];
        }

        RenderSettings.skybox = skyBoxes[0];
        network = FindObjectOfType<Network>();
        mapsManager = FindObjectOfType<MapsManager>();
        network.WeatherManager = this;
        // Kept as the fallback for weathers without their own post-processing profile.
        defaultPPProfile = ppVolume.profile;

        SetCurrentWeather(-1, randomWeatherByte);//set it to -1 to always reset the environment objects
    }

    float checkCounter = 0;
    /// <summary>
    /// The once-per-second check means a weather change shows up within about a second of
    /// SetCurrentWeather.
    /// </summary>
    void Update()
    {
        checkCounter += Time.deltaTime;
        if (checkCounter >= 1) 
        {
            checkCounter = 0;
            generateEnvironmentObjects();
        }
    }

    private void generateEnvironmentObjects()
    {
        // Nothing is built until a map is loaded and the index points into environmentObjects.
        if (mapsManager.Map != null && currentWeatherIndex >= 0 && currentWeatherIndex < environmentObjects.Length)
        {
            //generate new weather objects when map changed
            if (oldWeatherIndex != currentWeatherIndex || oldMapRemember != ServerInfo.CurrentMap || randomWeatherByte != oldRandomWeatherByte)
            {

                // Props from the previous build are destroyed before new ones are spawned.
                for (int i = 0; i < instEnvObjs.Count; i++)
                {
                    Destroy(instEnvObjs[i]);
                }

                if (currentWeatherIndex >= 0 && currentWeatherIndex < skyBoxes.Length)
                {
                    RenderSettings.skybox = skyBoxes[currentWeatherIndex];
                }
                else
                {
                    RenderSettings.skybox = skyBoxes[0];
                }

                for (int i = 0; i < weatherparticles.Length; i++)
                {
                    // Weather particles are shown only when the saved quality index is above 0;
                    // the default read value is 2.
                    if ((int)FileManager.GetValue("quality-index", 2) > 0)
                    {
                        weatherparticles[i].SetActive(i == currentWeatherIndex);
                    }
                    else
                    {
                        weatherparticles[i].SetActive(false);
                    }
                }

                for (int i = 0; i < dayLights.Length; i++)
                {
                    dayLights[i].SetActive(i == currentWeatherIndex);
                }

                // The list is emptied and replaced after the old props were destroyed above, so it
                // holds only this build's objects.
                instEnvObjs.Clear();

                instEnvObjs = new List<GameObject>();

                oldMapRemember = ServerInfo.CurrentMap;
                oldWeatherIndex = currentWeatherIndex;
                oldRandomWeatherByte = randomWeatherByte;

                Transform[] environObjsSpawns = mapsManager.Map.EnvironmentObjectSpawns;

                GameObject[] availablePrefabs = environmentObjects[currentWeatherIndex].prefabs;

                int virtualObstacleMapIDCounter = -1000;

                for (int i = 0; i < environObjsSpawns.Length; i++)
                {
                    // Each spawn point gets a prefab chosen from seed times 256 plus the spawn
                    // index, reduced by the prefab count.
                    int index = Utils.GetRandPositiveMod(randomWeatherByte * 256 + i, availablePrefabs.Length);
                    GameObject instObj = Instantiate(environmentObjects[currentWeatherIndex].prefabs[index], transform);

                    instObj.transform.position = environObjsSpawns[i].position;
                    // The prop's up axis is aligned with the spawn point's up, so props sit on
                    // sloped surfaces.
                    instObj.transform.up = environObjsSpawns[i].up;

                    Obstacle obstacleCheck = instObj.GetComponentInChildren<Obstacle>();//we need to set the obstacle ids manually into a range that is unreachable by server ids to make it a virtual "non attachable by sticky" obstacle

                    if (obstacleCheck != null)
                    {
                        if(instObj.GetComponentsInChildren<Obstacle>().Length > 1)
                        {
                            Debug.LogError("An environment object has more than one obstacles in it. This isn't implemented yet");
                        }
                        obstacleCheck.SetMapInstanceID(virtualObstacleMapIDCounter);
                        // IDs count down from -1000: the first obstacle gets -1000, the next -1001
                        // and so on.
                        virtualObstacleMapIDCounter--;
                    }

                    RadioactiveBarrel[] barrels = instObj.GetComponentsInChildren<RadioactiveBarrel>();

                    foreach (RadioactiveBarrel radBarrels in barrels)
                    {
                        // Barrels get the same seed and spawn index, so their rotation repeats
                        // with the layout.
                        radBarrels.MakeRandomRotation(randomWeatherByte, i);
                    }

                    // A separate multiplier, 261, and offset, 128, give each prop a yaw of 0..359
                    // degrees around its own up axis.
                    int randomYRot = Utils.GetRandPositiveMod(randomWeatherByte * 261 + i + 128, 360);
                    instObj.transform.Rotate(0, randomYRot, 0, Space.Self);

                    instEnvObjs.Add(instObj);
                }

                // Without a material for this weather, the sandblocks keep whatever material they
                // currently have.
                if (currentWeatherIndex >= 0 && currentWeatherIndex < sandBlockMaterials.Length && sandBlockMaterials[currentWeatherIndex] != null)//set the right sandblock material
                {
                    for (int i = 0; i < mapsManager.Map.SandBlockMeshRenderers.Length; i++)//resetting the proper material 
                    {
                        mapsManager.Map.SandBlockMeshRenderers[i].sharedMaterial = sandBlockMaterials[currentWeatherIndex];
                    }
                }

                if (currentWeatherIndex >= 0 && currentWeatherIndex < postProcessingProfiles.Length && postProcessingProfiles[currentWeatherIndex] != null)
                {
                    ppVolume.profile = postProcessingProfiles[currentWeatherIndex];
                }
                else
                {
                    ppVolume.profile = defaultPPProfile;
                }

                // All environment sounds are stopped before the current one starts, so only one
                // plays at a time.
                for (int i = 0; i < environmentSoundNames.Length; i++)
                {
                    AudioManager.Stop(environmentSoundNames[i], 1);
                }

                // An empty name means this weather has no ambient sound.
                if (environmentSoundNames[currentWeatherIndex].Length > 0)
                {
                    AudioManager.Play(environmentSoundNames[currentWeatherIndex], true);
                }

                Debug.Log("Used random weather value: " + randomWeatherByte.ToString());
            }
        }
    }

    /// <summary>
    /// Only stores the values; the scene is changed on the next once-per-second check.
    /// </summary>
    public void SetCurrentWeather(int weatherIndex, byte randomWeatherByte)
    {
        this.randomWeatherByte = randomWeatherByte;
        currentWeatherIndex = weatherIndex;
    }
    public byte RandomWeatherByte { get => randomWeatherByte; }
    public int WeatherIndex { get => currentWeatherIndex; }

}







/// <summary>
/// Wraps a prefab array so the inspector can show one list of prefabs per weather index, since
/// Unity does not serialize nested arrays directly.
/// </summary>
[System.Serializable]
public class WeatherObjectsContainer
{
    public GameObject[] prefabs;
}
