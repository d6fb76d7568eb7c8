using UnityEngine;

public class LightMover : MonoBehaviour
{
    [SerializeField]
    private GameObject sun, camera;
    private float y_Rot;

    // Use this for initialization
    void Start()
    {
        // Copies the camera's rotation y component each frame, so the sun follows the camera's
        // turn.
        y_Rot = camera.transform.rotation.y;
        sun.transform.rotation = new Quaternion(39.724f, y_Rot, 90, 0);
    }

    // Update is called once per frame
    void Update()
    {
        y_Rot = camera.transform.rotation.eulerAngles.y;
        sun.transform.rotation = Quaternion.Euler(39.724f, y_Rot, 90);
    }
}
