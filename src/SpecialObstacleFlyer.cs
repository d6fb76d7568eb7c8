/*
 * Awards a random special obstacle between rounds and presents it. The award happens when the
 * state returns to NONE outside the tutorial in rounds 2 through AmountRounds, either on a roll
 * against specialObstacleDropChance or in a forced round-2 case during a wrecking-ball event. It
 * then spawns a spinning preview under rotatingPivot and runs a two-phase fly state in Update
 * before showing the button. The button toggles the obstacle's selection and adds or removes its
 * credit cost from CreditsManager's extra credits. Entering GAME clears the award and hides the
 * button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpecialObstacleFlyer : MonoBehaviour
{
    [Header("Prefabs")]
    [SerializeField] private GameObject prefabFlyingObstacle;

    [Space]
    [Header("Settings")]
    [SerializeField] private float obstacleScale = 1f;
    [SerializeField] private float upscaleTime = 1f;
    [SerializeField] private float flyTime = 1f;
    [SerializeField] private float rotationSpeed = 50f;

    [SerializeField] private float specialObstacleDropChance = 0.3f;

    [Space]
    [Header("References")]
    [SerializeField] private Transform instObstacleParent;
    [SerializeField] private Transform rotatingPivot;
    [SerializeField] private Transform flyStartPos;
    [SerializeField] private Transform flyDestinationPos;
    [SerializeField] private ElvizoAnim buttonSpecialObstacleAnim;
    [SerializeField] private ObstacleSelector obstacleSelector;

    Network network;

    ElvizoAnim animObsParent;

    /// <summary>
    /// -1 means no award is held; it is reset on GAME.
    /// </summary>
    int specialObstacleID = -1;

    public CreditsManager CreditsManager { get; set; }

    GameObject instObstacle;
    /// <summary>
    /// 0 is idle, 1 waits upscaleTime at the start point, and 2 waits flyTime toward the
    /// destination.
    /// </summary>
    int flyState = 0;
    float counter = 0f;

    int specialObstacleCredits = 0;

    /// <summary>
    /// Last seen extra credits, so Update reacts only when the value changes.
    /// </summary>
    int oldAdditionalCredits = 0;

    // Start is called before the first frame update
    void Start()
    {
        network = FindObjectOfType<Network>();
        network.GameStateChange += Network_GameStateChange;

        animObsParent = instObstacleParent.GetComponent<ElvizoAnim>();

        // The button starts hidden until an obstacle arrives.
        buttonSpecialObstacleAnim.Scale = new Vector3(0f, 0f, 0f);
    }

    private void Network_GameStateChange(GameState newState, GameState oldState)
    {
        if (newState == GameState.GAME) //Prevents from spawning when host finished round 2
        {
            flyState = 0;
            specialObstacleID = -1;
            buttonSpecialObstacleAnim.Scale = new Vector3(0f, 0f, 0f);
            return;
        }

        if (!Network.IsTutorial && newState == GameState.NONE && (ServerInfo.CurrentRound >= 2 && ServerInfo.CurrentRound <= ServerInfo.AmountRounds) ) //Only spawn a special obstacle in the third and later rounds
        {
            float cval = UnityEngine.Random.Range(0f, 1f);
            Debug.Log("Special obstacle random number: " + cval.ToString("n3"));
            bool forceRound = false;
            if (SpecialEvent.CurrentEvent.eventType == SpecialEventType.WRECKING_BALL && ServerInfo.CurrentRound == 2)
            {
                // Depends on the player ID, the map, and the UTC day and hour, reduced modulo the
                // player count; a result of 0 or 1 forces the drop.
                int spectialID = (network.GetPlayer(Network.OwnID).id + ServerInfo.CurrentMap * 17 + 23 + System.TimeZoneInfo.ConvertTimeToUtc(DateTime.Now).Day + System.TimeZoneInfo.ConvertTimeToUtc(DateTime.Now).Hour) % network.Players.Length;
                if (spectialID == 0 || spectialID == 1)
                {
                    forceRound = true;
                    // A cval of 0 passes the chance check below for any non-negative chance.
                    cval = 0f;
                }
            }

            if (cval <= specialObstacleDropChance)
            {
                //Spawn special obstacle

                //Determine which obstacle to be spawned.
                //Select random basic id from the categories..
                List<int> basicObstacles = new List<int>();
                // Every category entry contributes its basic ID, so a basic ID listed in several
                // entries is more likely to be picked.
                for (int i = 0; i < ObstacleCategories.Inst.categories.Length; i++)
                {
                    for (int j = 0; j < ObstacleCategories.Inst.categories[i].obstacles.Length; j++)
                    {
                        basicObstacles.Add(ObstacleCategories.Inst.categories[i].obstacles[j].basicObstacle);
                    }
                }
                // Integer Random.Range excludes the upper bound, so the index stays within the
                // list.
                int randomObstacleBasicID = basicObstacles[UnityEngine.Random.Range(0, basicObstacles.Count)];

                //List all included obstacle IDs, then select a random one from those.
                EvolvableObstacle theEvolv = ObstacleCategories.Inst.GetEvolvableByBaseID(randomObstacleBasicID);

                // The candidates are the basic obstacle plus every obstacle in each of its
                // evolution rods, and one is picked uniformly.
                List<int> full = new List<int>();
                full.Add(randomObstacleBasicID);
                for (int i = 0; i < theEvolv.evolutionRods.Length; i++)
                {
                    for (int j = 0; j < theEvolv.evolutionRods[i].obstacles.Length; j++)
                    {
                        full.Add(theEvolv.evolutionRods[i].obstacles[j]);
                    }
                }

                int theObstacleToSpawn = full[UnityEngine.Random.Range(0, full.Count)];
                if (forceRound)
                {
                    theObstacleToSpawn = 139;
                }
                spawnSpecialObstacle(theObstacleToSpawn);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // When the extra credits return to 0 while an award is held, the button shows; any
        // positive value hides it.
        if(oldAdditionalCredits != CreditsManager.AdditionalCreditsSpecialObstacle)
        {
            oldAdditionalCredits = CreditsManager.AdditionalCreditsSpecialObstacle;

            if(CreditsManager.AdditionalCreditsSpecialObstacle == 0 && specialObstacleID != -1)
            {
                buttonSpecialObstacleAnim.Scale = new Vector3(1f, 1f, 1f);
            }else if (CreditsManager.AdditionalCreditsSpecialObstacle > 0 )
            {
                buttonSpecialObstacleAnim.Scale = new Vector3(0f, 0f, 0f);
            }
        }

        if (flyState == 1)
        {
            counter += Time.deltaTime;
            // After upscaleTime, the anim parent is given the destination and zero scale for the
            // flight phase.
            if (counter >= upscaleTime)
            {
                counter = 0f;
                flyState = 2;

                animObsParent.Position = flyDestinationPos.position;
                animObsParent.Scale = Vector3.zero;
            }
        }else if (flyState == 2)
        {
            counter += Time.deltaTime;
            if(counter >= flyTime)
            {
                counter = 0f;
                flyState = 0;

                // The flight ends by removing the preview and revealing the button.
                Destroy(instObstacle);

                buttonSpecialObstacleAnim.Scale = new Vector3(1f, 1f, 1f);
            }
        }

        // The preview spins continuously about the pivot's y axis at rotationSpeed degrees per
        // second.
        rotatingPivot.Rotate(0f, Time.deltaTime * rotationSpeed, 0f);
    }

    public void ButtonSpecialObstacleClick()
    {
        if(specialObstacleID >= 0)
        {
            // Clicking while the special obstacle is selected removes its cost from the extra
            // credits, otherwise adds it. With a cost of 50, one click adds 50 and the next
            // removes 50. SelectSpecialObstacle is called in both cases.
            if(obstacleSelector.CurrentSelectedObstacle == specialObstacleID)
            {
                CreditsManager.AdditionalCreditsSpecialObstacle -= specialObstacleCredits;
            }else
            {
                CreditsManager.AdditionalCreditsSpecialObstacle += specialObstacleCredits;
            }

            obstacleSelector.SelectSpecialObstacle(specialObstacleID, true);
        }
    }

    void spawnSpecialObstacle(int obstacleID)
    {
        AudioManager.Play("SpecialObstacleDrop");

        int obstacleCost = ObstaclesContainer.Inst.GetObstacleByID(obstacleID).creditsCost;

        specialObstacleID = obstacleID;
        // The cost is stored so that later clicks add and remove the same amount.
        specialObstacleCredits = obstacleCost;

        // The parent and the anim component both start at the start point with zero scale; the
        // anim Scale is then set to one for phase 1.
        instObstacleParent.position = flyStartPos.position;
        instObstacleParent.localScale = new Vector3(0f, 0f, 0f);

        animObsParent.Position = flyStartPos.position;
        animObsParent.Scale = new Vector3(0f, 0f, 0f);

        this.buttonSpecialObstacleAnim.Scale = new Vector3(0f, 0f, 0f);

        flyState = 1;
        counter = 0f;

        animObsParent.Scale = new Vector3(1f, 1f, 1f);

        // An earlier preview is replaced rather than stacked.
        if(instObstacle != null)
        {
            Destroy(instObstacle);
        }
        instObstacle = Instantiate(ObstaclesContainer.Inst.GetObstacleByID(obstacleID).prefab, this.rotatingPivot);

        // Moves the preview and all its children onto the ElvizoMenuUI layer.
        Utils.SetLayerRecursively(instObstacle, LayerMask.NameToLayer("ElvizoMenuUI"));
        instObstacle.transform.localPosition = new Vector3(0f, 0f, 0f);
        instObstacle.transform.localRotation = Quaternion.identity;
        instObstacle.transform.localScale = new Vector3(1f, 1f, 1f) * obstacleScale;
    }
}
