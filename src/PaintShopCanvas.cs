using UnityEngine;

// Script to deal with the paint shop
public class PaintShopCanvas : MonoBehaviour
{
    // Skin index
    public static int SkinIndex { get; set; }

    // Debug draw test to see if this script is functioning
    [Header("References")]
    [SerializeField] private bool debugDraw = false;

    // References for 3d object or ui etc.
    [SerializeField] private MeshRenderer paintCanvas;
    [SerializeField] private MeshRenderer previewCube;
    [SerializeField] private TMPro.TextMeshPro selectedNormalsText;
    [SerializeField] private PaintShopBrushSelector brushSelector;
    [SerializeField] private Transform brushPreview;
    [SerializeField] private SpriteRenderer brushPreviewSprite;
    [SerializeField] private PaintShopColorSelector colorSelector;
    [SerializeField] private PaintShopColorSelector colorSelectorMain;
    [SerializeField] private TrailWrapper trailWrapper;

    // Copy of the material
    private Material materialCopy;

    // Our working texture
    private Texture2D texture;

    // used for preview purposes
    Vector2Int oldPixelPos = new Vector2Int(-1, -1);
    int selectedNormalsIndex = -1;

    // Reference to raycaster and input manager, and collider
    private ElvizoMenuRaycaster elvizoMenuRaycaster;
    private ElvizoInputManager elvizoInputManager;
    private Collider canvasCollider;

