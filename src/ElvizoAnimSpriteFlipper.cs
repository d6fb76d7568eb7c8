/*
 * Swaps the sprite with a spin. Setting a different sprite starts a turn of `rotations` full
 * circles about the chosen axes over animTime seconds, and the new sprite is applied as progress
 * passes the halfway mark.
 */
using UnityEngine;

public class ElvizoAnimSpriteFlipper : GenAnim
{
    [SerializeField] private AnimationCurve animCurveSmooth;
    [SerializeField] private int rotations = 1;
    [SerializeField] private float animTime = 1f;
    [SerializeField] private bool xAxis;
    [SerializeField] private bool yAxis;
    [SerializeField] private bool zAxis;

    private Sprite targetSprite;
    private Vector3 startRot = Vector3.zero;

    /// <summary>
    /// Progress 1 means idle; SetSprite sets it to 0 to start the spin.
    /// </summary>
    private float s = 1f;
    
    public override bool ImplSprite => true;

    public override void SetSprite(Sprite sprite)
    {
        if (sprite != AnimElemHandler.Sprite)
        {
            targetSprite = sprite;
            startRot = AnimElemHandler.Rotation;
            s = 0;
        }
    }

    void Start()
    {
    }

    void Update()
    {
        if (s < 1f)
        {
            float oldS = s;
            s += Time.deltaTime / animTime;
            s = Mathf.Clamp(s, 0f, 1f);

            // With rotations 2 and the curve at 0.5, the added angle is 0.5 * 2 * 360 = 360
            // degrees.
            float x = animCurveSmooth.Evaluate(s) * rotations * 360;

            AnimElemHandler.Rotation = new Vector3(startRot.x + (xAxis ? x : 0), startRot.y + (yAxis ? x : 0), startRot.z + (zAxis ? x : 0));

            if (oldS < 0.5f && s >= 0.5f)
            {
                AnimElemHandler.Sprite = targetSprite;
            }

            if (s >= 1f)
            {
                AnimElemHandler.Rotation = startRot;
            }
        }
    }
}
