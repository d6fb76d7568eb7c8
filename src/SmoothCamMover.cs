using UnityEngine;

/// <summary>
/// Moves the object toward PosB in one of two modes. Smooth mode lerps by movementSpeed times the
/// frame time, which covers a share of the remaining distance each frame, and can also lerp the
/// rotation toward a target. The other mode moves at a constant rate straight to PosB. In both
/// modes the speed grows by its increment every frame, so faster frame rates speed up sooner.
/// </summary>
public class SmoothCamMover : MonoBehaviour
{
    [SerializeField] private Transform PosB;
    [SerializeField] private float movementSpeed;
    [SerializeField] private float movementAcc = 0.005f;
    [SerializeField] private float rotationSpeed;
    [SerializeField] private float rotationAcc = 0.001f;
    [SerializeField] private Transform rontation;
    [SerializeField] private bool isSmooth;
    [SerializeField] private bool isRotating;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (isSmooth)
        {
            // With movementSpeed 2 at 60 frames per second, each frame covers about 3 percent of
            // the distance left.
            transform.position = Vector3.Lerp(this.transform.position, PosB.position, movementSpeed * Time.deltaTime);
            movementSpeed += movementAcc;

            if (isRotating)
            {
                transform.rotation = Quaternion.Lerp(this.transform.rotation, rontation.rotation, Time.deltaTime * rotationSpeed);
                rotationSpeed += rotationAcc;
            }
        }
        else
        {
            // MoveTowards never overshoots, so the object stops exactly on PosB.
            transform.position = Vector3.MoveTowards(transform.position, PosB.position, movementSpeed * Time.deltaTime);
            movementSpeed += movementAcc;
        }
    }
}
