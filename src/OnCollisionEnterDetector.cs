using UnityEngine;

/// <summary>
/// Passes this object's OnCollisionEnter on to subscribers of CollisionEnter, together with this
/// object's own Collider.
/// </summary>
public class OnCollisionEnterDetector : MonoBehaviour
{
    public delegate void CollisionEnterEvent(Collision c, Collider selfCollider);

    public event CollisionEnterEvent CollisionEnter;
    private Collider selfCollider;

    void Start()
    {
        selfCollider = GetComponent<Collider>();
    }


    void Update()
    {
        
    }

    private void OnCollisionEnter(Collision collision)
    {
        // With no subscribers the call is skipped.
        CollisionEnter?.Invoke(collision, selfCollider);
    }
}
