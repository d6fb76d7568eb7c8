/*
 * Builds the obstacle shop's two lists. On Start it adds one category button per
 * ObstacleCategories entry. For the selected category, it adds one ObstacleShopObstacleButton per
 * evolvable obstacle, each wired to the shared ObstacleShopDisplayedObstacle panel. Category 0 is
 * selected at start.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ObstacleShopUI : MonoBehaviour
{
    [Header("Prefabs")]
    [SerializeField] private GameObject          prefabCategoryButton;
    [SerializeField] private GameObject          prefabObstacleButton;
    [Space][Header("References")]
    [SerializeField] private ElvizoMenuScrollview  scrollViewCategories;
    [SerializeField] private ElvizoMenuScrollview  scrollViewObstacles;
    [SerializeField] private ObstacleShopDisplayedObstacle displayedObstacle;

    /// <summary>
    /// Buttons of the listed category, kept so that SelectCategory can remove them from the scroll
    /// view and destroy them.
    /// </summary>
    private List<ObstacleShopObstacleButton> obstacleButtons = new List<ObstacleShopObstacleButton>();

    void Start()
    {
        ObstacleCategory[] categories = ObstacleCategories.Inst.categories;
        for (int c = 0; c < categories.Length; c++)
        {
            GameObject          categoryButtonObject      = Instantiate(prefabCategoryButton, scrollViewCategories.transform);
            ObstacleShopCategoryButton categoryButton     = categoryButtonObject.GetComponent<ObstacleShopCategoryButton>();
            categoryButton.ObstacleCategory               = categories[c];
            categoryButton.ObstacleShopUI                 = this;
            categoryButton.CategoryIndex                  = c;
            scrollViewCategories.AddElement(categoryButtonObject.transform);
        }
        // Lists the first category's obstacles as soon as the categories are built.
        SelectCategory(0);
    }

    void Update()
    {
        
    }

    public void SelectCategory(int category)
    {
        // Each old button is removed from the scroll view before it is destroyed, so the view no
        // longer holds its transform.
        for (int i = 0; i < obstacleButtons.Count; i++)
        {
            scrollViewObstacles.RemoveElement(obstacleButtons[i].transform);
            Destroy(obstacleButtons[i].gameObject);
        }

        obstacleButtons = new List<ObstacleShopObstacleButton>();

        EvolvableObstacle[] obstacles = ObstacleCategories.Inst.categories[category].obstacles;

        for (int c = 0; c < obstacles.Length; c++)
        {
            GameObject                  obstacleButtonObject         = Instantiate(prefabObstacleButton, scrollViewObstacles.transform);
            ObstacleShopObstacleButton  obstacleButton               = obstacleButtonObject.GetComponent<ObstacleShopObstacleButton>();
            // Assigning EvolvableObstacle styles the button immediately, before its Start has run.
            obstacleButton.EvolvableObstacle                         = obstacles[c];
            obstacleButton.ObstacleShopDisplayedObstacle             = displayedObstacle;
            scrollViewObstacles.AddElement(obstacleButtonObject.transform);
            obstacleButtons.Add(obstacleButton);
        }

        // Returns the obstacle list to its first entry after each switch.
        scrollViewObstacles.ScrollToIndex(0);
    }
}
