/*
 * Obstacle subclass holding a boost trigger reference, with empty Start and Update.
 */
using UnityEngine;

public class ObstacleSlimeBlock : Obstacle
{
    [Header("References")]
    [SerializeField] private CanonBoostTrigger trigger;

    void Start()
    {

    }


    void Update()
    {

    }
}
