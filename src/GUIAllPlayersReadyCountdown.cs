/*
 * Shows the start countdown text while all players are ready. At Start it registers itself with
 * the Network it finds and clears the text. SetSecondsLeft writes the text for a given second, and
 * Update clears it once the game state becomes GAME.
 */
using UnityEngine;
using TMPro;

public class GUIAllPlayersReadyCountdown : MonoBehaviour
{
    [Header("References")]
    [SerializeField]
    private TextMeshPro textCountdown;

    private ElvizoAnim textAnim;

    private Network network;
    private GameState oldState;

    private float makeTextInvisibleIn = 0f;

    // Start is called before the first frame update
    void Start()
    {
        network = FindObjectOfType<Network>();
        network.GUIAllPlayersReadyCountdown = this;
        textAnim = textCountdown.GetComponent<ElvizoAnim>();
        textCountdown.text = "";
    }

    // Update is called once per frame
    void Update()
    {
        // This reacts only on the frame the state changes; leaving ALL_READY for any state other
        // than GAME arms a one-second timer instead of clearing the text.
        if(oldState != network.State)
        {
            if(network.State != GameState.ALL_READY)
            {
                if(network.State == GameState.GAME)
                {
                    textCountdown.text = "";
                }
                else
                {
                    makeTextInvisibleIn = 1f;
                }
            }
            oldState = network.State;
        }

        if(makeTextInvisibleIn > 0f)
        {
            makeTextInvisibleIn -= Time.deltaTime;
            if(makeTextInvisibleIn <= 0f)
            {
                makeTextInvisibleIn = 0f;
            }
        }
    }

    public void SetSecondsLeft(byte secondsLeft)
    {
        AudioManager.Play("Game start countdown tick");
        // Each call plays the tick, including calls that blank the text; for example 3 gives
        // "Start in: 3", 0 gives the starting message, and 250 to 255 blank it.
        if (secondsLeft == 0)
        {
            textCountdown.text = GenLanguage.Translate("Starting...");
        }
        else if (secondsLeft >= 250)
        {
            textCountdown.text = "";
        }
        else
        {
            textCountdown.text = GenLanguage.Translate("Start in: ") + secondsLeft.ToString();
        }
    }
}
