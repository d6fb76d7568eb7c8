using UnityEngine;

/// <summary>
/// A player's decal handler, the type of PlayerMovement.PlayerDecalHandler. The scripts call none
/// of its members.
/// </summary>
public class PlayerDecalHandler : MonoBehaviour
{
}
