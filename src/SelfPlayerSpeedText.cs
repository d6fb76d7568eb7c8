/*
 * Displays the local player's speed on a floating label, filling in the base class's per-frame
 * placement with that player's turn angle.
 */
using UnityEngine;

public class SelfPlayerSpeedText : PlayerSpeedText
{
    [Header("[SelfPlayerSpeedText] References")]
    [SerializeField]
    private PlayerMovement playerMovement;

    protected override void Start()
    {
        base.Start();

        playerTransform = playerMovement.transform;
    }

    protected override void Update()
    {
        base.Update();

        setDisplayedSpeed(playerMovement.Velocity.magnitude);
    }

    protected override void orientateText(Transform textPivot)
    {
        float yDegree = playerMovement.CurrentTurnDegree;

        // Rotating the stored offset by the turn angle keeps the label at the same spot relative
        // to the player's heading.
        textPivot.position = playerTransform.position + Quaternion.Euler(0, yDegree, 0) * textPivotOffset;
        textPivot.rotation = Quaternion.Euler(0, yDegree, 0);
    }
}
