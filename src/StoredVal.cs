using System;
using UnityEngine;

public class StoredVal
{
    private object val;
    private string type;
    private string valueName = "";

    public StoredVal(string fileLine) {
        // The split yields at most three parts, so a string value may contain underscores but the
        // name must not. For example, "nick_S_a_b" gives the name nick and the value "a_b".
        string[] split = fileLine.Split(new char[] { '_' }, 3);
        if (split.Length == 3) {
            valueName = split[0];
            if (split[1] == "F") {
                type = split[1];
                // Commas become dots and the invariant culture is used, so a float written with a
                // comma still parses: "1,5" reads as 1.5.
                val = Convert.ToSingle(split[2].Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (split[1] == "B") {
                type = split[1];
                val = Convert.ToBoolean(split[2]);
            }
            else if (split[1] == "I") {
                type = split[1];
                val = Convert.ToInt32(split[2]);
            }
            else if (split[1] == "S") {
                type = split[1];
                val = split[2];
            }
        }
        else {
            // With fewer than three parts, the entry keeps no type or value. An unknown type
            // letter also leaves both null.
            valueName = "FAULTY_VALUE";
        }
    }
    public string Serialize() {
        // A type outside the four letters adds nothing after the second underscore.
        string str = valueName + "_" + type + "_";
        if (type == "F") {
            str += Convert.ToString((float)val);
        }
        else if (type == "B") {
            str += Convert.ToString((bool)val);
        }
        else if (type == "I") {
            str += Convert.ToString((int)val);
        }
        else if (type == "S") {
            str += (string)val;
        }

        return str;
    }
    public object Val { get { return val; } set { this.val = value; } }
    public string ValueName { get { return valueName; } }
}
