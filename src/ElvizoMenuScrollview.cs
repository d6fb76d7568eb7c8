/*
 * Lays out a list of transforms as a vertical stack between topTrans and bottomTrans, showing
 * visibleElements rows at a time. Rows leaving the top or bottom fold away by rotating toward 90
 * degrees about X, and rows beyond that are hidden by scaling to zero. currentIndex is the integer
 * target for the first visible row, while currentIndexS is a smoothed float that Update eases
 * toward it each frame and that refrehElements uses for positions. The target comes from the mouse
 * wheel while the pointer is over the view, from dragging the optional slider, from Scroll or
 * ScrollToIndex, or is copied each frame from a linked scrollview. mwheelScrolling records whether
 * the wheel or the slider last drove the view, so the two stay in sync without fighting.
 */
using System.Collections.Generic;
using UnityEngine;

public class ElvizoMenuScrollview : MonoBehaviour
{
    //Fields
    [Header("Elements")]
    [SerializeField] private Transform[] fixElements = default;
    /// <summary>
    /// Vertical distance between rows, also used as the margin below topTrans.
    /// </summary>
    [SerializeField] float spacing = 0.2f;

    [Space]
    [Header("Scroll Panel")]
    [SerializeField] private Transform bottomTrans = default;
    [SerializeField] private Transform topTrans = default;

    [Space]
    [Header("Scroll Bar")]
    [SerializeField] private bool enableScrollBar = default;
    [SerializeField] private Transform scrollBarBack = default;
    [SerializeField] private Transform scrollBarSlider = default;
    [SerializeField] private ElvizoMenuSlider slider = default;

    [Space]
    [Header("Linked")]
    [SerializeField] private ElvizoMenuScrollview linkedScrollview = default;

    private float scrollBarSliderYMin;
    private float scrollBarSliderYMax;

    private List<Transform> elements = new List<Transform>();

    private bool isMouseOver;

    /// <summary>
    /// yHeight is the vertical distance from bottomTrans to topTrans; topOffset is the gap between
    /// topTrans and the first row.
    /// </summary>
    private float yHeight;
    private float topOffset;

    private int currentIndex;
    /// <summary>
    /// Smoothed scroll position in rows; fractional values place rows partway through a fold.
    /// </summary>
    private float currentIndexS;

    private int visibleElements;

    private ElvizoInputManager inputManager;
    /// <summary>
    /// True after wheel input, false once the user drags the slider; decides whether Update writes
    /// the slider value.
    /// </summary>
    private bool mwheelScrolling;

    private void Awake()
    {
        // A scene without an ElvizoInputManager leaves this null, and wheel input then cannot be
        // read.
        inputManager = FindObjectOfType<ElvizoInputManager>();
        if(slider != null)
        {
            slider.gameObject.SetActive(false);
        }
        topOffset = spacing;
        yHeight = topTrans.localPosition.y - bottomTrans.localPosition.y;
        // With topTrans at y 1.25, bottomTrans at 0 and spacing 0.25, yHeight is 1.25 and (1.25 -
        // 0.25) / 0.25 gives 4 visible rows; the int cast truncates any fraction.
        visibleElements = (int)((yHeight - topOffset) / spacing);

        elements.AddRange(fixElements);
        refrehElements();
        refreshScrollbarVisible();
    }

