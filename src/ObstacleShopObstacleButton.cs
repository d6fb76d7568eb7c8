/*
 * List entry for one evolvable obstacle in the shop. Assigning EvolvableObstacle styles the entry
 * as locked or normal, sets its name and shows the saved upgrade-available flag. A click clears
 * that flag and asks ObstacleShopDisplayedObstacle to show the obstacle's tree.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ObstacleShopObstacleButton : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private TextMeshPro textObstacleName;
    [SerializeField] private GameObject upgradeAvailableIndicator;
    [SerializeField] private ElvizoMenuButton selfButton;
    [Space][Header("Settings")]
    [SerializeField] private Material materialObstacleLocked;

    private EvolvableObstacle evolvableObstacle;

    public ObstacleShopDisplayedObstacle ObstacleShopDisplayedObstacle { get; set; }

    /// <summary>
    /// The button's own material, read lazily so it can be restored after the locked material was
    /// applied.
    /// </summary>
    private Material normalMaterial;

    void Start()
    {
        if (normalMaterial == null)
        {
            normalMaterial = selfButton.MaterialNormal;
        }
    }

    void Update()
    {
        
    }

    public void SelfClick()
    {
        // Saving the flag as false keeps the indicator hidden when the entry is rebuilt.
        FileManager.SetValue("obstacle-upgrade-available-" + evolvableObstacle.basicObstacle.ToString(), false);
        upgradeAvailableIndicator.SetActive(false);
        ObstacleShopDisplayedObstacle.ShowRootObstacle(evolvableObstacle);
    }

    public EvolvableObstacle EvolvableObstacle
    {
        get { return evolvableObstacle; }
        set
        {
            evolvableObstacle = value;
            // The setter can run before Start, because ObstacleShopUI assigns it right after
            // instantiating, so the normal material is captured here as well.
            if (normalMaterial == null)
            {
                normalMaterial = selfButton.MaterialNormal;
            }
            if (!Inventory.OwnsObstacle(evolvableObstacle.basicObstacle))
            {
                selfButton.MaterialNormal = materialObstacleLocked;
            }
            else
            {
                selfButton.MaterialNormal = normalMaterial;
            }
            textObstacleName.text = GenLanguage.Translate(evolvableObstacle.obstacleName);
            // The flag defaults to false when nothing is saved for this root.
            bool hasNewUpgradeAvailable = (bool) FileManager.GetValue("obstacle-upgrade-available-" + evolvableObstacle.basicObstacle.ToString(), false);
            upgradeAvailableIndicator.SetActive(hasNewUpgradeAvailable);
        }
    }
}
