/*
 * Fades the element in or out when visibility is set, moving alpha toward 1 or 0 at one full fade
 * per appearTime seconds instead of toggling visibility.
 */
using UnityEngine;

public class ElvizoAnimAppear : GenAnim
{
    public override bool ImplVisible => true;

    public float appearTime = 1f;

    private float s = 0f;
    private float destS = 0f;

    public override void SetVisible(bool visible)
    {
        destS = visible ? 1 : 0;
        s = AnimElemHandler.Alpha;
    }

    private void Update()
    {
        if (destS != s)
        {
            s = destS > s ? s + Time.deltaTime / appearTime : s - Time.deltaTime / appearTime;
            s = Mathf.Clamp(s, destS > s ? 0f : destS, destS > s ? destS : 1f);
            
            AnimElemHandler.Alpha = s;
        }
    }
}
