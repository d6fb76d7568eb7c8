/*
 * Keeps the local list of built obstacles, each paired with a marker object created from
 * prefabYetPlacedObstacle. It charges or refunds the owner's credits through the CreditsManager
 * whose SplitscreenPlayerID matches the obstacle's PlayerOwner. Update destroys all obstacles and
 * markers when Network enters TRANSITION_TO_START.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BuildingManager : MonoBehaviour
{
    [Header("Prefabs")]
    [SerializeField] private GameObject prefabYetPlacedObstacle;
    /// <summary>
    /// Searched in order, and only the first manager matching an owner is used.
    /// </summary>
    public List<CreditsManager> CreditsManager { get; set; } = new List<CreditsManager>();

    [Space]
    [Header("References")]
    [SerializeField] private ObstacleSelector obstacleSelector;

    /// <summary>
    /// Kept parallel with yetPlacedObstacles: index i in one list belongs to index i in the other,
    /// and RemoveBuiltObstacle relies on that.
    /// </summary>
    private List<Obstacle> builtObstacles = new List<Obstacle>();
    private List<YetPlacedObstacle> yetPlacedObstacles = new List<YetPlacedObstacle>();

    private Network network;
    void Start()
    {
        this.network = FindObjectOfType<Network>();
    }

    private GameState oldState = GameState.NONE;
    void Update()
    {
        if(oldState != network.State)
        {
            if(network.State == GameState.TRANSITION_TO_START)
            {
                ClearBuiltObstacles();
            }

            oldState = network.State;
        }
    }

    public void AddBuiltObstacle(Obstacle obstacle)
    {
        // An obstacle already in the list gets no second marker.
        if (!this.builtObstacles.Contains(obstacle))
        {
            this.builtObstacles.Add(obstacle);
            YetPlacedObstacle yetPlacedObstacle = Instantiate(this.prefabYetPlacedObstacle).GetComponent<YetPlacedObstacle>();
            yetPlacedObstacle.Obstacle = obstacle;
            yetPlacedObstacle.IsHovered = false;
            this.yetPlacedObstacles.Add(yetPlacedObstacle);
            Debug.Log("Built an obstacle");
        }

        for(int i = 0; i < this.CreditsManager.Count; i++)
        {
            if(this.CreditsManager[i].SplitscreenPlayerID == obstacle.PlayerOwner)
            {
                // Price is the catalogue cost plus the obstacle's arrow extra: creditsCost 30 with
                // AdditionalArrowCredits 5 charges 35.
                int cost = ObstaclesContainer.Inst.GetObstacleByID(obstacle.ObstacleID).creditsCost + obstacle.AdditionalArrowCredits;
                this.CreditsManager[i].UseObstacleCredits(cost);
                break;
            }
        }
    }

    public void ClearBuiltObstacles()
    {
        // Drops entries whose objects were already destroyed (Unity reports them as null),
        // stepping i back so the next entry is not skipped.
        for(int i = 0; i < this.builtObstacles.Count; i++)
        {
            if(this.builtObstacles[i] == null)
            {
                this.builtObstacles.RemoveAt(i);
                i--;
            }
        }

        for (int i = 0; i < this.builtObstacles.Count; i++)
        {
            for (int j = 0; j < this.CreditsManager.Count; j++)
            {
                if (this.CreditsManager[j].SplitscreenPlayerID == builtObstacles[i].PlayerOwner)
                {
                    int cost = ObstaclesContainer.Inst.GetObstacleByID(builtObstacles[i].ObstacleID).creditsCost;
                    break;
                }
            }
            // Destroys each remaining obstacle's object.
            Destroy(builtObstacles[i].gameObject);
        }
        for(int i = 0; i < this.yetPlacedObstacles.Count; i++)
        {
            Destroy(this.yetPlacedObstacles[i].gameObject);
        }
        // Both lists are emptied and replaced with fresh ones.
        this.builtObstacles.Clear();
        this.builtObstacles = new List<Obstacle>();
        this.yetPlacedObstacles.Clear();
        this.yetPlacedObstacles = new List<YetPlacedObstacle>();
    }

    /// <summary>
    /// Refunds the same amount AddBuiltObstacle charged (catalogue cost plus arrow extra), then
    /// removes the obstacle and the marker at the same index. If the obstacle is not in the list,
    /// only the special-obstacle reset happens.
    /// </summary>
    public void RemoveBuiltObstacle(Obstacle obstacle)
    {
        if (obstacle.IsSpecialBuiltObstacle)
        {
            for (int i = 0; i < this.CreditsManager.Count; i++)
            {
                if (this.CreditsManager[i].SplitscreenPlayerID == obstacle.PlayerOwner)
                {
                    //set to 0, because we want to be able to refund 0
                    this.CreditsManager[i].AdditionalCreditsSpecialObstacle = 0;
                    break;
                }
            }
        }

        for(int i = 0; i < this.builtObstacles.Count; i++)
        {
            if(this.builtObstacles[i].Equals(obstacle))
            {
                for(int j = 0; j < this.CreditsManager.Count; j++)
                {
                    if (this.CreditsManager[j].SplitscreenPlayerID == obstacle.PlayerOwner)
                    {
                        int cost = ObstaclesContainer.Inst.GetObstacleByID(obstacle.ObstacleID).creditsCost + obstacle.AdditionalArrowCredits;
                        this.CreditsManager[j].RefundObstacleCredits(cost);
                        break;
                    }
                }
                this.builtObstacles.RemoveAt(i);
                Destroy(this.yetPlacedObstacles[i].gameObject);
                this.yetPlacedObstacles.RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// Uses Unity's object equality, so a destroyed obstacle still in the list compares equal to
    /// null.
    /// </summary>
    public bool ExistsObstacle(Obstacle obstacle)
    {
        for(int i = 0; i < this.builtObstacles.Count; i++)
        {
            if (obstacle == this.builtObstacles[i])
                return true;
        }
        return false;
    }

    /// <summary>
    /// Returns a new array, so callers cannot change the internal list through it.
    /// </summary>
    public Obstacle[] BuiltObstacles { get { return this.builtObstacles.ToArray(); } }
}
