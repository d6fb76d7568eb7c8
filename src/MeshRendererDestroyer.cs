using UnityEngine;

/// <summary>
/// Removes this object's MeshRenderer and MeshFilter at start if they exist, then removes this
/// component itself. Notes is only text shown in the inspector.
/// </summary>
public class MeshRendererDestroyer : MonoBehaviour
{
    [TextArea]
    [Tooltip("Doesn't do anything. Just comments shown in inspector")]
    public string Notes = "This script destroys the MeshRenderer on this object";

    void Start()
    {
        var meshRenderer = GetComponent<MeshRenderer>();
        if (meshRenderer != null)
        {
            Destroy(meshRenderer);
        }
        var meshFilter = GetComponent<MeshFilter>();
        if (meshFilter != null)
        {
            Destroy(meshFilter);
        }
        // The component removes itself, so it does its work once.
        Destroy(GetComponent<MeshRendererDestroyer>());
    }

    void Update()
    {
        
    }
}
