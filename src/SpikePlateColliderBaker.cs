using UnityEngine;

/// <summary>
/// Also runs in the editor. Setting bakeBoxColliders adds one trigger BoxCollider per listed
/// transform, centered at that transform's localPosition and sized to colliderScale. The flag is
/// then cleared, so the colliders are added once per toggle.
/// </summary>
[ExecuteInEditMode]
public class SpikePlateColliderBaker : MonoBehaviour
{
    public bool bakeBoxColliders;
    public Transform[] transformsWithColliders;
    /// <summary>
    /// Defaults to zero size, so it must be set before baking.
    /// </summary>
    public Vector3 colliderScale = Vector3.zero;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(bakeBoxColliders)
        {
            // Clearing the flag first keeps the next Update from adding the colliders again.
            bakeBoxColliders = false;
            for (int i = 0; i < transformsWithColliders.Length; i++)
            {
                BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
                // localPosition is relative to the listed transform's parent, while center is in
                // this object's space, so the two line up when the listed transforms are direct
                // children of this object.
                boxCollider.center = transformsWithColliders[i].localPosition;
                boxCollider.size = colliderScale;
                boxCollider.isTrigger = true;
            }
        }
    }
}
