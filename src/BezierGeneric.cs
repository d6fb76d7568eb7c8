/*
 * Generic cubic Bézier that does all its arithmetic through TUtils, so it gives real results only
 * for float or Vector3 control points; for other types TUtils hands back its first argument
 * unchanged. At returns the point on the curve, and TangentAt returns the pair of points whose
 * difference points along the curve.
 */
using UnityEngine;

public class Bezier<T>
{
    public T b0, b1, b2, b3;

    public T At(float val)
    {
        // Clamps to 0..1, interpolates each adjacent control pair, then the results, then once
        // more. With floats 0,0,1,1 and val 0.5 this gives 0, 0.5, 1, then 0.25, 0.75, then 0.5.
        val = val > 1 ? 1 : val < 0 ? 0 : val;
        T B01 = TUtils<T>.Additate(TUtils<T>.Scalar(TUtils<T>.Subtract(b1, b0), val), b0);
        T B12 = TUtils<T>.Additate(TUtils<T>.Scalar(TUtils<T>.Subtract(b2, b1), val), b1);
        T B23 = TUtils<T>.Additate(TUtils<T>.Scalar(TUtils<T>.Subtract(b3, b2), val), b2);

        T B012 = TUtils<T>.Additate(TUtils<T>.Scalar(TUtils<T>.Subtract(B12, B01), val), B01);
        T B123 = TUtils<T>.Additate(TUtils<T>.Scalar(TUtils<T>.Subtract(B23, B12), val), B12);

        return TUtils<T>.Additate(TUtils<T>.Scalar(TUtils<T>.Subtract(B123, B012), val), B012);
    }

    public T[] TangentAt(float val)
    {
        val = val > 1 ? 1 : val < 0 ? 0 : val;
        // Clamping turns out-of-range input into exactly 0 or 1, so these branches catch it. At
        // the ends the outer control pairs are returned: b0,b1 at 0 and b2,b3 at 1.
        if (val == 0)
        {
            return new T[] { b0, b1 };
        }
        else if (val == 1)
        {
            return new T[] { b2, b3 };
        }
        else
        {
            T B01 = TUtils<T>.Additate(TUtils<T>.Scalar(TUtils<T>.Subtract(b1, b0), val), b0);
            T B12 = TUtils<T>.Additate(TUtils<T>.Scalar(TUtils<T>.Subtract(b2, b1), val), b1);
            T B23 = TUtils<T>.Additate(TUtils<T>.Scalar(TUtils<T>.Subtract(b3, b2), val), b2);

            T B012 = TUtils<T>.Additate(TUtils<T>.Scalar(TUtils<T>.Subtract(B12, B01), val), B01);
            T B123 = TUtils<T>.Additate(TUtils<T>.Scalar(TUtils<T>.Subtract(B23, B12), val), B12);

            // The curve point At(val) lies on the segment between these two, so B123 minus B012
            // gives the tangent direction.
            return new T[] { B012, B123 };
        }
    }
}
