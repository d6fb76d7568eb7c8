using UnityEngine;

/// <summary>
/// Removes its own GameObject a fixed time after it starts; destroyAfter is read once in Start.
/// </summary>
public class InstPing : MonoBehaviour
{
    [SerializeField]
    private float destroyAfter = 4;

    // Start is called before the first frame update
    void Start()
    {
        Destroy(gameObject, destroyAfter);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
