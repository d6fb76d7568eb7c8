/*
 * Shows the obstacle edit UI for its Obstacle when it starts and hides that UI when destroyed;
 * Obstacle.SetBeingEdited spawns it and assigns ObstacleEditUI, Obstacle and EnterQuickMode right
 * after instantiating it.
 */
using UnityEngine;

public class EditableObstacle : MonoBehaviour
{
    public ObstacleEditUI ObstacleEditUI { get { return obstacleEditUI; } set { obstacleEditUI = value; } }
    public Camera Camera { get; set; }
    public Obstacle Obstacle { get; set; }
    public bool EnterQuickMode { get; set; }
    public int TranslationMode { get; set; }
    public int SplitscreenPlayerIndex { get; set; }
    public GamepadButtonSelector GamepadButtonSelector { get; set; }
    public CreditsManager CreditsManager { get; set; }

    protected ObstacleEditUI obstacleEditUI;

    protected ElvizoInputManager inputManager;
    protected MapsManager mapsManager;

    // Start is called before the first frame update
    protected void Start()
    {
        // ObstacleEditUI must be assigned before Start runs; the UI receives both the obstacle and
        // this editor.
        obstacleEditUI.Show(Obstacle, this);

        inputManager = FindObjectOfType<ElvizoInputManager>();
        mapsManager = FindObjectOfType<MapsManager>();
    }

    // Update is called once per frame
    protected void Update()
    {
    }

    protected void OnDestroy()
    {
        // The UI is hidden only if one was assigned.
        if (obstacleEditUI != null)
        {
            obstacleEditUI.Hide();
        }
    }
}
