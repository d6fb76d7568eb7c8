/*
 * Spins its object every frame at the given degrees per second around each local axis.
 */
using UnityEngine;

public class ObstacleSpinner : MonoBehaviour
{
    [SerializeField] private float spinStrX;
    [SerializeField] private float spinStrY;
    [SerializeField] private float spinStrZ;


    void Update()
    {
        transform.Rotate(spinStrX * Time.deltaTime, spinStrY * Time.deltaTime, spinStrZ * Time.deltaTime);
    }
}
