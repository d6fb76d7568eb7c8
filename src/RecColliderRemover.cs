/*
 * On Awake, recursively destroys every collider and MonoBehaviour on all descendants of this
 * object. Destroy is deferred until the end of the frame, so the components are still present
 * while the hierarchy is walked.
 */
using UnityEngine;

public class RecColliderRemover : MonoBehaviour
{
    private void Awake()
    {
        // The walk starts at the children, so components on this object, including this one, are
        // kept.
        for (int i = 0; i < transform.childCount; i++)
        {
            removeRec(transform.GetChild(i));
        }
    }

    private void Start()
    {
        
    }

    private void Update()
    {
        
    }

    private void removeRec(Transform trans)
    {
        // Children are processed before the object's own components, making the walk depth first.
        for (int i = 0; i < trans.childCount; i++)
        {
            removeRec(trans.GetChild(i));
        }

        if (trans.GetComponent<BoxCollider>() != null)
        {
            Destroy(trans.GetComponent<BoxCollider>());
        }
        if (trans.GetComponent<SphereCollider>() != null)
        {
            Destroy(trans.GetComponent<SphereCollider>());
        }
        if (trans.GetComponent<MeshCollider>() != null)
        {
            Destroy(trans.GetComponent<MeshCollider>());
        }
        // Every remaining collider and script on the object is removed, not just the first.
        foreach (Collider col in trans.GetComponents<Collider>())
        {
            Destroy(col);
        }

        foreach (MonoBehaviour mb in trans.GetComponents<MonoBehaviour>())
        {
            Destroy(mb);
        }
    }
}
