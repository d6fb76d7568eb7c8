/*
 * Pulses a light by sampling an animation curve with a phase that loops from 0 to 1. With
 * animSpeed 0.1 one loop takes 10 seconds.
 */
using UnityEngine;

public class NuclearLighter : MonoBehaviour
{
    [SerializeField] private float animSpeed = 0.1f;
    [SerializeField] private Light nuclearLight;
    [SerializeField] private float startInt;
    [SerializeField] private float endInt;

    [SerializeField] private AnimationCurve animCurve;

    private float s;

    void Start()
    {
        nuclearLight.intensity = startInt;
    }

    
    void Update()
    {
        // Subtracting 1 rather than resetting to 0 keeps the overshoot, so the loop length doesn't
        // drift.
        if(s >= 1)
        {
            s -= 1;
        }

        s += Time.deltaTime * animSpeed;

        float t = animCurve.Evaluate(s);
        // The curve value is used directly as the intensity, so the curve sets the brightness
        // range.
        nuclearLight.intensity = t;
    }
}
