/*
 * Tracks one player's building credits, showing the amount left on a text mesh and the current
 * obstacle's cost on the edit UI. Start registers the instance with the scene's Network and
 * BuildingManager and hands it to the obstacle selector and special obstacle flyer, which then
 * report spending through the public methods. Each change recomputes CreditsLeftToBuild and
 * redraws the text. All spent and pending amounts reset when the game state becomes PODEST or the
 * current map changes.
 */
using UnityEngine;
using TMPro;

public class CreditsManager : MonoBehaviour
{
    //Local Res.
    [Header("References")]
    [SerializeField]
    private TextMeshPro textMeshCurrentCredits;

    [SerializeField]
    private ObstacleSelector obstacleSelector;

    [SerializeField]
    private ObstacleEditUI obstacleEditUI;

    [SerializeField]
    private SpecialObstacleFlyer specialObstacleFlyer;

    private Network network;
    private int oldMap = 0;
    private int usedObstacleCredits = 0;
    private int ownCredits = 0;

    private int creditsObstacleCurrentlyInHand = 0;
    private int creditsObstacleCurrentlyInBuilding = 0;
    private int creditsAdditionalArrowScaling = 0;
    private int additionalCreditsSpecialObstacle = 0;

    public byte SplitscreenPlayerID
    {
        get;
        set;
    }

    private void Start()
    {
        // Needs a Network and a BuildingManager in the scene, otherwise Start fails with a null
        // reference.
        network = FindObjectOfType<Network>();
        network.CreditsManager.Add(this);
        network.GameStateChange += Network_GameStateChange;
        FindObjectOfType<BuildingManager>().CreditsManager.Add(this);
        obstacleSelector.CreditsManager = this;
        specialObstacleFlyer.CreditsManager = this;
    }

    private void Network_GameStateChange(GameState newState, GameState oldState)
    {
        if(newState == GameState.PODEST)
        {
            ClearObstacleCredits();
        }
    }

    void Update()
    {
        // Polls the map number each frame; since oldMap starts at 0, starting on map 0 triggers no
        // reset.
        if (ServerInfo.CurrentMap != oldMap)
        {
            oldMap = ServerInfo.CurrentMap;
            ClearObstacleCredits();
        }
    }

    private void refreshTextMeshCredits()
    {
        textMeshCurrentCredits.text = GenLanguage.Translate("Credits: ") + CreditsLeftToBuild.ToString();
    }

    private void refreshTextMeshObstacle()
    {
        // Unity's object check skips the update when no edit UI is assigned or it has been
        // destroyed; the cost shown is the obstacle plus its arrow scaling.
        if(obstacleEditUI)
            obstacleEditUI.setObstacleCost(creditsObstacleCurrentlyInBuilding + creditsAdditionalArrowScaling);
    }

    public void UseObstacleCredits(int obstacleCredits)
    {
        usedObstacleCredits += obstacleCredits;
        refreshTextMeshCredits();
    }

    public void RefundObstacleCredits(int obstacleCredits)
    {
        usedObstacleCredits -= obstacleCredits;
        refreshTextMeshCredits();
    }

    public int CreditsLeftToBuild
    {
        get
        {
            // Pending amounts count as spent before they are placed. Example: 100 own plus 10
            // special, minus 30 used, 20 in building, 5 in hand and 5 arrow scaling, gives 50.
            // Nothing clamps the result, so it can go negative.
            return ownCredits + additionalCreditsSpecialObstacle - (usedObstacleCredits + creditsObstacleCurrentlyInBuilding + creditsObstacleCurrentlyInHand + creditsAdditionalArrowScaling);
        }
    }

    public void AddCreditsObstacleInHand(int obstacleCredits)
    {
        // Replaces rather than adds, so only one obstacle in hand is counted at a time.
        creditsObstacleCurrentlyInHand = obstacleCredits;
        refreshTextMeshCredits();
    }

    public void ClearCreditsObstacleInHand()
    {
        creditsObstacleCurrentlyInHand = 0;
        refreshTextMeshCredits();
    }

    public void AddCreditsObstacleInBuilding(int obstacleCredits)
    {
        creditsObstacleCurrentlyInBuilding = obstacleCredits;
        refreshTextMeshCredits();
        refreshTextMeshObstacle();
    }

    public int CreditsAdditionalArrowScaling
    {
        get
        {
            return creditsAdditionalArrowScaling;
        }
        set
        {
            var tmp = creditsAdditionalArrowScaling;
            creditsAdditionalArrowScaling = value;
            // Redraws only when the value actually changes.
            if(tmp != creditsAdditionalArrowScaling)
            {
                refreshTextMeshCredits();
                refreshTextMeshObstacle();
            }
        }
    }

    public int AdditionalCreditsSpecialObstacle
    {
        get
        {
            return additionalCreditsSpecialObstacle;
        }
        set
        {
            additionalCreditsSpecialObstacle = value;
            refreshTextMeshCredits();
        }
    }

    public void ClearCreditsObstacleInBuilding()
    {
        // Set through the property so the credits text and obstacle cost refresh when the scaling
        // was non-zero.
        CreditsAdditionalArrowScaling = 0;
        creditsObstacleCurrentlyInBuilding = 0;
        refreshTextMeshCredits();
    }

    public void ClearObstacleCredits()
    {
        usedObstacleCredits = 0;
        creditsObstacleCurrentlyInHand = 0;
        CreditsAdditionalArrowScaling = 0;
        creditsObstacleCurrentlyInBuilding = 0;
        AdditionalCreditsSpecialObstacle = 0;
        refreshTextMeshCredits();
    }

    public void SetTotalCredits(int credits)
    {
        ownCredits = credits;
        refreshTextMeshCredits();
    }
}
