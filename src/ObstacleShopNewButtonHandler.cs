/*
 * Shows its own GameObject only while Inventory reports a new obstacle upgrade, checked on Start
 * and in RefreshNewButton.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObstacleShopNewButtonHandler : MonoBehaviour
{
    private GameObject newButton;
    void Start()
    {
        newButton = gameObject;
        RefreshNewButton();
    }

    void Update()
    {

    }

    public void RefreshNewButton()
    {
        newButton.SetActive(Inventory.HasAnyObstacleNewUpgradeAvailable);
    }
}
