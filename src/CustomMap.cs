/*
 * Holds one custom map in memory: its file path, its placed map objects, its workshop publish
 * state and its workshop metadata. CustomMapParser fills it from a key=value file and writes it
 * back. The editor builds one from scene objects and checks IsValid before export.
 */
using System.Collections.Generic;
using UnityEngine;

public class CustomMap
{
    /// <summary>
    /// Only the path is set here; the object list starts empty, the map starts unpublished, and the
    /// title and description start empty.
    /// </summary>
    public CustomMap(string filepath)
    {
        filePath = filepath;
    }

    private string filePath;
    public string Filepath { get => filePath; set => filePath = value; }


    /// <summary>
    /// Order is insertion order: the parser appends in file order and the writer emits in index
    /// order.
    /// </summary>
    private List<CustomMapObject> mapObjects = new List<CustomMapObject>();
    public List<CustomMapObject> MapObjects { get => mapObjects; set => mapObjects = value; }


    private bool isAlreadyPublished = false;
    private ulong publishFieldID = 0;

    public bool IsAlreadyPublished { get => isAlreadyPublished; set => isAlreadyPublished = value; }
    public ulong PublishFieldID { get => publishFieldID; set => publishFieldID = value; }


    private string imageFilePath;
    private string workshopTitle = "";
    private string workshopDescription = "";

    public string ImageFilepath { get => imageFilePath; set => imageFilePath = value; }
    /// <summary>
    /// Strips '=' because the parser splits each line on '=' and keeps only two-part lines; a title
    /// "A=B" is stored as "AB", so it survives a round trip.
    /// </summary>
    public string WorkshopTitle { get => workshopTitle; set => workshopTitle = value.Replace("=", ""); }
    public string WorkshopDescription { get => workshopDescription; set => workshopDescription = value.Replace("=", ""); }

    /// <summary>
    /// Recomputed on every read by scanning all map objects; types other than START, GOAL and
    /// CHECKPOINT are ignored.
    /// </summary>
    public bool IsValid {
        get {
            int startCount = 0;
            int goalCount = 0;
            List<int> checkpointIndices = new List<int>();

            foreach (CustomMapObject mapObject in mapObjects) {
                switch (mapObject.type) {
                    case CustomMapObjectType.START:
                        startCount++;
                        break;
                    case CustomMapObjectType.GOAL:
                        goalCount++;
                        break;
                    case CustomMapObjectType.CHECKPOINT:
                        checkpointIndices.Add(mapObject.cpIndex);
                        break;
                }
            }

            // checkpoints must be numbered 1..n without gaps
            for (int i = 1; i <= checkpointIndices.Count; i++) {
                // Example: indices {2,1} pass; {1,2,2} fail because n is 3 and 3 is absent; {0,1}
                // fail because 2 is absent; no checkpoints pass this loop.
                if (!checkpointIndices.Contains(i))
                    return false;
            }

            // An empty map fails here, since it has no start.
            return startCount == 1 && goalCount == 1;
        }
    }

}
