/*
 * Pulses the object's uniform scale by looping animCurveScale over animTime seconds and
 * multiplying it by animCurveFadeOut. The fade curve's input stays at 0 until FadeOut is called,
 * then climbs to 1 over fadeOutTime seconds and holds there.
 */
using UnityEngine;

public class ObstacleSelButtonPulser : MonoBehaviour
{
    [SerializeField]
    private AnimationCurve animCurveScale;
    [SerializeField]
    private AnimationCurve animCurveFadeOut;

    [SerializeField]
    private float animTime = 1f;
    [SerializeField]
    private float fadeOutTime = 1f;

    private float s = 0f;
    private float fadeOutS = 0f;
    private bool isFadingOut = false;

    void Start()
    {
        
    }

    void Update()
    {
        if (isFadingOut)
        {
            fadeOutS += Time.deltaTime / fadeOutTime;
            if (fadeOutS > 1f)
            {
                fadeOutS = 1f;
            }
        }

        s += Time.deltaTime / animTime;
        if (s >= 1f)
        {
            // Subtracting 1 instead of zeroing keeps the overshoot, so 1.02 becomes 0.02.
            s--;
        }

        transform.localScale = new Vector3(1f, 1f, 1f) * animCurveScale.Evaluate(s) * animCurveFadeOut.Evaluate(fadeOutS);
    }

    public void FadeOut()
    {
        isFadingOut = true;
    }
}
