/*
 * Builds the PC obstacle selection panel. Start lays out the categories two per scroll element and
 * opens the first one. SelectCategory rebuilds the obstacle bar and the 3D preview from the
 * category's obstacles that are owned or unlocked by the current special event. Choosing an
 * obstacle maps it to the inventory's selected variant, then during AUTHORING makes it the current
 * selection if credits cover its cost; choosing the same ID again clears the selection. The
 * MakeClickable methods enable or disable the obstacle and category buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class ObstacleSelectorPC : ObstacleSelector
{
    [Header("Prefabs")]
    [SerializeField] GameObject prefabCategoryScrollElement;
    [SerializeField] GameObject prefabObstacleScrollElement;

    [Space]
    [Header("References")]
    [SerializeField] protected ElvizoMenuScrollview scrollViewCategories;
    [SerializeField] protected ElvizoMenuScrollview scrollViewObstacleBar;
    [SerializeField] ElvizoAnim animPanel;
    [SerializeField] Transform panelVisible;
    [SerializeField] Transform panelInvisible;
    [SerializeField] GameObject textNoObstacleInCategory;
    [SerializeField] ObstacleSelector3DPreview obstacles3DPreview;
    [SerializeField] GameObject categoryNameHintPanel;
    [SerializeField] Transform exitButtonTransform;

    /// <summary>
    /// The obstacle bar's elements; they are rebuilt on every SelectCategory.
    /// </summary>
    protected List<Transform> instObstacleElements = new List<Transform>();

    public virtual Transform ExitButtonTransform
    {
        get
        {
            return exitButtonTransform;
        }
    }
    bool isVisible = false;

    protected new void Start()
    {
        base.Start();

        // Snaps both the transform and the animation target to the hidden anchor so the panel
        // starts hidden.
        animPanel.transform.position = panelInvisible.position;
        animPanel.Position = panelInvisible.position;

        textNoObstacleInCategory.SetActive(false);
        categoryNameHintPanel.SetActive(false);

        // The first category is opened at start, so at least one category must exist.
        ObstacleCategory obstacleCategory = ObstacleCategories.Inst.categories[0];

        // Each scroll element carries two categories. For example, 5 categories give 3 elements,
        // and the last has only Category0.
        for (int i = 0; i < ObstacleCategories.Inst.categories.Length; i += 2)
        {
            GameObject newCatScrollElement = Instantiate(prefabCategoryScrollElement, scrollViewCategories.transform);

            ObstacleSelCategoryElement elem = newCatScrollElement.GetComponent<ObstacleSelCategoryElement>();
            
            elem.Category0 = ObstacleCategories.Inst.categories[i];
            elem.CategoryNameHintPanel = categoryNameHintPanel;
            if (i + 1 < ObstacleCategories.Inst.categories.Length)
            {
                elem.Category1 = ObstacleCategories.Inst.categories[i + 1];
            }
            elem.ObstacleSelector = this;

            scrollViewCategories.AddElement(newCatScrollElement.transform);
        }

        //Select the first category at start
        SelectCategory(obstacleCategory);
    }

    protected void Update()
    {
        
    }

    public override void SelectCategory(ObstacleCategory obstacleCategory)
    {
        //clear 3d preview
        obstacles3DPreview.Clear();

        //First remove existing buttons
        for (int i = 0; i < instObstacleElements.Count; i++)
        {
            // Each element is removed from the scroll view before its object is destroyed.
            scrollViewObstacleBar.RemoveElement(instObstacleElements[i]);
            Destroy(instObstacleElements[i].gameObject);
        }

        instObstacleElements = new List<Transform>();

        EvolvableObstacle[] obstacles = obstacleCategory.obstacles;

        //Activate new buttons
        for (int i = 0; i < obstacles.Length; i++)
        {
            bool wearingEventHat = false;

            // These basic obstacle IDs are listed even when not owned while the matching special
            // event is running.
            if ((obstacles[i].basicObstacle == 121 || obstacles[i].basicObstacle == 122) && SpecialEvent.CurrentEvent.eventType == SpecialEventType.PIPES_EVENT)
            {
                wearingEventHat = true;
            }
            else if (obstacles[i].basicObstacle == 139 && SpecialEvent.CurrentEvent.eventType == SpecialEventType.MINI_WRECKING_BALL)
            {
                wearingEventHat = true;
            }

            if (Inventory.OwnsObstacle(obstacles[i].basicObstacle) || wearingEventHat)
            {
                GameObject newCatScrollElement = Instantiate(prefabObstacleScrollElement, scrollViewObstacleBar.transform);

                ObstacleSelObstacleElement elem = newCatScrollElement.GetComponent<ObstacleSelObstacleElement>();

                //first!!! set EvolvableObstacle because ObstacleName looks to this reference
                elem.EvolvableObstacle = obstacles[i];
                elem.ObstacleSelector = this;

                instObstacleElements.Add(newCatScrollElement.transform);

                scrollViewObstacleBar.AddElement(newCatScrollElement.transform);

                // Buttons and previews are added in the same order, so their indices line up.
                obstacles3DPreview.AddObstacle(obstacles[i]);
            }
        }

        scrollViewObstacleBar.ScrollToIndex(0);

        // The empty-category hint shows only when no obstacle qualified.
        textNoObstacleInCategory.SetActive(instObstacleElements.Count == 0);
    }

    public override void SelectObstacle(EvolvableObstacle evolvableObstacle)
    {
        if (network.State == GameState.AUTHORING)
        {
            // Uses the inventory's selected variant, or falls back to the basic ID if that variant
            // is not owned.
            int objID = Inventory.SelectedAssosiatedObstacle(evolvableObstacle.basicObstacle);

            ElvizoConsole.Write("Found obstacle for base " + evolvableObstacle.basicObstacle.ToString() + ": " + objID.ToString());

            if (!Inventory.OwnsObstacle(objID))
                objID = evolvableObstacle.basicObstacle;

            SelectSpecialObstacle(objID);
        }
    }

    public override void SelectSpecialObstacle(int obstacleID)
    {
        SelectSpecialObstacle(obstacleID, false);
    }

    public override void SelectSpecialObstacle(int obstacleID, bool isSpecialObstacle)
    {
        if (network.State == GameState.AUTHORING)
        {
            int obsID = obstacleID;

            // Choosing the current selection again deselects it (-1) and clears the special flag.
            if (obsID == CurrentSelectedObstacle)
            {
                IsSpecialObstacleSelected = false;
                CurrentSelectedObstacle = -1;
                return;
            }

            CreditsManager.ClearCreditsObstacleInHand();

            //Break if not enough credits
            if (ObstaclesContainer.Inst.GetObstacleByID(obsID).creditsCost > CreditsManager.CreditsLeftToBuild)
            {
                AudioManager.Play("Not_Enough_Credits");
                return;
            }

            IsSpecialObstacleSelected = isSpecialObstacle;
            CurrentSelectedObstacle = obsID;
        }
    }

    /// <summary>
    /// Toggles the selection by index with no game-state or credit checks.
    /// </summary>
    public void ButtonClicked(int index)
    {
        if (index == CurrentSelectedObstacle)
        {
            CurrentSelectedObstacle = -1;
            return;
        }

        CurrentSelectedObstacle = index;
    }

    public override bool IsVisible
    {
        get
        {
            return isVisible;
        }
        set
        {
            // Only moves the animation target; the panel object stays active.
            isVisible = value;

            if (isVisible)
                animPanel.Position = panelVisible.position;
            else
                animPanel.Position = panelInvisible.position;
        }
    }

    /// <summary>
    /// Every obstacle button becomes clickable, and highlighting follows the parameter (off by
    /// default).
    /// </summary>
    public void MakeClickableAll(bool highlightedAll = false)
    {
        for (int i = 0; i < instObstacleElements.Count; i++)
        {
            instObstacleElements[i].GetComponent<ObstacleSelObstacleElement>().IsClickable = true;
            instObstacleElements[i].GetComponent<ObstacleSelObstacleElement>().IsHighlighted = highlightedAll;
        }
    }

    public void MakeClickableNone()
    {
        for (int i = 0; i < instObstacleElements.Count; i++)
        {
            instObstacleElements[i].GetComponent<ObstacleSelObstacleElement>().IsClickable = false;
            instObstacleElements[i].GetComponent<ObstacleSelObstacleElement>().IsHighlighted = false;
        }
    }

    /// <summary>
    /// Makes only the specified obstacle clickable and highlighted, all others neither.
    /// </summary>
    /// <param name="obstacle">obstacle to make clickable</param>
    public void MakeClickableOnly(EvolvableObstacle obstacle)
    {
        Debug.Log("Made clickable only the obstacle: " + obstacle.obstacleName);

        for (int i = 0; i < instObstacleElements.Count; i++)
        {
            // Matches by reference against each element's EvolvableObstacle.
            if (instObstacleElements[i].GetComponent<ObstacleSelObstacleElement>().EvolvableObstacle == obstacle)
            {
                instObstacleElements[i].GetComponent<ObstacleSelObstacleElement>().IsClickable = true;
                instObstacleElements[i].GetComponent<ObstacleSelObstacleElement>().IsHighlighted = true;
            }
            else
            {
                instObstacleElements[i].GetComponent<ObstacleSelObstacleElement>().IsClickable = false;
                instObstacleElements[i].GetComponent<ObstacleSelObstacleElement>().IsHighlighted = false;
            }
        }
    }

    public void MakeClickableCategoriesAll()
    {
        for (int i = 0; i < scrollViewCategories.Elements.Count; i++)
        {
            ObstacleSelCategoryElement cat = scrollViewCategories.Elements[i].GetComponent<ObstacleSelCategoryElement>();

            // Only slots that hold a category are changed; the missing right slot of an odd row is
            // left alone.
            if (cat.Category0 != null)
                cat.ButtonLeft.IsDisabled = false;
            if (cat.Category1 != null)
                cat.ButtonRight.IsDisabled = false;
        }
    }

    public void MakeClickableCategoryNone()
    {
        for (int i = 0; i < scrollViewCategories.Elements.Count; i++)
        {
            ObstacleSelCategoryElement cat = scrollViewCategories.Elements[i].GetComponent<ObstacleSelCategoryElement>();

            // Disables every category button that holds a category, mirroring
            // MakeClickableCategoriesAll.
            if (cat.Category0 != null)
                cat.ButtonLeft.IsDisabled = true;
            if (cat.Category1 != null)
                cat.ButtonRight.IsDisabled = true;
        }
    }
}
