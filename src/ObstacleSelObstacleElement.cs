/*
 * Shows one selectable obstacle in the picker: its translated name, the credit cost of the
 * obstacle the Inventory associates with its basic obstacle, and a button that passes the
 * EvolvableObstacle to the ObstacleSelector. The button is disabled while the network reports the
 * basic obstacle as blocked; this is rechecked every two seconds. Highlighting adds a pulsing
 * border.
 */
using UnityEngine;
using TMPro;

public class ObstacleSelObstacleElement : MonoBehaviour
{
    [Header("References")]
    [SerializeField]
    private TextMeshPro textMeshObstacleName;
    [SerializeField]
    private TextMeshPro textMeshObstacleCost;
    [SerializeField]
    private ElvizoMenuButton buttonObstacle;

    [Space]
    [Header("Prefabs")]
    [SerializeField]
    private GameObject prefabPulsingBorder;

    private float refreshDisabled = 2f;

    private GameObject instPulsingBorder;

    private bool isClickable = true, isHighlighted = false;

    void Start()
    {
        textMeshObstacleName.text = GenLanguage.Translate(EvolvableObstacle.obstacleName);
        // The cost comes from the inventory's associated variant, not from the basic obstacle
        // itself, and is followed by " c".
        textMeshObstacleCost.text = ObstaclesContainer.Inst.GetObstacleByID(Inventory.SelectedAssosiatedObstacle(EvolvableObstacle.basicObstacle)).creditsCost.ToString() + " c";

        // With no Network instance, the obstacle counts as not blocked.
        if (Network.Inst != null && Network.Inst.IsObstacleBlocked(EvolvableObstacle.basicObstacle))
        {
            IsClickable = false;
        }
        else
        {
            IsClickable = true;
        }
    }

    void Update()
    {
        // Counts down from 2 seconds, then resets and rechecks, so a block shows within about two
        // seconds.
        refreshDisabled -= Time.deltaTime;
        if (refreshDisabled <= 0f)
        {
            refreshDisabled = 2f;

            if (Network.Inst != null && Network.Inst.IsObstacleBlocked(EvolvableObstacle.basicObstacle))
            {
                IsClickable = false;
            }
            else
            {
                IsClickable = true;
            }
        }
    }

    public void SelfButtonClick()
    {
        ObstacleSelector.SelectObstacle(EvolvableObstacle);
    }

    public ElvizoMenuButton ButtonObstacle
    {
        get { return buttonObstacle; }
    }

    public ObstacleSelector ObstacleSelector
    {
        get;
        set;
    }

    public EvolvableObstacle EvolvableObstacle
    {
        get;
        set;
    }

    public bool IsClickable
    {
        get { return isClickable; }
        // Keeps the button's disabled state the inverse of this flag.
        set { isClickable = value; buttonObstacle.IsDisabled = !isClickable; }
    }

    public bool IsHighlighted
    {
        get { return isHighlighted; }
        set
        {
            isHighlighted = value;

            // Only one border exists at a time. Unhighlighting fades it and destroys it after one
            // second, and the field is cleared at once, so a new highlight gets a fresh border.
            if (isHighlighted && instPulsingBorder == null)
            {
                instPulsingBorder = Instantiate(prefabPulsingBorder, transform);
            }
            else if (!isHighlighted && instPulsingBorder != null)
            {
                instPulsingBorder.GetComponent<ObstacleSelButtonPulser>().FadeOut();
                Destroy(instPulsingBorder, 1f);
                instPulsingBorder = null;
            }
        }
    }
}
