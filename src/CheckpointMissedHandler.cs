/*
 * Shows a timed hint, a blinking checkpoint arrow plus text, for the number of seconds passed to
 * Show, then counts down in Update and hides both when the timer runs out. The gameplay-hints
 * option read in Start controls all of it: when that option is off, Show does nothing and no
 * countdown runs.
 */
using UnityEngine;

public class CheckpointMissedHandler : MonoBehaviour
{
    [Header("References")]
    [SerializeField]
    private GameObject visibleElements;
    [SerializeField]
    private ElvizoAnim appearText;
    [SerializeField]
    private GUICheckpointArrow checkpointArrow;

    private float shownFor = 0f;
    private bool isActive = true;

    // Start is called before the first frame update
    void Start()
    {
        bool value = (bool)FileManager.GetValue("options-gameplay-hints", true);
        isActive = value;

        appearText.Alpha = 0f;
        appearText.Visible = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (isActive && shownFor > 0)
        {
            shownFor -= Time.deltaTime;
            if (shownFor <= 0f)
            {
                hideElements();
            }
        }
    }

    public void Show(float seconds)
    {
        if (isActive)
        {
            // A new call overwrites any running countdown, so a repeated call restarts the full
            // duration; zero or negative seconds hide the hint at once.
            shownFor = seconds;
            if (shownFor > 0)
            {
                checkpointArrow.IsBlinking = true;
                appearText.Visible = true;
            }
            else
            {
                hideElements();
            }
        }
    }

    private void hideElements()
    {
        shownFor = 0f;
        checkpointArrow.IsBlinking = false;
        appearText.Visible = false;
    }
}
