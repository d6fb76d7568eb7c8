/*
 * Repeatedly swings pivotTransform about Z along animCurve. While s is above 1 it counts down a
 * random pause of randWaitTimeMin to randWaitTimeMax seconds, and from 1 down to 0 it plays the
 * curve over animTime seconds. Once s drops below 0, the next pause starts.
 */
using UnityEngine;

public class ReadyHammerAnim : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField]
    private float randWaitTimeMin = 0.2f;

    [SerializeField]
    private float randWaitTimeMax = 0.5f;

    [SerializeField]
    private float animTime = 1f;

    [SerializeField]
    private AnimationCurve animCurve;

    [Space]
    [Header("References")]
    [SerializeField]
    private Transform pivotTransform;

    private float s = 0f;

    private void Start()
    {

    }

    private void Update()
    {
        if (s > 1)
        {
            s -= Time.deltaTime;
        }
        else if (s >= 0)
        {
            s -= Time.deltaTime / animTime;

            pivotTransform.localRotation = Quaternion.Euler(0, 0, animCurve.Evaluate(1f - s));
        }
        else
        {
            s = 1 + Random.Range(randWaitTimeMin, randWaitTimeMax);
        }
    }
}
