/*
 * Every frame rotates the object so that its up axis points along world up.
 */
using UnityEngine;

public class TransformUprighter : MonoBehaviour
{
    private void Start()
    {
        
    }

    private void Update()
    {
        transform.up = Vector3.up;
    }
}
