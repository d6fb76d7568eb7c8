/*
 * Represents a user profile stored as a small key=value text file, backed by a folder
 * ./profiles/<uniqueID> that holds its input mapping. Deserialize reads the file and marks the
 * profile valid only when it carries the ProfileFile marker, and Serialize writes the same three
 * keys back. The default subclass keeps its mapping in memory and skips the profile file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class SplitscreenProfile
{
    /// <summary>
    /// True for new profiles; a profile loaded from a file is valid only if key 0 holds
    /// ProfileFile.
    /// </summary>
    public bool IsValid { get; protected set; }
    public int uniqueID;
    public string profileName = "";

    public SplitscreenProfile()
	{
        IsValid = true;
    }

	public SplitscreenProfile(string filePath)
	{
        Deserialize(filePath);
	}


    /// <summary>
    /// Each read rebuilds the mapping from ./profiles/&lt;uniqueID&gt;/inputs.inp, creating the
    /// folder if needed. When the file is missing, it is first seeded with default lines, then
    /// loaded and written back in the mapping's own format.
    /// </summary>
    public virtual ElvizoInputMapping AssociatedInputMapping
    {
        get
        {
            if (!Directory.Exists("./profiles/" + uniqueID))
            {
                Directory.CreateDirectory("./profiles/" + uniqueID);
            }

            if (File.Exists("./profiles/" + uniqueID + "/inputs.inp"))
            {
                ElvizoInputMapping inputMapping = new ElvizoInputMapping();
                inputMapping.LoadFromFile("./profiles/" + uniqueID + "/inputs.inp");
                return inputMapping;
            }
            else
            {
                File.WriteAllLines("./profiles/" + uniqueID + "/inputs.inp", ElvizoInputDefaultFiles.linesFile0);
                ElvizoInputMapping inputMapping = new ElvizoInputMapping();
                inputMapping.LoadFromFile("./profiles/" + uniqueID + "/inputs.inp");
                inputMapping.WriteToFile("./profiles/" + uniqueID + "/inputs.inp");
                return inputMapping;
            }
        }

        set
        {
            if (!Directory.Exists("./profiles/" + uniqueID))
            {
                Directory.CreateDirectory("./profiles/" + uniqueID);
            }

            value.WriteToFile("./profiles/" + uniqueID + "/inputs.inp");
        }
    }


	public virtual void Deserialize(string filePath)
	{
        string[] lines = File.ReadAllLines(filePath);
        // Reset before parsing so that a file without the marker line ends up invalid.
        IsValid = false;
        for (int i = 0; i < lines.Length; i++)
        {
            // Only lines with exactly one '=' are read; for example, a name containing '=' splits
            // into three parts and is skipped. Unknown keys are ignored, and a missing key 1
            // leaves uniqueID at 0.
            var lineSplit = lines[i].Split('=');
            if (lineSplit.Length == 2)
            {
                switch (lineSplit[0])
                {
                    case "1":
                        uniqueID = Convert.ToInt32(lineSplit[1]);
                        break;
                    case "2":
                        profileName = lineSplit[1];
                        break;
                    case "0":
                        if (lineSplit[1] == "ProfileFile") IsValid = true;
                        break;
                }
            }
        }

        if (!Directory.Exists("./profiles/" + uniqueID))
        {
            Directory.CreateDirectory("./profiles/" + uniqueID);
        }
    }

	public virtual string[] Serialize()
	{
        string[] lines = new List<string>()
        {
            "0=ProfileFile",
            "1=" + uniqueID,
            "2=" + profileName
        }.ToArray();

        return lines;
    }
}

/// <summary>
/// Built-in profile holding a fresh input mapping in memory. Its Deserialize ignores the file and
/// its Serialize returns no lines.
/// </summary>
public class SplitscreenProfileDefault : SplitscreenProfile
{
    public SplitscreenProfileDefault()
    {
        IsValid = true;
        cachedInputMapping = new ElvizoInputMapping();
        profileName = "Default";
    }

    ElvizoInputMapping cachedInputMapping;

    public override ElvizoInputMapping AssociatedInputMapping
    {
        get
        {
            return cachedInputMapping;
        }
    }

    public override void Deserialize(string filePath)
	{
	}

    public override string[] Serialize()
    {
        return new string[0];
    }
}
