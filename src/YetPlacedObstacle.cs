/*
 * Marks an already placed obstacle. Each frame it copies the linked obstacle's bounding box
 * position, rotation and local scale, and its mesh renderer is enabled only while IsHovered is
 * true.
 */
using UnityEngine;

public class YetPlacedObstacle : MonoBehaviour
{

    MeshRenderer meshRenderer;
    bool isHovered = false;
    Obstacle linkedObstacle;

    void Start()
    {
        init();
    }

    void init()
    {
        // The lazy lookup lets the IsHovered setter work even if it runs before Start.
        if(meshRenderer == null)
        {
            meshRenderer = GetComponent<MeshRenderer>();
        }
    }

    void Update()
    {
        if(linkedObstacle != null)
        {
            // localScale is copied as is, so the world size matches only when both objects have
            // equally scaled parents.
            transform.position = linkedObstacle.BoundingBox.transform.position;
            transform.rotation = linkedObstacle.BoundingBox.transform.rotation;
            transform.localScale = linkedObstacle.BoundingBox.transform.localScale;
        }
    }

    public bool IsHovered
    {
        get
        {
            return isHovered;
        }
        set
        {
            isHovered = value;
            init();
            meshRenderer.enabled = isHovered;
        }
    }
    
    public Obstacle Obstacle
    {
        get
        {
            return linkedObstacle;
        }
        set
        {
            linkedObstacle = value;
        }
    }
}
