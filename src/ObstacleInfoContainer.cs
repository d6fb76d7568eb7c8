/*
 * Carries one obstacle's type ID, its per-placement instance ID and its serialized state bytes.
 */
using UnityEngine;

public class ObstacleInfoContainer
{
    public int obstacleID;
    public int instanceID;
    public byte[] serializedBytes;
}
