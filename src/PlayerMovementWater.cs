/*
 * Free movement whose jump handler is overridden to do nothing.
 */
using UnityEngine;

public class PlayerMovementWater : PlayerMovementFree
{
    protected override void handleJump()
    {
    }
}
