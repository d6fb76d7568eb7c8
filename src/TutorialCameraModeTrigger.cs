/*
 * Reacts when an object tagged Player enters the trigger. A plain trigger stores the auto camera
 * turn option and applies cameraModeToSwitchTo to the player's current movement strategy on every
 * entry. A decider trigger asks the TutorialManager to show the camera mode panel, but only the
 * first time.
 */
using UnityEngine;

public class TutorialCameraModeTrigger : MonoBehaviour
{
    [SerializeField]
    private int cameraModeToSwitchTo;
    [SerializeField]
    private bool isDecider;

    private bool hasShown;
    private TutorialManager tutorialManager;

    // Start is called before the first frame update
    void Start()
    {
        tutorialManager = FindObjectOfType<TutorialManager>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            if (!isDecider)
            {
                FileManager.SetValue("options-gameplay-autocamturn", cameraModeToSwitchTo == 1);
                other.GetComponent<PlayerMovement>().CurrentStrategy.CameraMode = cameraModeToSwitchTo;
                Debug.Log("Switched camera mode to " + cameraModeToSwitchTo);
            } else
            {
                if(!hasShown)
                {
                    tutorialManager.ShowCamModeDecider();
                    hasShown = true;
                }
            }
        }
    }
}
