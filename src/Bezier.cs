/*
 * Evaluates a serializable cubic Bézier curve over four Vector3 control points. It clamps the
 * parameter into 0..1, then applies three rounds of linear interpolation (de Casteljau).
 */
using UnityEngine;

[System.Serializable]
public class Bezier
{
    public Vector3 b0, b1, b2, b3;

    public Vector3 At(float val)
    {
        val = val > 1 ? 1 : val < 0 ? 0 : val;
        Vector3 B01 = (b1 - b0) * val + b0;
        Vector3 B12 = (b2 - b1) * val + b1;
        Vector3 B23 = (b3 - b2) * val + b2;
        Vector3 B012 = (B12 - B01) * val + B01;
        Vector3 B123 = (B23 - B12) * val + B12;
        return (B123 - B012) * val + B012;
    }
}
