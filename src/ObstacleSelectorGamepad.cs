/*
 * Adds gamepad navigation to the PC obstacle selector with a three-state mode. CATEGORIES moves
 * focus over a two-column grid of category buttons plus an exit button, OBSTACLES moves it along
 * the obstacle bar, and BUILD waits for the back button. Each frame, Update checks whether the
 * player's Device is not -1. If so, handleButtonSelection reads the D-pad and buttons, attaches
 * the focused button to the GamepadButtonSelector and replays clicks on it; otherwise the selector
 * is detached. Showing the panel resets focus to the first category.
 */
using UnityEngine;

public enum CatButtonSelMode
{
    CATEGORIES = 0,
    OBSTACLES = 1,
    BUILD = 2
};

public class ObstacleSelectorGamepad : ObstacleSelectorPC
{
    [Header("References")]
    [SerializeField] Transform gamepadButtonSelector;
    [SerializeField] ElvizoMenuRaycaster elvizoMenuRaycaster;
    [SerializeField] ElvizoMenuButton buttonExitBuilding;

    GamepadButtonSelector buttonSelector;
    /// <summary>
    /// 0 selects a row's ButtonLeft, 1 its ButtonRight.
    /// </summary>
    int selColumnIndex = 0;
    /// <summary>
    /// -1 stands for the exit button above the first category row.
    /// </summary>
    int selCatRow = 0;
    int selObstacleIndex = 0;

    CatButtonSelMode selMode = CatButtonSelMode.CATEGORIES;
    ElvizoInputManager inputManager;
    bool isGamepadActive = false;

    // Start is called before the first frame update
    protected new void Start()
    {
        // The base Start builds the category elements, which must exist before element 0 is read
        // below.
        base.Start();

        inputManager = FindObjectOfType<ElvizoInputManager>();

        buttonSelector = gamepadButtonSelector.GetComponent<GamepadButtonSelector>();

        GamepadButtonSelector = buttonSelector;

        //set first button
        buttonSelector.AttachedButton = scrollViewCategories.Elements[0].GetComponent<ObstacleSelCategoryElement>().ButtonLeft;
    }

    // Update is called once per frame
    protected new void Update()
    {
        base.Update();

        checkGamepadActive();

        if (isGamepadActive)
        {
            handleButtonSelection();
        }
        else
        {
            if (buttonSelector.AttachedButton != null)
                buttonSelector.AttachedButton = null;
        }
    }

    public override void EditModeExited()
    {
        // After leaving edit mode on a gamepad, focus returns to the obstacle bar instead of the
        // categories.
        if (isGamepadActive)
            selMode = CatButtonSelMode.OBSTACLES;
    }

