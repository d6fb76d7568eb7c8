/*
 * Base component for a player's obstacle placement, holding scene references and offering pings
 * and grid snapping. Start hides the ping caster, registers with the Network, creates a
 * SnappingManager and finds the MapsManager. ExecutePing spawns a ping prefab, a minimap marker
 * and a sound for pings from teammates. snapGrid rounds positions to whole units.
 */
using UnityEngine;

public class ObstaclePlacer : MonoBehaviour
{
    //to assign in inspector
    [Header("References")]
    [SerializeField]
    protected ObstacleSelector obstacleSelector;
    [SerializeField]
    protected ObstacleEditUI obstacleEditUI;
    [SerializeField]
    protected Transform cameraTrans;
    [SerializeField]
    protected Camera cam;
    [SerializeField]
    protected Material forbiddenZoneMaterial;
    [SerializeField]
    protected CreditsManager creditsManager;
    [SerializeField]
    protected GameObject pingCasting;
    [SerializeField]
    protected MinimapController minimapController;
    [SerializeField]
    protected ObstacleSelector3DPreview obstacles3DPreview;
    [SerializeField]
    protected GameObject snapHightlight;

    [Space, Header("Prefabs")]
    // to assign in inspector
    // prefab game object of the ping
    [SerializeField]
    protected GameObject prefabPing;
    protected MapsManager mapsManager;
    protected Network network;
    protected SnappingManager snappingManager;

    public byte SplitscreenPlayerID
    {
        get;
        set;
    }

    public int SplitscreenPlayerIndex
    {
        get
        {
            return splitscreenPlayerIndex;
        }
        set
        {
            splitscreenPlayerIndex = value;
            // Forwards the index to the edit UI, which must be assigned.
            obstacleEditUI.SplitscreenPlayerIndex = splitscreenPlayerIndex;
        }
    }
    private int splitscreenPlayerIndex = 0;

    protected virtual void Start()
    {
        pingCasting.SetActive(false);
        network = FindObjectOfType<Network>();
        network.ObstaclePlacers.Add(this);
        snappingManager = new SnappingManager();
        mapsManager = FindObjectOfType<MapsManager>();
    }

    protected void Update()
    {
        
    }

    /// <summary>
    /// Does nothing here; the two exit methods are virtual so derived placers can supply behaviour.
    /// </summary>
    public virtual void ExitPlaceMode()
    {

    }

    public virtual void ExitEditMode()
    {

    }

    public void ExecutePing(byte playerOriginID, Vector3 position)
    {
        var firstPlayer = network.GetPlayer(playerOriginID);
        var secondPlayer = network.GetPlayer(SplitscreenPlayerID);
        // Both the sender and this placer's own splitscreen player must be known to the network,
        // otherwise the ping is ignored.
        if (firstPlayer != null && secondPlayer != null)
        {
            // With one team everyone sees the ping, and with two or more only the sender's team
            // does. With zero teams nothing is shown.
            if (ServerInfo.AmountOfTeams == 1 || (ServerInfo.AmountOfTeams >= 2 && firstPlayer.team == secondPlayer.team))
            {
                var copy = Object.Instantiate(prefabPing);

                copy.transform.position = position;

                minimapController.ShowPing(position);
                
                AudioManager.Play("Building_Ping", false, -1f);
            }
        }
    }

    public static Vector3 snapGrid(Vector3 vec)
    {
        // Rounds each axis half away from zero, because the int cast truncates toward zero: 2.5
        // gives 3, -2.5 gives -3, 1.4 gives 1 and -1.6 gives -2.
        Vector3 result = Vector3.zero;

        // snap into grid
        if (vec.x >= 0f)
            result.x = (int)(vec.x + 0.5f);
        else result.x = (int)(vec.x - 0.5f);
        if (vec.y >= 0f)
            result.y = (int)(vec.y + 0.5f);
        else result.y = (int)(vec.y - 0.5f);
        if (vec.z >= 0f)
            result.z = (int)(vec.z + 0.5f);
        else result.z = (int)(vec.z - 0.5f);                   

        return result;
    }

    private bool isActive = false;
    public bool IsActive
    {
        get
        {
            return isActive;
        }
        set
        {
            isActive = value;
        }
    }
}
