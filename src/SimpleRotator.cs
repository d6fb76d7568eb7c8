using UnityEngine;

public class SimpleRotator : MonoBehaviour
{
    [SerializeField] private float rotationSpeed;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Turns around the local Y axis at rotationSpeed degrees per second.
        transform.Rotate(0, rotationSpeed * Time.deltaTime, 0);
    }
}
