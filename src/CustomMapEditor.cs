/*
 * Map editor component that runs in both edit and play mode. It collects all MapObject components
 * in the scene into a CustomMap, rejects the map when IsValid fails, and writes it through
 * CustomMapParser. On start it flags the network as map editor and, half a second later, resets
 * player movement. When destroyed, it recreates itself on a new GameObject and carries over the
 * import and export paths.
 */
using System;
using TMPro;
using UnityEngine;


[ExecuteAlways()]
public class CustomMapEditor : MonoBehaviour
{
    [TextArea()]
    [SerializeField] public string description = "";
    [Space()]
    [Header("Export map")]
    [SerializeField] private string pathToImportMap = "";

    [SerializeField] private bool importMap = false;

    [Space()]
    [Header("Export map")]
    [SerializeField] private bool analyzeMap = false;
    [SerializeField] private bool exportMap = false;
    [SerializeField] private string exportPath = @"";

    [Space()]
    [Header("Editing")]
    [SerializeField] private bool createNewTrackElement = false;

    private CustomMap analyzedMap = null;


    private bool askSureExport = false;

    private GameObject oldSelected;

    private string descriptionText = "Use this panel to import one of your custom maps, or export the current one.\nFor more information, refer to our tutorial here: LINK";

    void Start()
    {
        Network.Inst.SetIsMapEditor();

        // Called by method name, so renaming delayedSetStrat silently stops this call.
        Invoke("delayedSetStrat", 0.5f);
    }

    private void delayedSetStrat() {
        FindObjectOfType<PlayerMovement>().resetStrategy();
        FindObjectOfType<PlayerMovement>().GetFreeStrategy().JumpStrength = 410;
    }
    
    private void OnDrawGizmos() {
        
    }

    void Update()
    {
    }

    void OnDestroy()
    {
        // A fresh GameObject with the same name gets a new editor; only the two paths are copied,
        // and every other field starts at its default.
        GameObject editor = new GameObject(gameObject.name);
        CustomMapEditor editorScript = editor.AddComponent<CustomMapEditor>();
        editorScript.pathToImportMap = pathToImportMap;
        editorScript.exportPath = exportPath;
    }

    private CustomMaps.MapObject createNewMapObject()
    {
        GameObject newMapObjGraph;
        newMapObjGraph = new GameObject("Map Object");

        return newMapObjGraph.AddComponent<CustomMaps.MapObject>();
    }
    private CustomMaps.MapObject createNewMapObject(CustomMapObjectType forcedType)
    {
        CustomMaps.MapObject newMapObj = createNewMapObject();
        newMapObj.SetForcedType(forcedType);

        return newMapObj;
    }


    /// <summary>
    /// Uses the first space-separated word, so "CHECKPOINT 3" matches CHECKPOINT; if no value from
    /// 0 to 4095 matches, the result is GROUND_0.
    /// </summary>
    private static CustomMapObjectType startsNameWith(string objectName)
    {
        if (objectName.Split(' ').Length >= 2)
            objectName = objectName.Split(' ')[0];

        // An undefined value's ToString gives its digits, so a name like "17" returns value 17.
        for (int i = 0; i < 4096; i++)
        {
            CustomMapObjectType type = (CustomMapObjectType)i;
            if (objectName == type.ToString())
                return type;
        }

        return CustomMapObjectType.GROUND_0;
    }

    private CustomMap analyzeMapMethod()
    {
        CustomMap customMap = new CustomMap("");

        foreach (CustomMaps.MapObject mapObject in FindObjectsOfType<CustomMaps.MapObject>()) {

            CustomMapObject customMapObject = new CustomMapObject();
            customMapObject.type = mapObject.type;
            // Position is in world space while scale is local scale; rotation is stored as Euler
            // angles.
            customMapObject.pos = mapObject.transform.position;
            customMapObject.rot = mapObject.transform.rotation.eulerAngles;
            customMapObject.scale = mapObject.transform.localScale;
            customMapObject.cpIndex = mapObject.checkpointNumber;

            customMapObject.obstacleID = mapObject.obstacleID;

            customMap.MapObjects.Add(customMapObject);
        }

        // Callers get null rather than an invalid map, so they must check for null.
        if (!customMap.IsValid) return null;

        return customMap;
    }

    private void exportMapMethod(CustomMap customMap)
    {
        try
        {
            CustomMapParser.WriteToFile(customMap, exportPath);
            Debug.Log("Map was exported to: \"" + exportPath + "\"");

        } catch(System.Exception e)
        {
            // Any failure is only logged, so the caller cannot tell whether the write succeeded.
            Debug.Log("Map couldn't be exported. Error message:\n" + e.Message);

        }
    }
}
