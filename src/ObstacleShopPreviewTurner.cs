using UnityEngine;

public class ObstacleShopPreviewTurner : MonoBehaviour
{
    [SerializeField] private float turnSpeed = 1;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // turnSpeed is measured in degrees per second around the local Y axis.
        transform.Rotate(0, turnSpeed * Time.deltaTime, 0, Space.Self);
    }
}
