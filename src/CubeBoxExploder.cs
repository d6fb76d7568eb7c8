/*
 * After a delay, swaps an intact box for its broken version, turns on particles and pushes the
 * pieces apart with impulses, once per instance.
 */
using UnityEngine;

public class CubeBoxExploder : MonoBehaviour
{
    [SerializeField]
    private GameObject destroyedBox;
    [SerializeField]
    private GameObject cubeBox;
    [SerializeField]
    private GameObject particles;
    [SerializeField]
    private float forceMultiplicator;
    private Vector3 m_EulerAngleVelocity;
    [SerializeField]
    private Rigidbody[] rigs;
    [SerializeField]
    private float timeUntilExploding = 2f;
    private bool isExploded;

    // Use this for initialization
    void Start()
    {
        // Only the intact box is visible until the explosion.
        destroyedBox.SetActive(false);
        particles.SetActive(false);
        cubeBox.SetActive(true);
        isExploded = false;
    }

    // Update is called once per frame
    void Update()
    {
        timeUntilExploding -= Time.deltaTime;
        if (timeUntilExploding <= 0 && isExploded == false)
        {
            // The flag is set before the call so later frames, where the timer stays below zero,
            // do not explode the box again.
            isExploded = true;
            DestroyedBox();
        }
    }

    private void DestroyedBox()
    {
        particles.SetActive(true);
        destroyedBox.SetActive(true);
        cubeBox.SetActive(false);

        // Each of the first five bodies is pushed along its own axis (back, up, left, right,
        // forward) with strength forceMultiplicator, so rigs needs at least five entries.
        rigs[0].AddForce(new Vector3(0, 0, -1 * forceMultiplicator), ForceMode.Impulse);
        rigs[1].AddForce(new Vector3(0, 1 * forceMultiplicator, 0), ForceMode.Impulse);
        rigs[2].AddForce(new Vector3(-1 * forceMultiplicator, 0, 0), ForceMode.Impulse);
        rigs[3].AddForce(new Vector3(1 * forceMultiplicator, 0, 0), ForceMode.Impulse);
        rigs[4].AddForce(new Vector3(0, 0, 1 * forceMultiplicator), ForceMode.Impulse);
        rigs[4].AddForce(new Vector3(0, 0, 0), ForceMode.Impulse);

        // Each body is turned by one fixed-timestep step of m_EulerAngleVelocity, relative to its
        // current rotation.
        for (int i = 0; i < rigs.Length; i++)
        {
            Quaternion deltaRotation = Quaternion.Euler(m_EulerAngleVelocity * Time.fixedDeltaTime);
            rigs[i].MoveRotation(rigs[i].rotation * deltaRotation);
        }
    }
}
