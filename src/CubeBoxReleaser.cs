/*
 * After a short delay, eases the bell object toward the end position, speeding up the easing each
 * frame.
 */
using UnityEngine;

public class CubeBoxReleaser : MonoBehaviour
{
    [SerializeField]
    private GameObject releaseParticles, Glocke;
    [SerializeField]
    private Transform partPos, endPos;
    [SerializeField]
    private float movementSpeed;
    [SerializeField]
    private float movementAcc;
    [SerializeField]
    private AnimationCurve liftCurve;
    private Transform startPos;
    private float timeUntilRelease = 0.75f;

    // Use this for initialization
    void Start()
    {
        releaseParticles.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        // The first 0.75 seconds only count down; nothing moves yet.
        if (timeUntilRelease > 0)
        {
            timeUntilRelease -= Time.deltaTime;
            return;
        }
        // Lerping from the current position covers the fraction movementSpeed × deltaTime of the
        // remaining gap each frame, so motion slows as it nears the end.
        Glocke.gameObject.transform.position = Vector3.Lerp(Glocke.gameObject.transform.position, endPos.transform.position, movementSpeed * Time.deltaTime);
        if (movementSpeed < 5)
        {
            // Added per frame, not per second, and stops once the speed reaches 5 or more.
            movementSpeed += movementAcc;
        }
    }
}
