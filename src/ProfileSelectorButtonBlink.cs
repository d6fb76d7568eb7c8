/*
 * Pulses X and Y scale along animCurveScale, cycling phase s from 0 to 1 at blinkSpeed cycles per
 * second. After blinkTime it lets the current cycle finish, then destroys the object.
 */
using UnityEngine;

public class ProfileSelectorButtonBlink : MonoBehaviour
{
    [SerializeField]
    private float blinkSpeed = 1f;

    [SerializeField]
    private float blinkTime = 1f;

    [SerializeField]
    private AnimationCurve animCurveScale;

    private float s = 0f;
    private float time = 0;

    private void Start()
    {

    }

    private void Update()
    {
        s += Time.deltaTime * blinkSpeed;
        time += Time.deltaTime;

        if (time >= blinkTime)
        {
            if (s >= 1)
            {
                Destroy(gameObject);
            }
        }
        else if (s >= 1)
        {
            s -= 1;
        }
        

        transform.localScale = new Vector3(animCurveScale.Evaluate(s), animCurveScale.Evaluate(s), 1);
    }
}
