using UnityEngine;

/// <summary>
/// Turns the object around the world-space up axis at rotationSpeed degrees per second.
/// </summary>
public class ShipSteerer : MonoBehaviour
{
    [SerializeField] private float rotationSpeed;


    void Update()
    {
        transform.Rotate(new Vector3(0, -rotationSpeed * Time.deltaTime, 0));
    }
}