    void Update()
    {
        // Snapshot of the smoothed position before this frame, used for the minimum speed and the
        // tick sound.
        float oldScrollFlex = currentIndexS;
        if (!ScrollingBlocked)
        {
            if (isMouseOver)
            {
                float scroll = inputManager.PlayerInputs[OverridePlayerOver].GetScroll();
                // OverrideDeviceOver starts at 0, so device 0 is read unless it is set to -1,
                // which keeps the player's general scroll value.
                if (OverrideDeviceOver != -1) scroll = inputManager.PlayerInputs[OverridePlayerOver].GetScroll(OverrideDeviceOver);
                if (scroll != 0)
                {
                    // Only the sign matters: a positive value steps back one row and a negative
                    // one steps forward one.
                    if (scroll > 0)
                    {
                        Scroll(-1);
                    }
                    else
                    {
                        Scroll(1);
                    }
                    mwheelScrolling = true;
                    inputManager.PlayerInputs[OverridePlayerOver].ActivateScrollCD();
                }
            }
            if (showScrollBar())
            {
                if (slider.IsUserSliding())
                {
                    mwheelScrolling = false;
                    // With 10 elements, 4 visible and the slider at 0.5, the target row is
                    // round(0.5 * 6) = 3.
                    currentIndex = Mathf.RoundToInt(slider.SliderValue * (elements.Count - visibleElements));
                }
            }
        }
        if (linkedScrollview != null)
        {
            // A linked view overrides whatever wheel or slider input set above, so both views
            // scroll together.
            currentIndex = linkedScrollview.currentIndex;
        }

        // Eases about 5 times the remaining gap per second; at 60 frames per second that is
        // roughly 8% of the gap each frame.
        currentIndexS = Vector2.Lerp(new Vector2(currentIndexS, 0), new Vector2(currentIndex, 0), 5 * Time.deltaTime).x;

        // When the eased step falls below 4 rows per second, a constant 4 rows per second is used
        // instead, so the view finishes instead of creeping; a gap of 0.3 at 60 fps eases only
        // 0.025 but moves 0.067.
        if (Mathf.Abs(currentIndexS - oldScrollFlex) < 4 * Time.deltaTime)
        {
            currentIndexS = Vector2.MoveTowards(new Vector2(oldScrollFlex, 0), new Vector2(currentIndex, 0), 4 * Time.deltaTime).x;
        }

        //Play complete sound
        int oldScrollFlexInt = (int)(oldScrollFlex - 0.5f + 1);
        int curScrollFlexInt = (int)(currentIndexS - 0.5f + 1);
        if (oldScrollFlexInt != curScrollFlexInt)
        {
            AudioManager.Play("ScrollTick");
        }

        refrehElements();
        if (showScrollBar())
        {
            if (mwheelScrolling)
            {
                // The slider follows the smoothed position only while the wheel drove the view, so
                // it does not fight a drag.
                float ratioElements = (currentIndexS / (elements.Count - visibleElements));
                slider.SliderValue = ratioElements;
            }
        }

    }

    public bool ScrollingBlocked { get; set; }

    private void refrehElements()
    {
        for (int i = 0; i < elements.Count; i++)
        {
            // Each element's position in rows relative to the first visible row; 0 is the top row
            // and visibleElements - 1 the bottom one.
            float newX = ((float)i - currentIndexS);
            // Between -1 and 0 an element folds out at the top; at -0.5 it sits half a spacing
            // above the top row, half a spacing forward on Z, and rotated 45 degrees.
            if (newX < 0 && newX > -1)
            {
                float newXClamp = Mathf.Max(-1, newX);
                //Flip
                elements[i].localPosition = new Vector3(0, topTrans.localPosition.y - topOffset - (newXClamp) * spacing, (-newXClamp) * spacing);
                elements[i].localRotation = Quaternion.Euler(((newXClamp) * -90), 0, 0);
                elements[i].localScale = new Vector3(1, 1, 1);
            }
            else if (newX <= -1)
            {
                // Elements a full row or more above the view are hidden by zero scale.
                elements[i].localScale = Vector3.zero;
            }
            else if (newX >= 0 && newX <= visibleElements - 1)
            {
                elements[i].localPosition = new Vector3(0, topTrans.localPosition.y - topOffset - ((newX) * spacing), 0);
                elements[i].localScale = new Vector3(1, 1, 1);
                elements[i].localRotation = Quaternion.identity;
            }
            else if (newX > (visibleElements - 1) && newX < (visibleElements))
            {
                // The fraction past the last full row; with 4 visible and newX 3.25 it is 0.25,
                // giving a quarter spacing forward on Z and a rotation of -22.5 degrees.
                float newXClamp = Mathf.Clamp((1 - ((visibleElements) - newX)), 0, 1);
                //Flip
                elements[i].localPosition = new Vector3(0, topTrans.localPosition.y - topOffset - ((visibleElements - 1 + (newXClamp)) * spacing), (newXClamp) * spacing);
                elements[i].localRotation = Quaternion.Euler(((newXClamp) * -90), 0, 0);
                elements[i].localScale = new Vector3(1, 1, 1);
            }
            else
            {
                // Elements past the bottom fold are hidden by zero scale.
                elements[i].localScale = Vector3.zero;
            }
        }
    }

