/*
 * Shows a gameplay hint once the player has stayed long enough in the lobby, outside tutorials and
 * buildings. Update drives a timed state machine: the cube moves in, the panel scales up, a random
 * translated tip shows for 8 seconds, the panel scales down, the cube moves out, and a 25-second
 * cooldown runs before the state returns to idle. The hints option is read once in Start, and
 * TIPS_DISABLED is never left.
 */
using UnityEngine;

public class IngameTipCube : MonoBehaviour
{
    [SerializeField]
    private ElvizoAnim tipCubeAnim;

    [SerializeField]
    private Transform tipCubePosVisible;

    [SerializeField]
    private Transform tipCubePosInvisible;

    [SerializeField]
    private ElvizoAnim tipsPanelAnim;

    [SerializeField]
    private ElvizoAnim tipTextAnim;

    [SerializeField]
    private GUIIngame guiIngame;

    [SerializeField]
    private float timeUntilVisible = 5f;

    private Network network;

    private TipState tipState;

    private float stateCounter;

    private float inLobbyFor = 0f;

    // Use this for initialization
    void Start()
    {
        network = FindObjectOfType<Network>();
        // Both the transform and the anim's Scale are set, so the panel starts hidden from the
        // first frame; the cube's position is handled the same way below.
        tipsPanelAnim.transform.localScale = new Vector3(0f, 0f, 1f);
        tipsPanelAnim.Scale = new Vector3(0f, 0f, 1f);
        tipTextAnim.Text = "";
        tipCubeAnim.transform.localPosition = tipCubePosInvisible.localPosition;
        tipCubeAnim.LocalPosition = tipCubePosInvisible.localPosition;
        if ((bool)FileManager.GetValue("options-gameplay-hints", true))
        {
            tipState = TipState.IDLE;
        }
        else
        {
            tipState = TipState.TIPS_DISABLED;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (tipState == TipState.IDLE)
        {
            // Time only accumulates while all three conditions hold, and any other frame resets
            // it, so the wait must be continuous.
            if (!Network.IsTutorial && network.State == GameState.LOBBY && !guiIngame.IsInBuilding)
            {
                inLobbyFor += Time.deltaTime;
                if (inLobbyFor >= timeUntilVisible)
                {
                    // In the obstacle shop the timer restarts instead of showing a tip; with the
                    // default 5 seconds, the next check comes at 10 seconds.
                    if (guiIngame.IsInObstacleShop)
                    {
                        inLobbyFor = 0f;
                    }
                    else
                    {
                        showTip();
                    }
                }
            }
            else
            {
                inLobbyFor = 0f;
            }
        }
        // The states are checked one after another in a single frame, so after a transition the
        // next block already subtracts this frame's delta from the new counter.
        if (tipState == TipState.CUBE_IN)
        {
            stateCounter -= Time.deltaTime;
            if (stateCounter <= 0f)
            {
                tipState = TipState.PANEL_SCALE;
                stateCounter = 0.25f;
                tipsPanelAnim.Scale = new Vector3(1f, 1f, 1f);
            }
        }
        if (tipState == TipState.PANEL_SCALE)
        {
            stateCounter -= Time.deltaTime;
            if(stateCounter <= 0f)
            {
                tipState = TipState.TEXT_IN;
                stateCounter = 8f;
                tipTextAnim.Text = getRandomTip();
            }
        }
        if (tipState == TipState.TEXT_IN)
        {
            stateCounter -= Time.deltaTime;
            if (stateCounter <= 0f)
            {
                tipState = TipState.PANEL_SCALE_DOWN;
                stateCounter = 0.25f;
                tipsPanelAnim.Scale = new Vector3(0f, 0f, 1f);
            }
        }
        if (tipState == TipState.PANEL_SCALE_DOWN)
        {
            stateCounter -= Time.deltaTime;
            if (stateCounter <= 0f)
            {
                tipState = TipState.CUBE_OUT;
                // With the default wait, one cycle takes about 0.5 + 0.25 + 8 + 0.25 = 9 seconds
                // visible, then 25 seconds of cooldown, then at least 5 more seconds in the lobby
                // before the next tip.
                stateCounter = 25f;
                tipTextAnim.Text = "";
                tipCubeAnim.LocalPosition = tipCubePosInvisible.localPosition;
            }
        }
        if (tipState == TipState.CUBE_OUT)
        {
            stateCounter -= Time.deltaTime;
            if (stateCounter <= 0f)
            {
                tipState = TipState.IDLE;
                stateCounter = 0f;
            }
        }
    }

    private void showTip()
    {
        tipCubeAnim.LocalPosition = tipCubePosVisible.localPosition;
        tipState = TipState.CUBE_IN;
        stateCounter = 0.5f;
    }

    private string getRandomTip()
    {
        // The integer overload of Random.Range excludes the upper bound, so 10 tips give an index
        // from 0 to 9; the chosen entry is then passed through translation.
        return GenLanguage.Translate(IngameTipps.Inst.tipps[Random.Range(0, IngameTipps.Inst.tipps.Length)]);
    }
}
