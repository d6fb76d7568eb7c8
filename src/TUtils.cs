/*
 * Generic add, subtract and scale for T, doing real arithmetic only when T is float or Vector3.
 * Values pass through Convert.ChangeType to get from T to the concrete type and back. For any
 * other T, each method returns its first argument unchanged; for example, Scalar(x, 2) gives x.
 */
using System;
using UnityEngine;

public class TUtils<T>
{
    public static T Subtract(T a, T b)
    {
        // For value types, IsAssignableFrom holds only when T is exactly float, so double or int
        // take the fall-through.
        if (typeof(float).IsAssignableFrom(typeof(T)))
        {
            float aa = (float)Convert.ChangeType(a, typeof(float));
            float bb = (float)Convert.ChangeType(b, typeof(float));
            return (T)Convert.ChangeType(aa - bb, typeof(T));
        }
        else if (typeof(Vector3).IsAssignableFrom(typeof(T)))
        {
            Vector3 aa = (Vector3)Convert.ChangeType(a, typeof(Vector3));
            Vector3 bb = (Vector3)Convert.ChangeType(b, typeof(Vector3));
            return (T)Convert.ChangeType(aa - bb, typeof(T));
        }
        return a;
    }

    public static T Additate(T a, T b)
    {
        if (typeof(float).IsAssignableFrom(typeof(T)))
        {
            float aa = (float)Convert.ChangeType(a, typeof(float));
            float bb = (float)Convert.ChangeType(b, typeof(float));
            return (T)Convert.ChangeType(aa + bb, typeof(T));
        }
        else if (typeof(Vector3).IsAssignableFrom(typeof(T)))
        {
            Vector3 aa = (Vector3)Convert.ChangeType(a, typeof(Vector3));
            Vector3 bb = (Vector3)Convert.ChangeType(b, typeof(Vector3));
            return (T)Convert.ChangeType(aa + bb, typeof(T));
        }
        return a;
    }

    /// <summary>
    /// Multiplies by s: with floats, Scalar(4, 0.5f) gives 2, and a Vector3 has each component
    /// scaled.
    /// </summary>
    public static T Scalar(T a, float s)
    {
        if (typeof(float).IsAssignableFrom(typeof(T)))
        {
            float aa = (float)Convert.ChangeType(a, typeof(float));
            return (T)Convert.ChangeType(aa * s, typeof(T));
        }
        else if (typeof(Vector3).IsAssignableFrom(typeof(T)))
        {
            Vector3 aa = (Vector3)Convert.ChangeType(a, typeof(Vector3));
            return (T)Convert.ChangeType(aa * s, typeof(T));
        }
        return a;
    }
}
