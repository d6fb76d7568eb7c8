using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// One object of a custom map, stored as one "mapObject=" line of a .crm file (CustomMapParser).
/// The line is "type;px,py,pz;rx,ry,rz;sx,sy,sz;cpIndex;obstacleID": type as its number, rot as
/// Euler degrees, numbers in invariant culture. It holds no '=', since the parser splits on it.
/// </summary>
[Serializable]
public class CustomMapObject
{
    public CustomMapObjectType type;
    public Vector3 pos;
    public Vector3 rot;
    public Vector3 scale = new Vector3(1f, 1f, 1f);
    public int cpIndex;
    public int obstacleID;

    public CustomMapObject()
    {
    }

    /// <summary>
    /// Reads a line that ToLine wrote. A malformed line throws (FormatException or IndexOutOfRangeException).
    /// </summary>
    public CustomMapObject(string line)
    {
        string[] fields = line.Split(';');

        type = (CustomMapObjectType)int.Parse(fields[0], CultureInfo.InvariantCulture);
        pos = parseVector(fields[1]);
        rot = parseVector(fields[2]);
        scale = parseVector(fields[3]);
        cpIndex = int.Parse(fields[4], CultureInfo.InvariantCulture);
        obstacleID = int.Parse(fields[5], CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The object as one line; floats are written so they read back to the same value.
    /// </summary>
    public string ToLine()
    {
        return ((int)type).ToString(CultureInfo.InvariantCulture) + ";" +
            vectorToString(pos) + ";" +
            vectorToString(rot) + ";" +
            vectorToString(scale) + ";" +
            cpIndex.ToString(CultureInfo.InvariantCulture) + ";" +
            obstacleID.ToString(CultureInfo.InvariantCulture);
    }

    private static string vectorToString(Vector3 v)
    {
        return v.x.ToString("R", CultureInfo.InvariantCulture) + "," +
            v.y.ToString("R", CultureInfo.InvariantCulture) + "," +
            v.z.ToString("R", CultureInfo.InvariantCulture);
    }

    private static Vector3 parseVector(string text)
    {
        string[] parts = text.Split(',');
        return new Vector3(
            float.Parse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture),
            float.Parse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture),
            float.Parse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture));
    }
}
