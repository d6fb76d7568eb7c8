using UnityEngine;

/// <summary>
/// A three-state switch (ON, OFF, NEUTRAL) whose selection marker is moved to one of three placed
/// transforms. Button handlers only change the state. Update notices the change and hands the
/// matching position to the marker's ElvizoAnim. An optional exclusive partner switch is kept from
/// being ON at the same time as this one.
/// </summary>
public class MatchmakingGamemodeSwitch : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private ElvizoAnim selectionAnim;

    [SerializeField] private Transform selectionOn;
    [SerializeField] private Transform selectionOff;
    [SerializeField] private Transform selectionNeutral;
    [SerializeField] private MatchmakingGamemodeSwitch exclusiveSwitch;

    private GamemodeSwitchState oldSwitchState;
    private GamemodeSwitchState currentSwitchState;

    // Start is called before the first frame update
    void Start()
    {
        // Both the marker's transform and its LocalPosition property are set to neutral so they
        // agree from the first frame.
        selectionAnim.transform.localPosition = selectionNeutral.localPosition;
        selectionAnim.LocalPosition = selectionNeutral.localPosition;

        SwitchState = GamemodeSwitchState.NEUTRAL;
    }

    // Update is called once per frame
    void Update()
    {
        // Positions are only handed over when the state differs from the last one seen, not every
        // frame.
        if(oldSwitchState != SwitchState)
        {
            oldSwitchState = SwitchState;

            switch (currentSwitchState)
            {
                case GamemodeSwitchState.NEUTRAL:
                    selectionAnim.LocalPosition = selectionNeutral.localPosition;
                    break;
                case GamemodeSwitchState.ON:
                    selectionAnim.LocalPosition = selectionOn.localPosition;
                    break;
                case GamemodeSwitchState.OFF:
                    selectionAnim.LocalPosition = selectionOff.localPosition;
                    break;
            }
        }
    }

    public void ButtonClickOn()
    {
        SwitchState = GamemodeSwitchState.ON;
        // Turning this switch ON forces the partner to OFF unless it already is.
        if(exclusiveSwitch != null && exclusiveSwitch.SwitchState != GamemodeSwitchState.OFF)
        {
            exclusiveSwitch.SwitchState = GamemodeSwitchState.OFF;
        }
    }

    public void ButtonClickOff()
    {
        // Switching OFF leaves the partner untouched.
        SwitchState = GamemodeSwitchState.OFF;
    }

    public void ButtonClickNeutral() 
    {
        SwitchState = GamemodeSwitchState.NEUTRAL;
        // Going neutral also takes the partner out of ON, so the pair can't stay with one ON and
        // one neutral.
        if (exclusiveSwitch != null && exclusiveSwitch.SwitchState == GamemodeSwitchState.ON)
        {
            exclusiveSwitch.SwitchState = GamemodeSwitchState.NEUTRAL;
        }
    }

    public GamemodeSwitchState SwitchState { get => currentSwitchState; set => currentSwitchState = value; }

}
