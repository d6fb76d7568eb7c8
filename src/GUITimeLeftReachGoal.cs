/*
 * Shows a countdown of the time left to reach the goal during the game state, and slides the panel
 * in only for the final minute. The network object calls SetTimeLeft after Start registers this
 * component in its GUITimeLeftReachGoal list. makePanelVisible changes the animation target only
 * when visibility actually changes. Entering post-game clears the text and hides the panel.
 */
using UnityEngine;
using TMPro;

public class GUITimeLeftReachGoal : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private TextMeshPro textMeshTimeLeft;
    [SerializeField] private ElvizoAnim animMoving;
    [SerializeField] private Transform posVisible;
    [SerializeField] private Transform posInvisible;

    private bool isPanelVisible;
    private Network network;


    void Start()
    {
        animMoving.transform.position = posInvisible.position;
        animMoving.Position = posInvisible.position;

        network = FindObjectOfType<Network>();
        network.GUITimeLeftReachGoal.Add(this);

        network.GameStateChange += Network_GameStateChange;
    }

    private void Network_GameStateChange(GameState newState, GameState oldState)
    {
        if (newState == GameState.POST_GAME)
        {
            textMeshTimeLeft.text = "";
            makePanelVisible(false);
        }
    }

    void Update()
    {
        
    }

    private void makePanelVisible(bool visible)
    {
        if (visible != isPanelVisible)
        {
            isPanelVisible = visible;

            if (visible)
            {
                animMoving.Position = posVisible.position;
            }
            else
            {
                animMoving.Position = posInvisible.position;
            }
        }
    }

    private int timeLeftOld;

    public void SetTimeLeft(float time)
    {
        if (network.State == GameState.GAME)
        {
            // Adding 0.99 before truncating rounds positive times up. For example, 4.2 shows as
            // 0:05 and 59.5 as 1:00.
            int timei = (int) (time + 0.99f);
            int minutes = timei / 60;
            int seconds = timei % 60;
            if (timei != timeLeftOld)
            {
                timeLeftOld = timei;
                // The tick plays once per change of the whole-second value, for displayed values
                // of 5 and below.
                if (timei <= 5)
                {
                    AudioManager.Play("TimeLeftFinishRace_Tick");
                }
            }
            string text = minutes + ":" + ((seconds < 10 ? "0" : "") + seconds);
            if (time <= 0)
            {
                text = "";
            }
            // The panel is shown only while 0 < time < 60, so at zero the label reads just the
            // translated prefix.
            makePanelVisible(time > 0 && time < 60);
            textMeshTimeLeft.text = GenLanguage.Translate("Time Left: ") + text;
        }
    }
}
