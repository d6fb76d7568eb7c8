/*
 * Shows the build-phase countdown on several text meshes as m:ss, turns the text red when little
 * time is left, and plays a warning sound when the time crosses the critical threshold. Start
 * registers the instance with Network and subscribes to its state changes. A change to ALL_READY
 * blanks the display.
 */
using TMPro;
using UnityEngine;

public class BuildTimeLeft : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField] private float criticalTime = 10f;
    [SerializeField] private float redTime = 20f;
    [SerializeField] private Color redTextColor = Color.red;
    private Color normalColor = Color.white;

    [Space]
    [Header("References")]
    [SerializeField] private TextMeshPro[] textMeshesCountdown;
    private float oldTime;

    private Network network;

    void Start()
    {
        this.network = FindObjectOfType<Network>();
        this.network.BuildTimeLeft = this;
        this.network.GameStateChange += Network_GameStateChange;
        // The normal colour is taken from the first text mesh, so the array must not be empty.
        this.normalColor = this.textMeshesCountdown[0].color;

        this.SetTimeLeft(0f);
    }

    private void Network_GameStateChange(GameState newState, GameState oldState)
    {
        if (newState == GameState.ALL_READY)
        {
            // Only resets if the last value shown was above zero.
            if(this.oldTime > 0f)
                this.SetTimeLeft(0f);
        }
    }

    void Update()
    {
    }

    public void SetTimeLeft(float timeLeft)
    {
        // All thresholds below compare against the corrected time, not the raw value passed in.
        timeLeft /= Utils.TimeCorrectionFactor;

        // Fires only on the call that crosses downward past criticalTime; zero is excluded so that
        // a reset stays silent.
        if (this.oldTime > this.criticalTime && timeLeft <= this.criticalTime && timeLeft != 0f)
        {
            AudioManager.Play("Build_Few_Time_Left");
        }

        // Adding 0.99 before truncating rounds most fractions up: 4.2 shows as 5, and 65.0 gives 1
        // minute and 5 seconds, shown as "1:05".
        int textNumber = (int)(timeLeft + .99f);

        int minutes = textNumber / 60;
        int seconds = textNumber % 60;
        string text = minutes.ToString() + ":" + (seconds < 10 ? "0" : "") + seconds.ToString();

        // Hidden at zero or below, and from 300 upward.
        if (timeLeft <= 0f || timeLeft >= 300f)
            text = "";

        for (int i = 0; i < textMeshesCountdown.Length; i++)
        {
            textMeshesCountdown[i].text = text;

            if (timeLeft <= this.redTime)
            {
                this.textMeshesCountdown[i].color = this.redTextColor;
            }
            else
            {
                this.textMeshesCountdown[i].color = this.normalColor;
            }
        }
        this.oldTime = timeLeft;
    }
}
