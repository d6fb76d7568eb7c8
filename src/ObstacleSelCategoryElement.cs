/*
 * Drives one row of the category picker with up to two category slots. A slot's button is shown
 * only when it has a category, and it shows that category's icon. Clicking a button passes that
 * slot's category to the ObstacleSelector, and while either button is hovered a shared hint panel
 * shows the translated category name.
 */
using UnityEngine;
using TMPro;

public class ObstacleSelCategoryElement : MonoBehaviour
{
    [Header("References")]
    [SerializeField]
    private GameObject button0;
    [SerializeField]
    private GameObject button1;
    [SerializeField]
    private SpriteRenderer spriteRendererButton0;
    [SerializeField]
    private SpriteRenderer spriteRendererButton1;
    private TextMeshPro textMeshHintCategoryName;

    bool wasButton0Hovered = false;
    bool wasButton1Hovered = false;

    // Gameplay related properties
    private GameObject categoryNameHintPanel;
    private ObstacleCategory category0;
    private ObstacleCategory category1;

    void Start()
    {
        // Button references are cached only for categories set before Start, and an empty slot
        // hides its button.
        if (category0 == null)
        {
            button0.SetActive(false);
        }
        else
        {
            ButtonLeft = button0.GetComponent<ElvizoMenuButton>();
        }

        if (category1 == null)
        {
            button1.SetActive(false);
        }
        else
        {
            ButtonRight = button1.GetComponent<ElvizoMenuButton>();
        }
    }

    void Update()
    {
        // Hover is compared with last frame's state; on a change the panel is shown or hidden, and
        // its text is set when hovering starts.
        if (ButtonLeft != null)
        {
            if (ButtonLeft.IsHovered != wasButton0Hovered)
            {
                wasButton0Hovered = ButtonLeft.IsHovered;
                CategoryNameHintPanel.SetActive(wasButton0Hovered);

                if (wasButton0Hovered)
                {
                    textMeshHintCategoryName.text = GenLanguage.Translate(category0.categoryName);
                }
            }

            // Forcing the panel on every hovered frame undoes the other button's hide. Moving from
            // right to left, the right block runs second and hides the panel, and the next frame's
            // left block shows it again.
            if (ButtonLeft.IsHovered)
            {
                CategoryNameHintPanel.SetActive(true);
            }
        }

        if (ButtonRight != null)
        {
            if (ButtonRight.IsHovered != wasButton1Hovered)
            {
                wasButton1Hovered = ButtonRight.IsHovered;
                CategoryNameHintPanel.SetActive(wasButton1Hovered);

                if (wasButton1Hovered)
                {
                    textMeshHintCategoryName.text = GenLanguage.Translate(category1.categoryName);
                }
            }

            if (ButtonRight.IsHovered)
            {
                CategoryNameHintPanel.SetActive(true);
            }
        }
    }

    public void ButtonClicked(int index)
    {
        // Index 0 picks the left category; any other value picks the right one.
        if (index == 0)
        {
            ObstacleSelector.SelectCategory(category0);
        }
        else
        {
            ObstacleSelector.SelectCategory(category1);
        }
    }

    public ObstacleSelector ObstacleSelector
    {
        get;
        set;
    }

    public GameObject CategoryNameHintPanel
    {
        get { return categoryNameHintPanel; }
        // Caches the first TextMeshPro under the panel for the hint text; a null panel keeps the
        // earlier cache.
        set { 
            categoryNameHintPanel = value;

            if (categoryNameHintPanel != null)
            {
                textMeshHintCategoryName = categoryNameHintPanel.GetComponentInChildren<TextMeshPro>();
            }
        }
    }

    public ObstacleCategory Category0
    {
        get { return category0; }
        // Setting a slot shows or hides its button and copies the category's icon onto it.
        set
        {
            category0 = value;
            button0.SetActive(category0 != null);

            if (category0 != null)
            {
                spriteRendererButton0.sprite = category0.icon;
            }
        }
    }

    public ObstacleCategory Category1
    {
        get { return category1; }
        set
        {
            category1 = value;
            button1.SetActive(category1 != null);

            if (category1 != null)
            {
                spriteRendererButton1.sprite = category1.icon;
            }
        }
    }

    public ElvizoMenuButton ButtonLeft
    {
        get;
        protected set;
    }

    public ElvizoMenuButton ButtonRight
    {
        get;
        protected set;
    }
}
