using UnityEngine;

/// <summary>
/// The "press R to reset" hint shown over a stuck player; it follows PlayerTransform at an offset
/// (the spawner destroys it after a few seconds).
/// </summary>
public class ResetRHint : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField] private Vector3 offset = new Vector3(0f, 1.5f, 0f);

    /// <summary>
    /// The player the hint stays over; set right after the hint is instantiated.
    /// </summary>
    public Transform PlayerTransform;

    void LateUpdate()
    {
        if (PlayerTransform != null)
        {
            transform.position = PlayerTransform.position + offset;
        }
    }
}
