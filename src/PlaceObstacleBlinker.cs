/*
 * Pulses an obstacle marker by looping a scale curve and multiplying it by a fade curve that eases
 * between hidden and shown. The IsBlinking setter reacts only to real changes. Switching on
 * re-enables every renderer and fades in; switching off fades out and disables the renderers once
 * the fade reaches zero.
 */
using UnityEngine;

public class PlaceObstacleBlinker : MonoBehaviour
{
    [SerializeField]
    private float animTime = 1f;
    [SerializeField]
    private float fadeOutTime = 1f;
    [SerializeField]
    private AnimationCurve animCurveScale;
    [SerializeField]
    private AnimationCurve animCurveFadeOut;
    [SerializeField]
    private Transform scaleTransform;
    [SerializeField]
    private MeshRenderer[] meshRenderers;

    private float s;
    private float fadeOutS;
    private bool isFadingOut;
    private bool isFadingIn;
    private bool isBlinking;

    // Start is called before the first frame update
    void Start()
    {
        // Setting the flag true first makes the next assignment a real change, so the object
        // starts fading out. With fadeOutS at 0, the first Update drops it below zero and disables
        // all renderers.
        isBlinking = true; // Make sure fading in and out happens
        IsBlinking = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (isFadingOut)
        {
            fadeOutS -= Time.deltaTime / fadeOutTime;
            if (fadeOutS < 0)
            {
                fadeOutS = 0;
                isFadingOut = false;
                for(int i = 0; i < meshRenderers.Length; i++)
                {
                    meshRenderers[i].enabled = false;
                }
            }
        }
        if (isFadingIn)
        {
            fadeOutS += Time.deltaTime / fadeOutTime;
            if (fadeOutS > 1)
            {
                fadeOutS = 1;
                isFadingIn = false;
            }
        }
        // s loops from 0 to 1 once every animTime seconds: with animTime 1, s at 0.9 and a 0.3
        // second frame, it reaches 1.2 and wraps to 0.2.
        s += Time.deltaTime / animTime;
        if (s >= 1f)
            s--;
        scaleTransform.localScale = new Vector3(1, 1, 1) * animCurveScale.Evaluate(s) * animCurveFadeOut.Evaluate(fadeOutS);
    }

    public bool IsBlinking
    {
        get => isBlinking;
        set
        {
            bool wasBlinking = isBlinking;
            isBlinking = value;
            if (isBlinking != wasBlinking)
            {
                if(isBlinking)
                {
                    isFadingIn = true;
                    isFadingOut = false;
                    for(int i = 0; i < meshRenderers.Length; i++)
                    {
                        meshRenderers[i].enabled = true;
                    }
                } else
                {
                    isFadingOut = true;
                    isFadingIn = false;
                }
            }
        }
    }
}
