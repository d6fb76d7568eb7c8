/*
 * Converts the obstacle catalogue between an XML file and the in-memory singletons
 * `ObstaclesContainer.Inst` and `ObstacleCategories.Inst`. In the editor, two serialized booleans
 * act as one-shot buttons that `Update` polls: import reads the file at `xmlFilePath`, and export
 * writes to it. `ImportXMLFile` runs the same import from the `XMLObstacles` text resource
 * instead. Import builds a flat list of `ObstacleContainer` entries for every Evolvable and rod
 * obstacle, plus a nested category → evolvable → rod → ID tree, and then replaces both singletons
 * at once. Export walks that category tree and looks up each ID in the container singleton for
 * costs, descriptions and prefab paths. Duplicate or missing IDs are only logged, never rejected.
 */
using System;
using System.IO;
using System.Xml;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;

//Loads an xml file with all objects in it
// <Obstacles>
//   <Category name="X">
//      <Evolvable obs_id="0" drop_probability="0" credits_cost="0" money_cost="0" prefab="Prefabs/Obstacles/Basic/..."
//          <EvolutionRod>
//              <EvolutionRodObstacle obs_id="1" credits_cost="100" money_cost="0" prefab="Prefabs/Obstacles/Evolutions/...">
//              <EvolutionRodObstacle obs_id="2" credits_cost="0" money_cost="400" prefab="Prefabs/Obstacles/Evolutions/...">
//              <EvolutionRodObstacle obs_id="3" credits_cost="200" money_cost="200" prefab="Prefabs/Obstacles/Evolutions/...">
//          </EvolutionRod>
//          <EvolutionRod>
//              <EvolutionRodObstacle obs_id="1" credits_cost="100" money_cost="0" prefab="Prefabs/Obstacles/Evolutions/...">
//              <EvolutionRodObstacle obs_id="2" credits_cost="0" money_cost="400" prefab="Prefabs/Obstacles/Evolutions/...">
//              <EvolutionRodObstacle obs_id="3" credits_cost="200" money_cost="200" prefab="Prefabs/Obstacles/Evolutions/...">
//          </EvolutionRod>
//      </Evolvable>
//   <Category name="Y">
//      <Evolvable
// </Obstacles>
[ExecuteInEditMode]
public class ObstaclesXMLParser : MonoBehaviour
{
    /// <summary>
    /// Inspector toggles that work as buttons, because `ExecuteInEditMode` makes `Update` run in
    /// the editor; `Update` sets each one back to false.
    /// </summary>
    [SerializeField] private bool importXml = false;
    [SerializeField] private bool exportXml = false;
    /// <summary>
    /// Used as the source for import and as the target for export, so exporting overwrites the file
    /// that was imported.
    /// </summary>
    [SerializeField] private string xmlFilePath = "";

    // Use this for initialization
    void Start ()
    {

    }
	
