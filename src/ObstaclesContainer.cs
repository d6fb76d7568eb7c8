/*
 * Holds the placeable obstacles with their costs, prefabs and preview settings, and looks them up
 * by ID. The instance is created on the first Inst access, before ObstaclesXMLParser.ImportXMLFile
 * runs. Lookups and the count need the array passed in through SetArray first, since the
 * constructor leaves it null. SetArray also adjusts some entries for the special event running at
 * that moment.
 */
using UnityEngine;

public class ObstaclesContainer  
{
    [SerializeField]
    private ObstacleContainer[] obstacles;

    private static ObstaclesContainer cachedInstance;

    public static ObstaclesContainer Inst {
        get {
            if (cachedInstance==null)
            {
                cachedInstance = new ObstaclesContainer();
                ObstaclesXMLParser.ImportXMLFile();
            }
            return cachedInstance;
        }
    }

    /// <summary>
    /// Linear search that returns the first entry with this ID, or null.
    /// </summary>
    public ObstacleContainer GetObstacleByID(int id)
    {
        for (int i = 0; i < obstacles.Length; i++)
        {
            if (obstacles[i].obstacleID == id)
            {
                return obstacles[i];
            }
        }
        return null;
    }

    public int ObstaclesTotalAmount
    {
        get
        {
            return obstacles.Length;
        }
    }

    public void SetArray(ObstacleContainer[] obstacles)
    {
        // The array is kept by reference and its entries are changed in place, so the caller's
        // objects carry the same edits.
        this.obstacles = obstacles;
        for (int i=0;i< this.obstacles.Length;i++)
        {
            if (this.obstacles[i].obstacleID == 121 || this.obstacles[i].obstacleID == 122)
            {
                // Read once, when SetArray runs; an event that starts or ends afterwards does not
                // change these values.
                if (SpecialEvent.CurrentEvent.eventType== SpecialEventType.PIPES_EVENT)
                {
                    this.obstacles[i].creditsCost = 1;
                }
            }

            if (this.obstacles[i].obstacleID == 139 && SpecialEvent.CurrentEvent.eventType == SpecialEventType.MINI_WRECKING_BALL)
            {
                this.obstacles[i].creditsCost = 3;
                this.obstacles[i].prefabPath = "Prefabs/Obstacles/Wrecking Ball/Wrecking Ball Mini";
                this.obstacles[i].prefab = Resources.Load<GameObject>(this.obstacles[i].prefabPath);
            }
        }
    }

}

[System.Serializable]
public class ObstacleContainer
{
    public int obstacleID;
    public GameObject prefab;
    public string prefabPath;
    public int creditsCost = 10;
    public int moneyCost = 10;
    public string overrideDescription = "";
    public float previewScale = 1f;
    public Vector3 previewOffset = Vector3.zero;
    public Vector3 previewRotation = Vector3.zero;


}
