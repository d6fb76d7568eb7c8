using UnityEngine;

/// <summary>
/// Marker the glow cube travels to; its rotation applies while the cube heads to this corner.
/// </summary>
public class HintsPanelGlowCorner : MonoBehaviour
{
    [SerializeField]
    private Vector3 targetCubeRotation = Vector3.zero;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public Vector3 CubeRotation { get { return targetCubeRotation; } }
}