	// Update is called once per frame
	void Update ()
    {
        //Triggered by editor button
		if (importXml)
        {
            // The flag is cleared before reading and parsing, so an exception from a bad path or
            // bad XML cannot repeat on every editor frame.
            importXml = false;
            string xmlContent = File.ReadAllText(xmlFilePath);
            importXmlFile(xmlContent);
        }
        // If both flags are set in the same frame, import runs first and export then writes the
        // freshly imported data.
        if (exportXml)
        {
            exportXml = false;
            exportXmlFile();
        }
    }
    /// <summary>
    /// Import XML from the default path
    /// </summary>
    public static void ImportXMLFile()
    {
        // Reads the catalogue from a `TextAsset` under Resources, so the import needs no file path
        // at runtime.
        string xmlContent = ((TextAsset)Resources.Load("XMLObstacles")).text;
        importXmlFile(xmlContent);
    }
    /// <summary>
    /// Export XML into the default path
    /// </summary>
    void exportXmlFile()
    {
        // Builds the whole tree in memory and writes it only at the end, so a failing lookup part
        // way through leaves the file on disk untouched.
        XmlDocument xmlDoc = new XmlDocument();
        XmlElement rootXMLElement = xmlDoc.CreateElement("Obstacles");
        rootXMLElement = (XmlElement)xmlDoc.AppendChild(rootXMLElement); //root

        //Categories
        // <Category name="X">
        //      <Evolvable obs_id="0" drop_probability="0" credits_cost="0" money_cost="0" prefab="Prefabs/Obstacles/Basic/..."
        //          <EvolutionRod>
        //              <EvolutionRodObstacle obs_id="1" credits_cost="100" money_cost="0" prefab="Prefabs/Obstacles/Evolutions/...">
        //              <EvolutionRodObstacle obs_id="2" credits_cost="0" money_cost="400" prefab="Prefabs/Obstacles/Evolutions/...">
        //              <EvolutionRodObstacle obs_id="3" credits_cost="200" money_cost="200" prefab="Prefabs/Obstacles/Evolutions/...">
        //          </EvolutionRod>
        for (int i = 0; i < ObstacleCategories.Inst.categories.Length; i++)
        {
            ObstacleCategory category = ObstacleCategories.Inst.categories[i];
            XmlElement categoryElem = xmlDoc.CreateElement("Category");
            categoryElem = (XmlElement)rootXMLElement.AppendChild(categoryElem); //root
            categoryElem.SetAttribute("name", category.categoryName);
            // Import loads this value with `Resources.Load<Sprite>`, so the icon only round-trips
            // if a sprite with that name exists at `Textures/` under Resources.
            categoryElem.SetAttribute("sprite", "Textures/" + category.icon.name);


            for (int j = 0; j < category.obstacles.Length; j++) //Evolvables
            {
                EvolvableObstacle evolvableObstacle = category.obstacles[j];
                XmlElement obstacleElem = xmlDoc.CreateElement("Evolvable");
                obstacleElem = (XmlElement)categoryElem.AppendChild(obstacleElem); //root
                // The basic obstacle's ID doubles as the key for the cost and prefab lookups
                // below.
                obstacleElem.SetAttribute("obs_id", evolvableObstacle.basicObstacle.ToString());
                obstacleElem.SetAttribute("obstacle_name", evolvableObstacle.obstacleName);
                obstacleElem.SetAttribute("obstacle_description", evolvableObstacle.obstacleDescription);
                obstacleElem.SetAttribute("unlocked_from_beginning", evolvableObstacle.isUnlockedFromBeginning ? "true" : "false");
                // `n6` uses the current culture, so some locales write a comma decimal such as
                // `0,250000`. Import turns commas back into dots before parsing.
                obstacleElem.SetAttribute("drop_probability", evolvableObstacle.dropProbability.ToString("n6"));
                // Evolvables get no `money_cost` attribute, and import does not read one for them.
                // No preview attributes are written at any level, so after a round trip the
                // preview fields keep their `ObstacleContainer` defaults.
                obstacleElem.SetAttribute("credits_cost", ObstaclesContainer.Inst.GetObstacleByID(evolvableObstacle.basicObstacle).creditsCost.ToString());
                obstacleElem.SetAttribute("prefab", ObstaclesContainer.Inst.GetObstacleByID(evolvableObstacle.basicObstacle).prefabPath);
                for (int k = 0; k < evolvableObstacle.evolutionRods.Length; k++) //Rods
                {
                    EvolutionRod rod = evolvableObstacle.evolutionRods[k];
                    XmlElement rodElem = xmlDoc.CreateElement("EvolutionRod");
                    rodElem = (XmlElement)obstacleElem.AppendChild(rodElem); //root

                    for (int l = 0; l < rod.obstacles.Length; l++)
                    {
                        // Each rod entry is only an ID; its costs, description and prefab path
                        // come from the flat container list.
                        ObstacleContainer container2 = ObstaclesContainer.Inst.GetObstacleByID(rod.obstacles[l]);
                        XmlElement rodObsElem = xmlDoc.CreateElement("EvolutionRodObstacle");
                        rodObsElem = (XmlElement)rodElem.AppendChild(rodObsElem); //root
                        rodObsElem.SetAttribute("obs_id", rod.obstacles[l].ToString());
                        rodObsElem.SetAttribute("obstacle_description", container2.overrideDescription);
                        rodObsElem.SetAttribute("credits_cost", container2.creditsCost.ToString());
                        rodObsElem.SetAttribute("money_cost", container2.moneyCost.ToString());
                        rodObsElem.SetAttribute("prefab", container2.prefabPath);
                    }
                }
            }
        }

        // Writes to `xmlFilePath` and overwrites any file already there.
        xmlDoc.Save(xmlFilePath);
        Debug.Log("Exported XML File to: " + xmlFilePath);
    }
    /// <summary>
    /// Import the XML into the game
    /// </summary>
    /// <param name="xmlContent">the xml string</param>
    static void importXmlFile(string xmlContent)
    {
        XmlDocument xmlDoc = new XmlDocument();
        // With a null resolver, the parser fetches no external DTDs or entities referenced by the
        // XML.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xmlContent);

        List<ObstacleContainer> obstacleContainersList = new List<ObstacleContainer>();
        int containerIndex = 0;

        //Read document
        XmlElement rootElement = null;
        // Skips the XML declaration and any leading comments to reach the first element. If the
        // document has no element, `rootElement` stays null and the loop below throws.
        for (int i = 0; i < xmlDoc.ChildNodes.Count; i++)
        {
            if (xmlDoc.ChildNodes[i].NodeType == XmlNodeType.Element)
            {
                rootElement = (XmlElement)xmlDoc.ChildNodes.Item(i);
                break;
            }
        }

        List<ObstacleCategory> categoriesList = new List<ObstacleCategory>();
        List<int> obstacleIDs = new List<int>();

        // Every child of the root is cast to `XmlElement`, so a comment node between categories
        // throws an `InvalidCastException`. The same holds at the evolvable, rod and rod-obstacle
        // levels.
        for (int i = 0; i < rootElement.ChildNodes.Count; i++)
        {
            ObstacleCategory newCategory = new ObstacleCategory();

            XmlElement catElem = (XmlElement)rootElement.ChildNodes.Item(i);
            string categoryName = catElem.GetAttribute("name");
            string spritePath = catElem.GetAttribute("sprite");
            newCategory.categoryName = categoryName;
            newCategory.icon = Resources.Load<Sprite>(spritePath);

            List<EvolvableObstacle> categoryObstacles = new List<EvolvableObstacle>();
            for (int j = 0; j < catElem.ChildNodes.Count; j++)
            {
                EvolvableObstacle newObstacle = new EvolvableObstacle();

                XmlElement obsElem = (XmlElement)catElem.ChildNodes.Item(j);
                // A missing attribute comes back as an empty string, so `Convert.ToInt32` throws a
                // `FormatException` for absent IDs or costs.
                int obsID = Convert.ToInt32(obsElem.GetAttribute("obs_id"));
                string obsName = obsElem.GetAttribute("obstacle_name");
                string obsDescription = obsElem.GetAttribute("obstacle_description");
                // Only the exact lowercase string `true` unlocks the obstacle; `True` or `1` count
                // as false.
                bool obsUnlocked = obsElem.GetAttribute("unlocked_from_beginning") == "true";
                // Commas become dots and parsing is culture-invariant, so both `0,25` and `0.25`
                // give 0.25 in any locale.
                float dropProbability = Convert.ToSingle(obsElem.GetAttribute("drop_probability").Replace(',', '.'), CultureInfo.InvariantCulture);

                newObstacle.obstacleName = obsName;
                newObstacle.obstacleDescription = obsDescription;
                newObstacle.isUnlockedFromBeginning = obsUnlocked;
                newObstacle.dropProbability = dropProbability;
                newObstacle.basicObstacle = obsID;

                // The basic obstacle gets its own container as well, with `moneyCost` left at its
                // default.
                ObstacleContainer newContainer = new ObstacleContainer();
                newContainer.obstacleID = obsID;
                newContainer.creditsCost = Convert.ToInt32(obsElem.GetAttribute("credits_cost"));
                newContainer.prefabPath = obsElem.GetAttribute("prefab");
                newContainer.prefab = Resources.Load<GameObject>(newContainer.prefabPath);
                if (obsElem.HasAttribute("preview_scale"))
                {
                    // The comma-to-dot swap plus the en-US culture gives locale-independent
                    // parsing, the same as the invariant culture above.
                    newContainer.previewScale = Convert.ToSingle(obsElem.GetAttribute("preview_scale").Replace(',', '.'), new CultureInfo("en-US"));
                }
                if (obsElem.HasAttribute("preview_offset"))
                {
                    // Expects three `|`-separated numbers; for example `0,5|1|-2` gives (0.5, 1,
                    // -2). Fewer than three parts throws `IndexOutOfRangeException`.
                    newContainer.previewOffset = new Vector3(
                        Convert.ToSingle(obsElem.GetAttribute("preview_offset").Replace(',', '.').Split('|')[0], new CultureInfo("en-US")),
                        Convert.ToSingle(obsElem.GetAttribute("preview_offset").Replace(',', '.').Split('|')[1], new CultureInfo("en-US")),
                        Convert.ToSingle(obsElem.GetAttribute("preview_offset").Replace(',', '.').Split('|')[2], new CultureInfo("en-US")));
                }
                // Uses the same `x|y|z` format as `preview_offset`, here as a rotation vector.
                if (obsElem.HasAttribute("preview_rotation"))
                {
                    newContainer.previewRotation = new Vector3(
                        Convert.ToSingle(obsElem.GetAttribute("preview_rotation").Replace(',', '.').Split('|')[0], new CultureInfo("en-US")),
                        Convert.ToSingle(obsElem.GetAttribute("preview_rotation").Replace(',', '.').Split('|')[1], new CultureInfo("en-US")),
                        Convert.ToSingle(obsElem.GetAttribute("preview_rotation").Replace(',', '.').Split('|')[2], new CultureInfo("en-US")));
                }

                obstacleContainersList.Add(newContainer);
                containerIndex++;

                List<EvolutionRod> obsEvolutionRods = new List<EvolutionRod>();
                // A duplicate ID is logged, but its container is still added, so the flat list
                // holds two entries for that ID.
                if (obstacleIDs.Contains(obsID))
                {
                    Debug.LogError("Double obstacle id: " + obsID);
                }
                else
                {
                    obstacleIDs.Add(obsID);
                }

                // Every child element of an Evolvable is treated as an evolution rod, whatever its
                // tag name.
                for (int k=0; k < obsElem.ChildNodes.Count; k++) //Rods
                {
                    XmlElement rodElem = (XmlElement)obsElem.ChildNodes.Item(k);

                    EvolutionRod newRod = new EvolutionRod();
                    List<int> rodObstacles = new List<int>();

                    for (int l = 0; l < rodElem.ChildNodes.Count; l++) //Rod obstacles
                    {
                        XmlElement rodObsElem = (XmlElement)rodElem.ChildNodes.Item(l);
                        int rodObsID = Convert.ToInt32(rodObsElem.GetAttribute("obs_id"));
                        int rodObsCreditsCost = Convert.ToInt32(rodObsElem.GetAttribute("credits_cost"));
                        int rodObsMoneyCost = Convert.ToInt32(rodObsElem.GetAttribute("money_cost"));
                        string rodObsPrefabName = rodObsElem.GetAttribute("prefab");
                        string rodObsOverrideDescription = rodObsElem.GetAttribute("obstacle_description");
                        // The rod keeps only the ID list; the full data goes into the shared
                        // container list below.
                        rodObstacles.Add(rodObsID);

                        ObstacleContainer rodObsContainer = new ObstacleContainer();
                        rodObsContainer.obstacleID = rodObsID;
                        rodObsContainer.creditsCost = rodObsCreditsCost;
                        rodObsContainer.moneyCost = rodObsMoneyCost;
                        rodObsContainer.prefabPath = rodObsPrefabName;
                        rodObsContainer.overrideDescription = rodObsOverrideDescription;
                        rodObsContainer.prefab = Resources.Load<GameObject>(rodObsContainer.prefabPath);
                        if (rodObsElem.HasAttribute("preview_scale"))
                        {
                            rodObsContainer.previewScale = Convert.ToSingle(rodObsElem.GetAttribute("preview_scale").Replace(',', '.'), new CultureInfo("en-US"));
                        }
                        if (rodObsElem.HasAttribute("preview_offset"))
                        {
                            rodObsContainer.previewOffset = new Vector3(
                                Convert.ToSingle(rodObsElem.GetAttribute("preview_offset").Replace(',', '.').Split('|')[0], new CultureInfo("en-US")),
                                Convert.ToSingle(rodObsElem.GetAttribute("preview_offset").Replace(',', '.').Split('|')[1], new CultureInfo("en-US")),
                                Convert.ToSingle(rodObsElem.GetAttribute("preview_offset").Replace(',', '.').Split('|')[2], new CultureInfo("en-US")));
                        }
                        if (rodObsElem.HasAttribute("preview_rotation"))
                        {
                            rodObsContainer.previewRotation = new Vector3(
                                Convert.ToSingle(rodObsElem.GetAttribute("preview_rotation").Replace(',', '.').Split('|')[0], new CultureInfo("en-US")),
                                Convert.ToSingle(rodObsElem.GetAttribute("preview_rotation").Replace(',', '.').Split('|')[1], new CultureInfo("en-US")),
                                Convert.ToSingle(rodObsElem.GetAttribute("preview_rotation").Replace(',', '.').Split('|')[2], new CultureInfo("en-US")));
                        }

                        // Gives the flat list its document order: each evolvable, then its rod
                        // obstacles, rod by rod.
                        obstacleContainersList.Add(rodObsContainer);
                        containerIndex++;

                        if (obstacleIDs.Contains(rodObsID))
                        {
                            Debug.LogError("Double obstacle id: " + rodObsID);
                        }
                        else
                        {
                            obstacleIDs.Add(rodObsID);
                        }
                    }

                    // Rod IDs keep the document order of their elements within the rod.
                    newRod.obstacles = rodObstacles.ToArray();
                    obsEvolutionRods.Add(newRod);
                }

                newObstacle.evolutionRods = obsEvolutionRods.ToArray();
                
                categoryObstacles.Add(newObstacle);
            }

            newCategory.obstacles = categoryObstacles.ToArray();

            categoriesList.Add(newCategory);
        }
        // Both singletons are replaced only after the whole document has parsed, so an exception
        // earlier leaves the previous catalogue in place.
        ObstaclesContainer.Inst.SetArray(obstacleContainersList.ToArray());
        ObstacleCategories.Inst.categories = categoriesList.ToArray();

        //check missing ids
        for (int i=0; i < obstacleIDs.Count; i++)
        {
            // IDs must be dense from zero. `obstacleIDs` holds distinct IDs, so this checks 0 to
            // count−1; for example, IDs {0, 1, 3} give a count of 3, checks for 0, 1 and 2, and
            // logs 2 as missing.
            if (!obstacleIDs.Contains(i))
            {
                Debug.LogError("Missing obstacle id inbetween: " + i + " cannot be found as obstacle id");
            }
        }
    }
}
