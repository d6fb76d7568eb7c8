/*
 * Base for a building camera that belongs to one split-screen player and can be switched active;
 * the base FlyTo does nothing, so subclasses override it.
 */
using UnityEngine;

public class BuildingCamera : MonoBehaviour
{
    protected Network network;

    public int SplitscreenPlayerIndex { get; set; }
    public byte SplitscreenPlayerID { get; set; }

    private bool wasActiveOnce = false;
    private bool isActive = false;
    public bool IsActive
    {
        get
        {
            return this.isActive;
        }
        set
        {
            this.isActive = value;
            if (this.isActive)
            {
                // Only the first activation moves the camera to the world origin; later
                // activations keep its position.
                if (!this.wasActiveOnce)
                {
                    this.wasActiveOnce = true;
                    transform.position = Vector3.zero;
                }
            }

            if (!this.isActive)
            {
                // Each deactivation unlocks and shows the mouse cursor.
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
            }
        }
    }

    private GameState oldGameState = GameState.NONE;

    protected void Start()
    {
        this.network = FindObjectOfType<Network>();
    }

    protected void Update()
    {
        // Tracks the last seen Network state without acting on it.
        if(oldGameState != this.network.State)
        {
            oldGameState = this.network.State;
        }
    }

    public virtual void FlyTo(Vector3 worldPosition)
    {

    }
}
