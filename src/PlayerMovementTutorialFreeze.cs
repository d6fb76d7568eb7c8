/*
 * Strategy with empty fixed-step and stop hooks, applying no movement.
 */
using UnityEngine;
using UnityEngine.Events;
public class PlayerMovementTutorialFreeze : PlayerMovementStrategy
{

    public override void FixedUpdate() { }
    public override void StopMovement() { }
}
