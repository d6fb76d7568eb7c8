/*
 * Base class for obstacle pickers. It holds the shared selection state: the selected obstacle id,
 * with -1 meaning none, along with the split-screen index, credits manager and gamepad highlight.
 * The selection, edit-exit and visibility hooks are empty virtuals for subclasses to fill.
 */
using UnityEngine;

public class ObstacleSelector : MonoBehaviour
{
    protected Network network;

    // Start is called before the first frame update
    protected void Start()
    {
        network = FindObjectOfType<Network>();
    }

    // Update is called once per frame
    protected void Update()
    {

    }

    public virtual void SelectCategory(ObstacleCategory obstacleCategory)
    {

    }

    public virtual void SelectObstacle(EvolvableObstacle evolvableObstacle)
    {

    }

    public virtual void SelectSpecialObstacle(int obstacleID)
    {

    }

    public virtual void SelectSpecialObstacle(int obstacleID, bool isSpecialObstacle)
    {

    }

    public bool IsSpecialObstacleSelected
    {
        get;
        protected set;
    }

    public int CurrentSelectedObstacle
    {
        get { return currentSelectedObstacle; }
        // A new id charges its credit cost as the obstacle in hand. If CreditsLeftToBuild is then
        // negative, a sound plays and the selection reverts to -1 with the in-hand credits
        // cleared, while -1 itself only clears them.
        protected set
        {
            currentSelectedObstacle = value;

            if (currentSelectedObstacle == -1)
            {
                CreditsManager.ClearCreditsObstacleInHand();
            }
            else
            {
                var creditCost = ObstaclesContainer.Inst.GetObstacleByID(CurrentSelectedObstacle).creditsCost;
                CreditsManager.AddCreditsObstacleInHand(creditCost);

                if (CreditsManager.CreditsLeftToBuild < 0)
                {
                    AudioManager.Play("Not_Enough_Credits");
                    currentSelectedObstacle = -1;
                    CreditsManager.ClearCreditsObstacleInHand();
                }
            }
        }
    }

    public void DeSelectCurrentObstacle()
    {
        CurrentSelectedObstacle = -1;
    }

    private int currentSelectedObstacle = -1;

    public int SplitscreenPlayerIndex
    {
        get;
        set;
    }

    public bool BlockBuildingCameraMovement
    {
        get;
        set;
    }

    public CreditsManager CreditsManager
    {
        get;
        set;
    }

    public virtual bool IsVisible
    {
        get { return false; }
        set {}
    }

    public virtual void EditModeExited()
    {

    }

    public GamepadButtonSelector GamepadButtonSelector
    {
        get;
        protected set;
    }
}
