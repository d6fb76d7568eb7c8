/*
 * Shows one row of map thumbnails in the host settings map list, where each column holds a map ID.
 * IDs up to 1000 that index MapsManager.Maps show that built-in map's preview sprite. Larger IDs
 * are treated as Workshop item IDs: their install folder is found through Steamworks, and the
 * custom map's image is loaded onto a material copy owned by that column. A column stays hidden
 * until MapWasSet marks it, and clicking a column passes its ID to HostSettings.SelectMap.
 */
using System.IO;
using Steamworks;
using UnityEngine;

public class HostSettingMapRow : MonoBehaviour
{
    [SerializeField] private MeshRenderer[] mrMapRow;
    [SerializeField] private SpriteRenderer[] spriteRenderers;
    [SerializeField] private GameObject[] markedMapBorders;
    [SerializeField] private GameObject[] fullButtonObj;

    private MapsManager mapsManager;

    private bool inited;

    public HostSettings HostSettings { get; set; }

    /// <summary>
    /// RefreshSprites uses these indices for fullButtonObj, mrMapRow and spriteRenderers, so those
    /// arrays need at least as many entries as mapIDs.
    /// </summary>
    private bool[] touched = new bool[5];
    public int AmountColumns { get { return mrMapRow.Length; } }

    private ulong[] mapIDs = new ulong[5];

    // Start is called before the first frame update
    void Start()
    {
        init();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Runs only once, guarded by inited. HostSettings assigns MapIDs right after Instantiate,
    /// possibly before Start, so the setter calls this too. Each mesh renderer gets its own
    /// material copy, so setting one column's texture does not change any other renderer that
    /// shared the material.
    /// </summary>
    private void init()
    {
        if (!inited)
        {
            mapsManager = FindObjectOfType<MapsManager>();


            inited = true;

            for (int i = 0; i < mrMapRow.Length; i++)
            {
                mrMapRow[i].sharedMaterial = new Material(mrMapRow[i].sharedMaterial);

                mrMapRow[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < spriteRenderers.Length; i++)
            {
                spriteRenderers[i].gameObject.SetActive(false);
            }
        }
    }

    public void ButtonMapClick(int index)
    {
        HostSettings.SelectMap(mapIDs[index]);
    }

    public void SetMarked(int index)
    {
        for (int i = 0; i < markedMapBorders.Length; i++)
        {
            markedMapBorders[i].SetActive(i == index);
        }
    }

    public void RefreshSprites()
    {
        init();

        for (int i = 0; i < mapIDs.Length; i++)
        {
            if (!touched[i])
            {
                fullButtonObj[i].SetActive(false);
                continue;
            }
            else
            {
                fullButtonObj[i].SetActive(true);
            }

            // IDs up to 1000 are built-in map indices. An ID outside MapsManager.Maps leaves both
            // renderers as they were.
            if (mapIDs[i] <= 1000)
            {
                if (mapIDs[i] >= 0 && mapIDs[i] < (ulong)mapsManager.Maps.Length)
                {
                    mrMapRow[i].gameObject.SetActive(false);
                    spriteRenderers[i].gameObject.SetActive(true);
                    spriteRenderers[i].sprite = mapsManager.Maps[mapIDs[i]].MapPreviewSprite;
                }
                continue;
            }

            ulong sizeOnDisk;
            string filepath;
            uint timestampInstalled;
            // Asks Steamworks where the item is installed, with a folder buffer of 1000000
            // characters. If the item is not installed, the column keeps its previous visuals.
            if (SteamUGC.GetItemInstallInfo(new PublishedFileId_t(mapIDs[i]), out sizeOnDisk, out filepath, 1000000, out timestampInstalled))
            {
                Debug.Log("Installed: " + filepath);
                // The custom map file is read from cm.crm inside the item's install folder.
                CustomMap cm = CustomMapParser.Parse(filepath + "\\cm.crm");

                mrMapRow[i].gameObject.SetActive(true);
                spriteRenderers[i].gameObject.SetActive(false);
                // The texture is cleared first, so a map without a usable image does not keep
                // another map's picture.
                mrMapRow[i].sharedMaterial.mainTexture = null;

                if (cm.ImageFilepath.Length > 0 && File.Exists(cm.ImageFilepath))
                {
                    // The 2x2 texture is only a starting size: LoadImage replaces it with the
                    // image's real dimensions.
                    Texture2D tex = new Texture2D(2, 2);
                    tex.LoadImage(File.ReadAllBytes(cm.ImageFilepath));
                    mrMapRow[i].sharedMaterial.mainTexture = tex;
                }
            }
        }
    }

    public void MapWasSet(int index)
    {
        // Indices outside the five-slot array are ignored.
        if (index >= 0 && index < touched.Length)
            touched[index] = true;
    }

    /// <summary>
    /// The setter swaps in the array and refreshes the row. HostSettings later writes single
    /// entries through the getter, which changes this same array without a refresh, so it calls
    /// RefreshSprites once all IDs are filled in.
    /// </summary>
    public ulong[] MapIDs
    {
        get { return mapIDs; }
        set
        {
            mapIDs = value;
            init();
            RefreshSprites();
        }
    }
}