    // Called when script starts - Preload references
    void Start ()
    {
        // Create copy of default material
        materialCopy = new Material(paintCanvas.sharedMaterial);
        // The skin canvas is fixed at 256x256; all pixel maths below assumes this size.
        texture = new Texture2D(256, 256);
        materialCopy.mainTexture = texture;
        // The same copied material is shared by canvas and preview cube, so painting shows on both
        // without extra work.
        paintCanvas.sharedMaterial = materialCopy;
        previewCube.sharedMaterial = materialCopy;
        materialCopy.EnableKeyword("_NORMALMAP");
        // Refresh normals
        refreshNormals();

        // Assign references
        elvizoMenuRaycaster = FindObjectOfType<ElvizoMenuRaycaster>();
        elvizoInputManager = FindObjectOfType<ElvizoInputManager>();
        canvasCollider = paintCanvas.GetComponent<Collider>();

        //Load existing custom skin
        var loadRes = CustomSkins.LoadSkin(SkinIndex);
        int normalIndex = loadRes.Item1;
        Color trailColor = loadRes.Item2;
        Texture2D skin = loadRes.Item3;
        if (skin != null)
        {
            selectedNormalsIndex = normalIndex;
            // Copies pixel by pixel; a stored skin smaller than 256x256 would be read out of
            // range, larger ones are cropped.
            for (int i = 0; i < 256; i++)
            {
                for (int j = 0; j < 256; j++)
                {
                    Vector2Int pixelPos = new Vector2Int(i, j);
                    texture.SetPixel(pixelPos.x, pixelPos.y, skin.GetPixel(pixelPos.x, pixelPos.y));
                }
            }
            texture.Apply();
            colorSelectorMain.SelectedColor = trailColor;
            refreshNormals();
        }
    }
    // Update is called once per frame
    void Update()
    {
        //Debug draw
        if (debugDraw)
        {
            Debug.Log("Debug drawing...");
            debugDraw = false;
            for (int i=0;i<200;i++)
            {
                for (int j=0; j <200; j++)
                {
                    texture.SetPixel(i, j, Color.red);
                }
            }
            texture.Apply();
        }
        // Update the preview to draw on the 3d model
        brushPreviewSprite.sprite = brushSelector.SelectedBrushSprite;
        // Brush size 0..1 times 1.75 gives preview world scale.
        brushPreview.localScale = Vector3.one * brushSelector.BrushSize * 1.75f; //Scale is off
        brushPreviewSprite.color = colorSelector.SelectedColor;
        RaycastHit hit;
        // If the mouse ray hit our canvas...
        if (canvasCollider.Raycast(elvizoMenuRaycaster.Ray, out hit, 100))
        {
            brushPreview.position = hit.point;
            // Spray paint if this brush can be dragged. Then wait for mousedown, otherwise wait for mouse up.
            if (brushSelector.CanBrushBeDragged ? elvizoInputManager.PlayerInputs[0].GetMouseButton0() : elvizoInputManager.PlayerInputs[0].GetMouseButton0Down())
            {
                paintOnCanvas(hit.point); //Paint
            }
            else if (elvizoInputManager.PlayerInputs[0].GetMouseButton1Down()) //Click pick from the canvas
            {
                pickColor(hit.point);
                // Resetting the last position stops the next stroke from being interpolated from a
                // stale point.
                oldPixelPos = new Vector2Int(-1, -1);
            }
            else
            {
                oldPixelPos = new Vector2Int(-1, -1);
            }
        }
        else //mouse didn't hit our canvas
        {
            oldPixelPos = new Vector2Int(-1, -1);
        }
        trailWrapper.Color = colorSelectorMain.SelectedColor;
    }
    /// <summary>
    /// Picks a color from the currently selected skin
    /// </summary>
    /// <param name="worldPos"></param>
    void pickColor(Vector3 worldPos)
    {
        Vector3 localPos = canvasCollider.transform.InverseTransformPoint(worldPos); //Local position
        // Maps local x/z in -5..5 (a default 10-unit plane) to 0..1, e.g. x = 0 gives 0.5.
        Vector2 localPosCanvas = new Vector2((localPos.x + 5) * 10 / 100, (localPos.z + 5) * 10 / 100); //map to 0,0 - 0,1

        Vector2Int pixelPos = new Vector2Int((int)(localPosCanvas.x * 256 + 0.49f), (int)(localPosCanvas.y * 256 + 0.49f));
        // The plane's UVs run opposite to local axes, so pixel coordinates are mirrored; 256 - x
        // gives 256 at x = 0, which the bounds check rejects.
        pixelPos.x = 256 - pixelPos.x;
        pixelPos.y = 256 - pixelPos.y;

        if (pixelPos.x >= 0 && pixelPos.y >= 0 && pixelPos.x < 256 && pixelPos.y < 256) //out of bounds check
        {
            Color drawColor = texture.GetPixel(pixelPos.x, pixelPos.y);
            colorSelector.SelectedColor = drawColor;
        }
    }
    /// <summary>
    /// Color on the canvas by mathematically picking the pixels below the mouse
    /// </summary>
    /// <param name="worldPos"></param>
    void paintOnCanvas(Vector3 worldPos)
    {
        Vector3 localPos = canvasCollider.transform.InverseTransformPoint(worldPos); //Local position
        Vector2 localPosCanvas = new Vector2((localPos.x + 5) * 10 / 100, (localPos.z + 5) * 10 / 100); //map to 0,0 - 0,1

        Vector2Int pixelPos = new Vector2Int((int)(localPosCanvas.x * 256 + 0.49f), (int)(localPosCanvas.y * 256 + 0.49f));

        //Interpolation step; for smooth brushes
        int interpStepCount = 1;
        // On the first frame of a stroke, a single step is drawn at the current point.
        if (oldPixelPos.x != -1)
        {
            // One step per pixel travelled fills gaps when the mouse moves fast; a zero distance
            // yields zero steps, so nothing is drawn for a still mouse.
            interpStepCount = (int)(Vector2.Distance(pixelPos, oldPixelPos) * 1); //Don't need too much points.
        }
        for (int interpStep = 1; interpStep <= interpStepCount; interpStep++) //Loop over every point
        {
            Vector2 pixelPosFloat = Vector2.Lerp(oldPixelPos, pixelPos, (float)interpStep / interpStepCount);
            Vector2Int pixelPosInt = new Vector2Int((int)pixelPosFloat.x, (int)pixelPosFloat.y);
            for (int i = 0; i < brushSelector.SelectedBrush.width; i++)
            {
                for (int j = 0; j < brushSelector.SelectedBrush.height; j++)
                {
                    Color brushColor = brushSelector.SelectedBrush.GetPixel(i, j);
                    Color drawColor = brushColor * colorSelector.SelectedColor;
                    Vector2Int bigPixelPos = new Vector2Int(
                        pixelPosInt.x + (int)((-brushSelector.SelectedBrush.height / 2 + i) * brushSelector.BrushSize + 0.49f),
                        pixelPosInt.y + (int)((-brushSelector.SelectedBrush.height / 2 + j) * brushSelector.BrushSize + 0.49f));

                    bigPixelPos.x = 256 - bigPixelPos.x;
                    bigPixelPos.y = 256 - bigPixelPos.y;
                    if (bigPixelPos.x >= 0 && bigPixelPos.y >= 0 && bigPixelPos.x < 256 && bigPixelPos.y < 256)
                    {
                        Color combineColor = Color.Lerp(texture.GetPixel(bigPixelPos.x, bigPixelPos.y),
                            new Color(drawColor.r, drawColor.g, drawColor.b), drawColor.a); //alpha blend
                        texture.SetPixel(bigPixelPos.x, bigPixelPos.y, combineColor);
                    }
                }
            }
        }
        

        // Stored unmirrored, in the same space as pixelPos, for the next frame's interpolation.
        oldPixelPos = pixelPos;
        texture.Apply();
    }
    // Triggered by a button, refreshes normal index
    public void ButtonNormalsSelect(bool up)
    {
        if (up)
        {
            selectedNormalsIndex++;
        }
        else
        {
            selectedNormalsIndex--;
        }
        // Indices cycle through -1 (flat) to the last normal map, wrapping in both directions.
        if (selectedNormalsIndex >= PaintShopNormals.Inst.normals.Length)
        {
            selectedNormalsIndex = -1;
        }
        else if (selectedNormalsIndex < -1)
        {
            selectedNormalsIndex = PaintShopNormals.Inst.normals.Length - 1;
        }
        refreshNormals();
    }
    // Triggered by a button, fills canvas with selected color
    public void ButtonFillClick()
    {
        for (int i = 0; i < 256; i++)
        {
            for (int j = 0; j < 256; j++)
            {
                Vector2Int pixelPos = new Vector2Int(i, j);
                texture.SetPixel(pixelPos.x, pixelPos.y, colorSelector.SelectedColor);
            }
        }
        texture.Apply();
    }
    // Triggered by a button, saves skin
    public void ButtonSaveClick()
    {
        // The trail colour comes from the main selector, not the brush colour selector.
        CustomSkins.StoreSkin(SkinIndex, colorSelectorMain.SelectedColor, selectedNormalsIndex, texture);
    }
    /// <summary>
    /// The skin list in the menu, we can refresh this list
    /// </summary>
    public MainMenuSkinList MenuSkinList { get; set; }
    // Triggered by a button, returns to the main menu
    public void ButtonBackClick()
    {
        ButtonSaveClick();
        if (MenuSkinList != null)
        {
            MenuSkinList.RefreshPanel();
            // Custom skins are referenced by negative IDs, -SkinIndex - 1, so skin 0 maps to -1
            // and never clashes with index 0.
            MenuSkinList.SkinClicked(-SkinIndex - 1);
            FindObjectOfType<MenuCameraMovement>().MoveTo(1);

            Transform hierarchyTransform = transform;
            while (hierarchyTransform.parent != null)
            {
                hierarchyTransform = hierarchyTransform.parent;
            }
            // The whole paint shop hierarchy is destroyed after 2 seconds, leaving time for the
            // camera move.
            Destroy(hierarchyTransform.gameObject, 2f);
        }
    }
    // Refreshes normals of the material
    private void refreshNormals()
    {
        if (selectedNormalsIndex == -1)
        {
            materialCopy.SetTexture("_BumpMap", null);
            selectedNormalsText.text = "Flat";
        }
        else
        {
            materialCopy.SetTexture("_BumpMap", PaintShopNormals.Inst.normals[selectedNormalsIndex]);
            selectedNormalsText.text = "Normals " + (selectedNormalsIndex + 1);
        }
    }
}