    void handleButtonSelection()
    {
        //handle mode: menu category selection
        if (selMode == CatButtonSelMode.CATEGORIES)
        {
            // The else-if chain accepts only one D-pad direction per frame.
            if (inputManager.PlayerInputs[SplitscreenPlayerIndex].GetCrossRightDown())
            {
                selColumnIndex += 1;
            }
            else if (inputManager.PlayerInputs[SplitscreenPlayerIndex].GetCrossLeftDown())
            {
                selColumnIndex -= 1;
            }
            else if (inputManager.PlayerInputs[SplitscreenPlayerIndex].GetCrossDownDown())
            {
                selCatRow += 1;
            }
            else if (inputManager.PlayerInputs[SplitscreenPlayerIndex].GetCrossUpDown())
            {
                selCatRow -= 1;
            }

            //re-placing indices
            if (selCatRow < -1)
            {
                selCatRow = -1;
                selColumnIndex = 0;
            }
            else if (selCatRow >= scrollViewCategories.Elements.Count)
            {
                selCatRow = scrollViewCategories.Elements.Count - 1;
            }
            if (selColumnIndex < 0)
            {
                selColumnIndex = 0;
            }
            else if (selColumnIndex >= 2)
            {
                selColumnIndex = 1;
            }

            //activate button
            ElvizoMenuButton activatedElvizoButton = null;

            if (selCatRow >= 0)
            {
                activatedElvizoButton = scrollViewCategories.Elements[selCatRow].GetComponent<ObstacleSelCategoryElement>().ButtonLeft;

                if (selColumnIndex == 1)
                {
                    //right column button
                    activatedElvizoButton = scrollViewCategories.Elements[selCatRow].GetComponent<ObstacleSelCategoryElement>().ButtonRight;

                    // A row with an odd leftover category has no right button, so focus falls back
                    // to the left button and the column resets.
                    if (activatedElvizoButton == null)
                    {
                        activatedElvizoButton = scrollViewCategories.Elements[selCatRow].GetComponent<ObstacleSelCategoryElement>().ButtonLeft;

                        selColumnIndex = 0;
                    }
                }
            }
            else
            {
                activatedElvizoButton = buttonExitBuilding;
            }

            buttonSelector.AttachedButton = activatedElvizoButton;

            scrollViewCategories.ScrollToIndex(selCatRow);

            if (inputManager.PlayerInputs[SplitscreenPlayerIndex].GetMouseButton0Down())
            {
                inputManager.PlayerInputs[SplitscreenPlayerIndex].ActivateCooldownMouse0();

                Debug.Log("Confirmed Category");

                activatedElvizoButton.ClickDown();
                activatedElvizoButton.ClickUp(Vector3.zero);
                activatedElvizoButton.PointerExit();

                // Confirming a category switches to the obstacle bar; confirming the exit button
                // stays in CATEGORIES.
                if (selCatRow >= 0)
                    selMode = CatButtonSelMode.OBSTACLES;
            }
        }
        else if (selMode == CatButtonSelMode.OBSTACLES)
        {
            //nothing to select in this category
            if (scrollViewObstacleBar.Elements.Count == 0)
            {
                selMode = CatButtonSelMode.CATEGORIES;
                return;
            }

            if (inputManager.PlayerInputs[SplitscreenPlayerIndex].GetCrossRightDown())
            {
                selObstacleIndex += 1;
            }
            else if (inputManager.PlayerInputs[SplitscreenPlayerIndex].GetCrossLeftDown())
            {
                selObstacleIndex -= 1;
            }

            //re-placing indices
            if (selObstacleIndex < 0)
            {
                selObstacleIndex = 0;
            }
            else if (selObstacleIndex >= scrollViewObstacleBar.Elements.Count)
            {
                selObstacleIndex = scrollViewObstacleBar.Elements.Count - 1;
            }

            //activate button
            ElvizoMenuButton activatedElvizoButton = scrollViewObstacleBar.Elements[selObstacleIndex].GetComponent<ObstacleSelObstacleElement>().ButtonObstacle;

            buttonSelector.AttachedButton = activatedElvizoButton;

            scrollViewObstacleBar.ScrollToIndex(selObstacleIndex);

            // The back button is checked before the confirm button, so pressing both in one frame
            // backs out.
            if (inputManager.PlayerInputs[SplitscreenPlayerIndex].GetMouseButton1Down())
            {
                //exit obstacles bar selection
                inputManager.PlayerInputs[SplitscreenPlayerIndex].ActivateCooldownMouse1();
                selMode = CatButtonSelMode.CATEGORIES;
            }
            else if (inputManager.PlayerInputs[SplitscreenPlayerIndex].GetMouseButton0Down())
            {
                inputManager.PlayerInputs[SplitscreenPlayerIndex].ActivateCooldownMouse0();

                Debug.Log("Confirmed Obstacle");

                activatedElvizoButton.ClickDown();
                activatedElvizoButton.ClickUp(Vector3.zero);
                activatedElvizoButton.PointerExit();

                //activating build obstacle
                selMode = CatButtonSelMode.BUILD;
            }
        }
        else if (selMode == CatButtonSelMode.BUILD)
        {
            // In BUILD, the back button clicks the same obstacle button again and returns to
            // OBSTACLES. This relies on selObstacleIndex still pointing at that element.
            if (inputManager.PlayerInputs[SplitscreenPlayerIndex].GetMouseButton1Down())
            {
                ElvizoMenuButton activatedElvizoButton = scrollViewObstacleBar.Elements[selObstacleIndex].GetComponent<ObstacleSelObstacleElement>().ButtonObstacle;

                inputManager.PlayerInputs[SplitscreenPlayerIndex].ActivateCooldownMouse1();

                activatedElvizoButton.ClickDown();
                activatedElvizoButton.ClickUp(Vector3.zero);
                activatedElvizoButton.PointerExit();

                selMode = CatButtonSelMode.OBSTACLES;
            }
        }
    }

    public override Transform ExitButtonTransform
    {
        get
        {
            return buttonExitBuilding.transform;
        }
    }

    void checkGamepadActive()
    {
        // Caches whether the player's Device is not -1.
        if (isGamepadActive != (inputManager.PlayerInputs[SplitscreenPlayerIndex].Device != -1))
            isGamepadActive = (inputManager.PlayerInputs[SplitscreenPlayerIndex].Device != -1);
    }

    public override bool IsVisible
    {
        get
        {
            return base.IsVisible;
        }
        set
        {
            base.IsVisible = value;

            // With a gamepad, the cursor is hidden while the panel is visible.
            if (inputManager.PlayerInputs[SplitscreenPlayerIndex].Device != -1)
                elvizoMenuRaycaster.CursorVisible = !IsVisible;

            if (IsVisible)
            {
                //set first button
                buttonSelector.AttachedButton = scrollViewCategories.Elements[0].GetComponent<ObstacleSelCategoryElement>().ButtonLeft;

                scrollViewCategories.ScrollToIndex(0);

                selMode = CatButtonSelMode.CATEGORIES;
            }
        }
    }
}
