using UnityEngine;

public class TrailHelix : MonoBehaviour
{
    [SerializeField]
    private float rotationSpeed = 1f;

    private float runningZ;
    private Rigidbody rigidbody;

    // Start is called before the first frame update
    void Start()
    {
        rigidbody = transform.parent.GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        // Facing is rebuilt from the parent's velocity each frame, then rolled by an angle that
        // grows with speed, so faster movement twists the trail faster.
        transform.up = Vector3.up;
        transform.forward = rigidbody.velocity;
        runningZ += rotationSpeed * Time.deltaTime * rigidbody.velocity.magnitude;
        transform.Rotate(0f, 0f, runningZ, Space.Self);
        transform.localPosition = Vector3.zero;
    }
}