    private bool showScrollBar()
    {
        return (enableScrollBar && elements.Count > visibleElements);
    }

    public void ScrollToIndex(int index)
    {

        // Clamped to 0 through elements.Count - visibleElements; with 10 elements and 4 visible
        // the limit is 6, and with only 3 elements the limit -1 is raised to 0.
        currentIndex = index;
        if (currentIndex < 0)
        {
            currentIndex = 0;
        }
        else if (currentIndex > elements.Count - visibleElements)
        {
            currentIndex = (elements.Count - visibleElements);
            currentIndex = Mathf.Max(0, currentIndex);
        }
    }

    public void ScrollUpInCaseOfTooFarBelow()
    {
        // Only pulls the target back when it is past the last valid first row, as after elements
        // are removed; a valid index is left alone.
        if (currentIndex > elements.Count - visibleElements)
        {
            currentIndex = (elements.Count - visibleElements);
            currentIndex = Mathf.Max(0, currentIndex);
        }
    }

    public void Scroll(int stepsDown)
    {

        // Moves the target relative to its current value, with the same clamping as ScrollToIndex.
        currentIndex += stepsDown;
        if (currentIndex < 0)
        {
            currentIndex = 0;
        }
        else if (currentIndex > elements.Count - visibleElements)
        {
            currentIndex = (elements.Count - visibleElements);
            currentIndex = Mathf.Max(0, currentIndex);
        }
    }

    public int CurrentScrollIndex { get { return currentIndex; } }

    public void AddElement(Transform element)
    {

        elements.Add(element);
        // The element is reparented to this view and positioned immediately, so it does not appear
        // at its old pose for a frame.
        element.parent = transform;

        refrehElements();
        refreshScrollbarVisible();
    }

    public void ClearElements()
    {
        // Only the references are dropped; the transforms stay in the scene with their last pose,
        // and currentIndex is not reset.
        while (elements.Count > 0)
        {
            elements.RemoveAt(0);
        }
        refreshScrollbarVisible();
    }

    public void RemoveElement(Transform element)
    {
        for (int i = 0; i < elements.Count; i++)
        {
            // Matched by instance ID and only the first match is removed.
            if (elements[i].GetInstanceID() == element.GetInstanceID())
            {
                elements.RemoveAt(i);
                break;
            }
        }
        refreshScrollbarVisible();
    }

    public List<Transform> Elements
    {
        // The live list is returned, so changes made through it skip the scrollbar refresh.
        get { return elements; }
    }

    public void PointerEnter()
    {
        isMouseOver = true;
    }
    public int OverrideDeviceOver { get; set; }
    /// <summary>
    /// Index into inputManager.PlayerInputs for the player whose wheel scrolls this view.
    /// </summary>
    public int OverridePlayerOver { get; set; }

    public void PointerExit()
    {
        isMouseOver = false;
    }

    private void refreshScrollbarVisible()
    {
        // With enableScrollBar set a slider reference is required, since it is used here and in
        // Update without a null check.
        if (enableScrollBar)
        {
            if (elements.Count > visibleElements)
            {
                slider.gameObject.SetActive(true);
            }
            else
            {
                slider.gameObject.SetActive(false);
            }
        }
    }
}
