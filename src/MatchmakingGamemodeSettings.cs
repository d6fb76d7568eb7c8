/*
 * Gathers the game-mode choices of one screen behind a single component. There are four
 * three-state switches and a map selector. Each property reads and writes straight through to the
 * referenced component, so nothing is stored here and the value shown on screen is the value read.
 */
using UnityEngine;

public class MatchmakingGamemodeSettings : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private MatchmakingGamemodeSwitch switchTeamrace;
    [SerializeField] private MatchmakingGamemodeSwitch switchSkills;
    [SerializeField] private MatchmakingGamemodeSwitch switchRapidmode;
    [SerializeField] private MatchmakingGamemodeSwitch switchMariokart;

    [SerializeField] private MatchmakingGamemodeMap mapSelector;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public GamemodeSwitchState SwitchTeamrace { get => switchTeamrace.SwitchState; set => switchTeamrace.SwitchState = value; }
    public GamemodeSwitchState SwitchSkills { get => switchSkills.SwitchState; set => switchSkills.SwitchState = value; }
    public GamemodeSwitchState SwitchRapid { get => switchRapidmode.SwitchState; set => switchRapidmode.SwitchState = value; }
    public GamemodeSwitchState SwitchMariokart { get => switchMariokart.SwitchState; set => switchMariokart.SwitchState = value; }
    public int SelectedMap { get => mapSelector.SelectedMap; set => mapSelector.SelectedMap = value; }
}
