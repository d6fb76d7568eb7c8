/*
 * Spins a transform by sampling an animation curve at a phase s that advances at turnSpeed per
 * second, applying the curve value as Euler degrees on the chosen axes only. While IsTurning is
 * set the phase loops; once cleared, it runs on to 1 and holds there.
 */
using UnityEngine;

public class GUILegendCubeTurner : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField] private AnimationCurve accelerateCurve;
    [SerializeField] private float turnSpeed = 1f;

    [SerializeField] private Vector3Int rotationAxes = Vector3Int.zero;
    private Vector3 rotationAxesF = Vector3.zero;

    private float s;
    private bool isTurning;

    void Start()
    {
        // Each axis is limited to -1, 0 or 1, so the axes only pick and flip directions.
        rotationAxesF = new Vector3(Mathf.Clamp(rotationAxes.x, -1, 1), Mathf.Clamp(rotationAxes.y, -1, 1), Mathf.Clamp(rotationAxes.z, -1, 1));
    }

    void Update()
    {
        if (isTurning)
        {
            s += Time.deltaTime * turnSpeed;
            // Pulling s back by a third keeps it cycling between 1/3 and 2/3; for example, 0.70
            // becomes 0.37.
            if (s >= 2f / 3)
            {
                s -= 1f / 3;
            }
            transform.localRotation = Quaternion.Euler(accelerateCurve.Evaluate(s) * rotationAxesF);
        }
        else
        {
            if (s > 0)
            {
                s += Time.deltaTime * turnSpeed;

                s = Mathf.Clamp(s, 0, 1);
                if (s >= 1)
                {
                    isTurning = false;
                }

                transform.localRotation = Quaternion.Euler(accelerateCurve.Evaluate(s) * rotationAxesF);
            }
        }
    }

    public bool IsTurning
    {
        get { return isTurning; }
        set { isTurning = value; }
    }
}
