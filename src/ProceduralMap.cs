/*
 * Edit-mode component that holds terrain-generation settings in serialized fields, a PerlinNoise
 * built with argument 0 and an empty list for chunk objects. Its Start and Update are empty, and
 * nothing in this class reads these values.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class ProceduralMap : MonoBehaviour
{
    [SerializeField]
    private int verticesSidePerChunk = 100;
    [SerializeField]
    private int verticesGenerateTotal = 1000;
    [SerializeField]
    private int blocksMaxHeight = 1000;
    [SerializeField]
    private int waterBorder = 70;
    [SerializeField]
    private int snowBorder = 220;
    [SerializeField]
    private float scale = 1;
    [SerializeField]
    private bool generateMap;
    [SerializeField]
    private ProceduralChunk chunk;
    [SerializeField]
    private GameObject prefabChunk;
    [SerializeField]
    private Transform chunksParent;

    [Space]
    [SerializeField]
    private string saveAssetFilepath = "";

    [Space]
    [SerializeField]
    private float xzScale = 1;
    [SerializeField]
    private float yScale = 1;
    [SerializeField]
    private float xzScale2 = 1;
    [SerializeField]
    private float yScale2 = 1;
    [SerializeField]
    private float mountainHeight = 1;
    [SerializeField]
    private float stoneThresh = 1;
    [SerializeField]
    private float stoneAddHeight = 7;
    [SerializeField]
    private bool saveToAssets;

    /// <summary>
    /// Created when the field is initialised, so every instance of this component builds its noise
    /// object with the same argument.
    /// </summary>
    private PerlinNoise perlin = new PerlinNoise(0);
    private List<GameObject> instChunks = new List<GameObject>();

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
