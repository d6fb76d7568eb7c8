using UnityEngine;

// Script which contains a grid with colors and a bar with color sliding sliders. THe attached script allows the user to select one color
public class PaintShopColorSelector : MonoBehaviour
{
    [SerializeField] private ElvizoMenuSlider sliderR;
    [SerializeField] private ElvizoMenuSlider sliderG;
    [SerializeField] private ElvizoMenuSlider sliderB;
    [SerializeField] private MeshRenderer previewCube;
    private Material prevMaterial;

    // Use this for initialization
    void Start()
    {
        prevMaterial = new Material(previewCube.sharedMaterial);
        previewCube.sharedMaterial = prevMaterial;
    }

    // Update is called once per frame
    void Update()
    {
        // The preview material's colour is the stored selection; the getter reads it back, so a
        // value set this frame is only visible after the next Update.
        prevMaterial.color = new Color(sliderR.SliderValue, sliderG.SliderValue, sliderB.SliderValue);
    }
    /// <summary>
    /// Given by a button, and the selected color will be displayed on the cube
    /// </summary>
    public Color SelectedColor
    {
        get
        {
            return prevMaterial.color;
        }
        set
        {
            sliderR.SliderValue = value.r;
            sliderG.SliderValue = value.g;
            sliderB.SliderValue = value.b;
        }
    }
}
