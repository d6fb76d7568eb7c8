/*
 * Hexagon button in the shop's evolution tree. It holds an obstacle ID, forwards clicks and hover
 * events to its ObstacleShopDisplayedObstacle, and shows its state through a selection marker and
 * the renderer's material.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObstacleShopHexaButton : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private GameObject selectedGameObject;
    [SerializeField] private MeshRenderer meshRenderer;
    [SerializeField] private Material materialNotOwned;
    [SerializeField] private Material materialAffordable;

    public int ObstacleID { get; set; }

    /// <summary>
    /// Taken from the renderer's starting material by init and used as the owned look.
    /// </summary>
    private Material materialOwned;

    private bool isSelected;
    private bool isOwned;
    private bool isAffordable;

    private ObstacleShopDisplayedObstacle obstacleShopDisplayedObstacle;

    public ObstacleShopDisplayedObstacle ObstacleShopDisplayedObstacle
    {
        get { return obstacleShopDisplayedObstacle; }
        set { obstacleShopDisplayedObstacle = value; }
    }

    /// <summary>
    /// Called from Start and from both material setters, because ObstacleShopDisplayedObstacle sets
    /// IsOwned and IsAffordable right after instantiating, before Start runs. The first call
    /// records the prefab's material before any swap.
    /// </summary>
    private void init()
    {
        if (materialOwned == null)
        {
            materialOwned = meshRenderer.sharedMaterial;
        }
    }

    void Start()
    {
        init();
        selectedGameObject.SetActive(isSelected);
    }

    void Update()
    {

    }

    public void SelfClick()
    {
        ObstacleShopDisplayedObstacle.ShowObstaclePreview(ObstacleID);
    }

    public void HoverEnter()
    {
        ObstacleShopDisplayedObstacle.HoverEnter(this);
    }

    public void HoverExit()
    {
        ObstacleShopDisplayedObstacle.HoverExit(this);
    }

    public bool IsSelected
    {
        get { return isSelected; }
        set { isSelected = value; selectedGameObject.SetActive(isSelected); }
    }

    public bool IsOwned
    {
        get { return isOwned; }
        set { isOwned = value; init(); meshRenderer.sharedMaterial = isOwned ? materialOwned : materialNotOwned; }
    }

    public bool IsAffordable
    {
        get { return isAffordable; }
        // Changes the material only while the button is not owned, so an owned button keeps its
        // owned material whatever its affordability.
        set { isAffordable = value; init(); if (!isOwned) { meshRenderer.sharedMaterial = isAffordable ? materialAffordable : materialNotOwned; } }
    }
}
