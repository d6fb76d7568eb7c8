/*
 * Draws the current map's minimap, with a marker for the building camera's position and heading.
 * It turns clicks on the panel into a camera flight and places ping sprites. World x and z are
 * mapped into the span between the spriteMinPos and spriteMaxPos markers using the map's
 * MiniMapWorldPosMin and MiniMapWorldPosMax bounds. A Vector2 y component of those bounds stands
 * for world z.
 */
using UnityEngine;


public class MinimapController : MonoBehaviour
{
    [Header("References")]
    [SerializeField]
    private Transform curPosSprite;
    [SerializeField]
    private Transform spriteMinPos;
    [SerializeField]
    private Transform spriteMaxPos;
    [SerializeField]
    private ElvizoMenuPanelRaycast panelRaycast;
    [SerializeField]
    private SpriteRenderer spriteRendererMinimap;
    [SerializeField]
    private BuildingCamera buildingCamera;
    [Space]
    [Header("Prefabs")]
    [SerializeField]
    private GameObject pingPefabSprite;

    private MapsManager mapsManager;

    /// <summary>
    /// Timer that limits refreshing the minimap sprite to about once per second.
    /// </summary>
    private float checkCounter = 0f;

    void Start()
    {
        panelRaycast.PanelPositionClick += PanelRaycast_PanelPositionClick;
        mapsManager = FindObjectOfType<MapsManager>();
    }

    void Update()
    {
        checkCounter += Time.deltaTime;

        if (checkCounter >= 1f && mapsManager.Map != null)
        {
            checkCounter = 0f;

            spriteRendererMinimap.sprite = mapsManager.Map.MiniMapSprite;
        }

        if (mapsManager.Map != null)
        {
            // InverseLerp clamps to 0 to 1, so positions outside the map pin the marker to an
            // edge. With bounds 0 to 1000, x 250 gives 0.25.
            float x = Mathf.InverseLerp(mapsManager.Map.MiniMapWorldPosMin.x, mapsManager.Map.MiniMapWorldPosMax.x, buildingCamera.transform.position.x);
            float z = Mathf.InverseLerp(mapsManager.Map.MiniMapWorldPosMin.y, mapsManager.Map.MiniMapWorldPosMax.y, buildingCamera.transform.position.z);

            // A fraction of 0.25 places the marker a quarter of the way from spriteMinPos to
            // spriteMaxPos. The z is pulled 0.01 toward the viewer so it draws over the map.
            curPosSprite.localPosition = new Vector3(spriteMinPos.localPosition.x + x * (spriteMaxPos.localPosition.x - spriteMinPos.localPosition.x), spriteMinPos.localPosition.y + z * (spriteMaxPos.localPosition.y - spriteMinPos.localPosition.y), spriteMinPos.localPosition.z - 0.01f);
            // Yaw is negated so that turning the camera rotates the marker the same way on the
            // flat sprite.
            curPosSprite.localRotation = Quaternion.Euler(0f, 0f, -buildingCamera.transform.rotation.eulerAngles.y);
        }
    }

    private void PanelRaycast_PanelPositionClick(Vector2 relativePos)
    {
        Map map = mapsManager.Map;

        if (map == null)
        {
            return;
        }

        // relativePos is scaled across the map bounds, so (0.5, 0.5) is the map centre. The start
        // height of 1500 is the top of the downward raycast.
        Vector3 worldPosition = new Vector3(map.MiniMapWorldPosMin.x + relativePos.x * (map.MiniMapWorldPosMax.x - map.MiniMapWorldPosMin.x), 1500f, map.MiniMapWorldPosMin.y + relativePos.y * (map.MiniMapWorldPosMax.y - map.MiniMapWorldPosMin.y));

        // Casts 3000 units down from 1500, reaching world height -1500.
        bool ray = Physics.Raycast(new Ray(worldPosition, Vector3.down), out RaycastHit hit, 3000f);

        if (ray)
        {
            // On a hit the camera is sent 11 units above the ground there, e.g. ground at 40 gives
            // height 51.
            worldPosition.y = hit.point.y + 11f;
        }
        else
        {
            // With no ground found, the target is placed below the cast's reach.
            worldPosition.y = -3000f;
        }

        buildingCamera.FlyTo(worldPosition);
    }

    public void ShowPing(Vector3 position)
    {
        // The ping is parented to this minimap. Without a map it stays where instantiation put it.
        GameObject pingObj = Instantiate(pingPefabSprite, transform);

        if (mapsManager.Map != null)
        {
            float x = Mathf.InverseLerp(mapsManager.Map.MiniMapWorldPosMin.x, mapsManager.Map.MiniMapWorldPosMax.x, position.x);
            float z = Mathf.InverseLerp(mapsManager.Map.MiniMapWorldPosMin.y, mapsManager.Map.MiniMapWorldPosMax.y, position.z);

            // Uses the same mapping as the camera marker, so pings and the marker share one scale.
            pingObj.transform.localPosition = new Vector3(spriteMinPos.localPosition.x + x * (spriteMaxPos.localPosition.x - spriteMinPos.localPosition.x), spriteMinPos.localPosition.y + z * (spriteMaxPos.localPosition.y - spriteMinPos.localPosition.y), spriteMinPos.localPosition.z - 0.01f);
        }
    }
}
