using UnityEngine;

// Script attached on a prefab containing a grid of brushes
public class PaintShopBrushSelector : MonoBehaviour
{
    // Brush settings
    [Header("Settings")]
    [SerializeField] private bool[] canBrushBeDragged;
    [SerializeField] private float buttonSpritesSize = 1f;

    // All references
    [Space]
    [Header("References")]
    [SerializeField] private ElvizoMenuButton[] brushButtons;
    [SerializeField] private ElvizoMenuSlider sliderBrushSize;
    [SerializeField] private TMPro.TextMeshPro brushSizeText;

    // Selected brush
    private int selectedBrush;
    private Texture2D[] brushTextures;
    private Sprite[] brushSprites;

    // Selected brush size
    private int sliderBrushSizePercentage;
    
    // Use this for initialization
    void Start()
    {
        //Cache brush textures and sprites
        brushTextures = new Texture2D[brushButtons.Length];
        brushSprites = new Sprite[brushButtons.Length];
        for (int i=0; i < brushTextures.Length; i++)
        {
            brushTextures[i] = brushButtons[i].GetComponentInChildren<SpriteRenderer>().sprite.texture;
            brushSprites[i] = brushButtons[i].GetComponentInChildren<SpriteRenderer>().sprite;
            float texMax = Mathf.Max(brushTextures[i].width, brushTextures[i].height);
            // Scales each sprite so its longer side becomes buttonSpritesSize regardless of
            // texture resolution, e.g. a 128x64 sprite with size 1 gets scale 1/128.
            brushButtons[i].GetComponentInChildren<SpriteRenderer>().transform.localScale = Vector3.one * buttonSpritesSize / texMax;
        }
        // Set default brush size
        sliderBrushSize.SliderValue = 1f;
        // Click on default brush to select it
        BrushClicked(0);
    }

    // Update is called once per frame
    void Update()
    {
        // Check if slider brush size has been changed and refresh text
        BrushSize = sliderBrushSize.SliderValue;
        var prevPercentage = sliderBrushSizePercentage;
        // Adding 0.49 before truncating rounds to the nearest percent, e.g. 0.256 gives 26.
        sliderBrushSizePercentage = (int)(BrushSize * 100 + 0.49f);
        // The text is only rebuilt when the percentage changes, avoiding a TextMeshPro mesh
        // rebuild each frame.
        if (prevPercentage != sliderBrushSizePercentage)
        {
            brushSizeText.text = sliderBrushSizePercentage.ToString() + "%";
        }
    }
    /// <summary>
    /// Triggered by a button, when a user has selected a brush
    /// </summary>
    /// <param name="index"></param>
    public void BrushClicked(int index)
    {
        selectedBrush = index;
        // index must be within canBrushBeDragged, which must be at least as long as brushButtons.
        CanBrushBeDragged = canBrushBeDragged[selectedBrush];
    }
    /// <summary>
    /// Bool that describes if the brush can be dragged or only single clicked
    /// (single clicks - spray, drag - brush)
    /// </summary>
    public bool CanBrushBeDragged { get; protected set; } = false;
    /// <summary>
    /// The selected brush
    /// </summary>
    public Texture2D SelectedBrush { get
        {
            if (selectedBrush >= 0 && selectedBrush < brushTextures.Length)
            {
                return brushTextures[selectedBrush];
            }
            else
            {
                return null;
            }
        }
    }
    /// <summary>
    /// The selected brush
    /// </summary>
    public Sprite SelectedBrushSprite
    {
        get
        {
            // Bounds are checked against brushTextures because both arrays are created with the
            // same length.
            if (selectedBrush >= 0 && selectedBrush < brushTextures.Length)
            {
                return brushSprites[selectedBrush];
            }
            else
            {
                return null;
            }
        }
    }
    /// <summary>
    /// Brush size, which goes from 0 to 1
    /// </summary>
    public float BrushSize { get; protected set; } = 0;
}
