/*
 * Base class for one preview tile of a season pass reward. Each frame it eases its content toward
 * a scaled pose while the cursor is over the hover panel, and back when it isn't. It reports hover
 * changes through panelHoverChanged. Subclasses override ApplyElement to show a specific drop
 * element, IsUnlocked to adjust their hover text, and PanelClick for click behaviour.
 */
using TMPro;
using UnityEngine;

public class SeasonPassPrevEl : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private ElvizoMenuPanel panelHover;
    [SerializeField] private Transform contentTransform;
    [SerializeField] private Transform positionNormal;
    [SerializeField] private Transform positionScaled;
    [SerializeField] protected TextMeshPro textBottom;

    [Space]
    [Header("Settings")]
    public SeasonPassElementType elementType = SeasonPassElementType.HORN;
    [SerializeField] private float zoomLerpSpeed = 5f;

    private bool wasMouseOver = false;
    /// <summary>
    /// -1 until ApplyElement is called.
    /// </summary>
    protected int elementIndex = -1;
    protected SeasonPassDropElement element;
    protected bool isUnlocked = false;

    protected void Start() {
        textBottom.text = "";
    }

    protected void Update() {
        // The lerp factor is Time.deltaTime * zoomLerpSpeed. At 60 fps with speed 5, each frame
        // closes about 8% of the remaining gap, giving an ease-out rather than a fixed-length
        // move.
        contentTransform.localPosition = Vector3.Lerp(contentTransform.localPosition, panelHover.IsCursorOver ? positionScaled.localPosition : positionNormal.localPosition, Time.deltaTime * zoomLerpSpeed);
        contentTransform.localScale = Vector3.Lerp(contentTransform.localScale, panelHover.IsCursorOver ? positionScaled.localScale : positionNormal.localScale, Time.deltaTime * zoomLerpSpeed);

        // panelHoverChanged fires only when the hover state flips, not every frame.
        if (wasMouseOver != panelHover.IsCursorOver) {
            wasMouseOver = panelHover.IsCursorOver;
            panelHoverChanged(wasMouseOver);
        }
    }

    public virtual bool IsUnlocked {
        get { return isUnlocked; }
        set { isUnlocked = value; }
    }

    protected virtual void panelHoverChanged(bool isMouseOver) {
    }

    public virtual void ApplyElement(SeasonPassDropElement dropElement, int elementIndex) {
        element = dropElement;

        this.elementIndex = elementIndex;
    }

    public virtual void PanelClick() {
    }
}
