using UnityEngine;

public class NetworkReinstancer : MonoBehaviour
{
    [SerializeField]
    private GameObject networkPrefab;

    // Start is called before the first frame update
    void Start()
    {
        Debug.Log("Restarting network...");
        // Spawns a fresh network object, then removes this helper so it only runs once.
        Instantiate(networkPrefab);
        Destroy(this.gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
