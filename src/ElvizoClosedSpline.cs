using UnityEngine;

/// <summary>
/// A closed curve through the world positions of this object's children, in child order: a
/// Catmull-Rom spline that runs from the last child back to the first. The parameter t runs over
/// the whole loop in 0 to 1, each child segment taking an equal share, and wraps (1.25 is 0.25).
/// </summary>
public class ElvizoClosedSpline : MonoBehaviour
{
    /// <summary>
    /// The point on the curve at t; t = 0 is the first child's position.
    /// </summary>
    public Vector3 SplineAt(float t)
    {
        Vector3 p0, p1, p2, p3;
        float u = segmentAt(t, out p0, out p1, out p2, out p3);

        float u2 = u * u;
        float u3 = u2 * u;
        return 0.5f * ((2f * p1) +
            (p2 - p0) * u +
            (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 +
            (3f * p1 - p0 - 3f * p2 + p3) * u3);
    }

    /// <summary>
    /// Two points along the curve's direction at t: the curve point and that point plus the
    /// derivative (per segment). Their difference [1] - [0] is the forward tangent.
    /// </summary>
    public Vector3[] TangentAt(float t)
    {
        Vector3 p0, p1, p2, p3;
        float u = segmentAt(t, out p0, out p1, out p2, out p3);

        float u2 = u * u;
        Vector3 derivative = 0.5f * ((p2 - p0) +
            (2f * p0 - 5f * p1 + 4f * p2 - p3) * (2f * u) +
            (3f * p1 - p0 - 3f * p2 + p3) * (3f * u2));

        Vector3 point = SplineAt(t);
        return new Vector3[] { point, point + derivative };
    }

    /// <summary>
    /// Picks the segment for t: p1 to p2 is the segment, p0 and p3 its neighbours, and the return
    /// value the position in it, 0 to 1.
    /// </summary>
    private float segmentAt(float t, out Vector3 p0, out Vector3 p1, out Vector3 p2, out Vector3 p3)
    {
        int count = transform.childCount;
        if (count == 0)
        {
            p0 = p1 = p2 = p3 = transform.position;
            return 0f;
        }

        t -= Mathf.Floor(t);
        float scaled = t * count;
        int segment = (int)scaled;
        if (segment >= count)
        {
            segment = count - 1;
        }

        p0 = childPosition(segment - 1, count);
        p1 = childPosition(segment, count);
        p2 = childPosition(segment + 1, count);
        p3 = childPosition(segment + 2, count);
        return scaled - segment;
    }

    private Vector3 childPosition(int index, int count)
    {
        index %= count;
        if (index < 0)
        {
            index += count;
        }
        return transform.GetChild(index).position;
    }
}
