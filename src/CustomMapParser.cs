/*
 * Reads and writes the custom map file, one key=value pair per line: five header keys, then one
 * mapObject line per object. Parse returns null when the file is missing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class CustomMapParser
{
    public static CustomMap Parse(string filepath)
    {
        if(File.Exists(filepath))
        {
            CustomMap customMap = new CustomMap(filepath);

            string[] lines = File.ReadAllLines(filepath);

            foreach(string nextLine in lines)
            {
                string[] splittedLine = nextLine.Split('=');
                // Lines with no '=' or with more than one are skipped; "imageFilePath=" gives an
                // empty value rather than being skipped.
                if (splittedLine.Length == 2)
                {

                    // Unknown keys are ignored, and a repeated header key overwrites the earlier
                    // value. isPublished is true only for exactly "1". An unreadable
                    // publishFieldID throws out of Parse through Convert.ToUInt64.
                    if(splittedLine[0] == "isPublished")
                        customMap.IsAlreadyPublished = (splittedLine[1] == "1");
                    else if (splittedLine[0] == "imageFilePath")
                        customMap.ImageFilepath = splittedLine[1];
                    else if (splittedLine[0] == "publishFieldID")
                        customMap.PublishFieldID = Convert.ToUInt64(splittedLine[1]);
                    else if (splittedLine[0] == "workshopTitle")
                        customMap.WorkshopTitle = splittedLine[1];
                    else if (splittedLine[0] == "workshopDescription")
                        customMap.WorkshopDescription = splittedLine[1];
                    else if (splittedLine[0] == "mapObject")
                        customMap.MapObjects.Add(new CustomMapObject(splittedLine[1]));
                }
            }

            return customMap;
        }
        else
        {
            return null;
        }
    }

    public static void WriteToFile(CustomMap customMap, string filepath)
    {
        List<string> lines = new List<string>();
        // Header keys come first in a fixed order; File.WriteAllLines replaces any existing file
        // at the path.
        lines.Add("isPublished=" + (customMap.IsAlreadyPublished ? "1" : "0"));
        lines.Add("imageFilePath=" + customMap.ImageFilepath);
        lines.Add("publishFieldID=" + customMap.PublishFieldID.ToString());
        lines.Add("workshopTitle=" + customMap.WorkshopTitle);
        lines.Add("workshopDescription=" + customMap.WorkshopDescription);

        for (int i = 0; i < customMap.MapObjects.Count; i++)
            lines.Add("mapObject=" + customMap.MapObjects[i].ToLine());

        File.WriteAllLines(filepath, lines.ToArray());
    }
}
