/*
 * Keeps one instantiated map matching the server's current selection and rebuilds it whenever
 * ServerInfo's map index or custom map ID changes. Non-negative indexes pick from the regular map
 * prefabs and negative ones map to special maps. Custom IDs of 1000 or more instead instantiate a
 * workshop template while a WorkshopMap downloads the item. Each new Map goes to the camera spline
 * follower, and through the Map setter to every PlayerCheckpointManager.
 */
using Steamworks;
using UnityEngine;

public class MapsManager : MonoBehaviour
{
  [Header("References")]
  [SerializeField]
  private ElvizoSplineFollower cameraMapFollower = null;
  [SerializeField]
  private GameObject[] maps = null;
  [SerializeField]
  private GameObject[] specialMaps = null;
  [SerializeField]
  private GameObject workshopTemplateMap = null;
  private GameObject instMap;
  /// <summary>
  /// Last seen custom map ID; together with oldMap it detects a change of selection.
  /// </summary>
  private ulong oldCustomMap = 0;
  private WorkshopMap downloadingMap = null;

  private int oldMap = -1;
  private Map _map = null;

  // Start is called before the first frame update
  void Start()
  {
    this.Map = null;
    this.Maps = new Map[maps.Length];
    for (int i = 0; i < this.maps.Length; i++) 
    {
      this.Maps[i] = maps[i].GetComponent<Map>();
    }
  }

  // Update is called once per frame
  void Update()
  {
    // The cached values are updated at the end even when no map could be built, so a failed
    // selection is not retried until the server values change again.
    if (this.oldMap != ServerInfo.CurrentMap || this.oldCustomMap != ServerInfo.CurrentCustomMap)
    {
      if (this.instMap != null)
      {
        Destroy(this.instMap);
      }
      if (this.downloadingMap != null)
      {
        Destroy(this.downloadingMap.gameObject);
        this.downloadingMap = null;
      }

      if (ServerInfo.CurrentMap >= 0 && ServerInfo.CurrentMap < maps.Length && maps[ServerInfo.CurrentMap] != null)
      {
        this.instMap = Instantiate(maps[ServerInfo.CurrentMap]);
        this.Map = instMap.GetComponent<Map>();
        this.cameraMapFollower.ElvizoClosedSplines = new ElvizoClosedSpline[] { this.Map.SplineCameraFollow, this.Map.SplineCameraFollowLookat };
      }
      else if (ServerInfo.CurrentCustomMap < 1000)
      {
        // Special maps use indexes -2 and below: -2 gives slot 0 and -3 gives slot 1. An index of
        // -1 gives -1, which fails the range check and clears the map.
        int endmapIndex = (ServerInfo.CurrentMap * -1) - 2;
        if (endmapIndex >= 0 && endmapIndex < this.specialMaps.Length && this.specialMaps[endmapIndex] != null)
        {
          this.instMap = Instantiate(this.specialMaps[endmapIndex]);
          this.Map = instMap.GetComponent<Map>();
          this.cameraMapFollower.ElvizoClosedSplines = new ElvizoClosedSpline[] { this.Map.SplineCameraFollow, this.Map.SplineCameraFollowLookat };
        }
        else
        {
          this.instMap = null;
          this.Map = null;
          this.cameraMapFollower.ElvizoClosedSplines = new ElvizoClosedSpline[] { };
        }
      }
      else if (this.downloadingMap == null && SteamManager.Initialized) // download workshop map
      {
        // The template provides a usable Map at once, and its WorkshopMap property is then pointed
        // at the download component.
        this.instMap = Instantiate(this.workshopTemplateMap);
        this.Map = this.instMap.GetComponent<Map>();
        this.cameraMapFollower.ElvizoClosedSplines = new ElvizoClosedSpline[] { this.Map.SplineCameraFollow, this.Map.SplineCameraFollowLookat };
        GameObject t = new GameObject("Download workshop item");
        this.downloadingMap = t.AddComponent<WorkshopMap>();
        Debug.Log("Calling workshop download method");
        this.downloadingMap.DownloadMap(ServerInfo.CurrentCustomMap);
        ((WorkshopTemplateMap)this.Map).WorkshopMap = this.downloadingMap;
      }

      this.oldMap = ServerInfo.CurrentMap;
      this.oldCustomMap = ServerInfo.CurrentCustomMap;
    }
  }

  public Map Map 
  {  
    get
    {
      return _map;
    }
    protected set
    { 
      _map = value;
      // Every PlayerCheckpointManager in the scene is updated on each assignment, including an
      // assignment of null.
      foreach (PlayerCheckpointManager el in FindObjectsOfType<PlayerCheckpointManager>())
      {
        el.Map = this._map;
      }
    }  
  }

  public Map[] Maps
  {
    get;
    protected set;
  }

  public GameObject[] SpecialMapGameobjects
  {
    get { return this.specialMaps; }
  }
}
