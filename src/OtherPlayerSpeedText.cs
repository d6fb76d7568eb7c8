/*
 * Displays a remote player's speed on a floating label, filling in the base class's per-frame
 * placement with that player's turn angle.
 */
using UnityEngine;

public class OtherPlayerSpeedText : PlayerSpeedText
{
    [Header("[OtherPlayerSpeedText] References")]
    [SerializeField]
    private OtherPlayer otherPlayer;

    protected override void Start()
    {
        base.Start();

        playerTransform = otherPlayer.transform;
    }

    protected override void Update()
    {
        base.Update();

        setDisplayedSpeed(otherPlayer.Velocity.magnitude);
    }

    protected override void orientateText(Transform textPivot)
    {
        float yDegree = otherPlayer.CurrentTurnDegree;

        // The stored offset is rotated about Y by the turn angle, so the label keeps its place
        // relative to the player's heading.
        textPivot.position = playerTransform.position + Quaternion.Euler(0, yDegree, 0) * textPivotOffset;
        textPivot.rotation = Quaternion.Euler(0, yDegree, 0);
    }
}
