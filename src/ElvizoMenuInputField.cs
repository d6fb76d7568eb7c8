/*
 * Implements a typed text field on a 3D menu element, drawn with TextMeshPro. Pointer and click
 * overrides give it the same hover and press movement and materials as the menu button, but
 * selection is separate: IsSelected switches Update into blinking a cursor and reading the
 * keyboard, and IsDeselected stops that. Both the Text setter and the blink go through
 * refreshTextMesh, which rebuilds the displayed string from the text and the cursor flag.
 * Backspace removes one character, Return raises inputReturnEvent without changing the text, and
 * any other key appends the typed characters, capped at maxCharacters.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class ElvizoMenuInputField : ElvizoMenuHitable
{
    //Fields
    [Header("Settings")]
    [SerializeField] private float offsetHover = 0.1f;
    [SerializeField] private float offsetClick = 0.4f;
    [SerializeField] private Material materialHover = default;
    [SerializeField] private Material materialClick = default;
    /// <summary>
    /// Seconds for each on or off phase of the blinking cursor.
    /// </summary>
    [SerializeField] private float cursorBlinkTime = 0.4f;
    [SerializeField] private int maxCharacters = 10;

    [Space]
    [Header("References")]
    [SerializeField] private Transform moveInTransform = default;
    [SerializeField] private MeshRenderer[] toColorMeshes = default;
    [SerializeField] private TextMeshPro textMesh = default;

    public InputReturnEvent inputReturnEvent;

    private float moveSpeed = 1;

    private Vector3 moveTransformDest = Vector3.zero;

    private Material materialNormal;

    private string text = "";

    private bool isSelected;
    private bool cursorVisible;
    /// <summary>
    /// Progress through the current blink phase, from 0 up to 1.
    /// </summary>
    private float cursorBlinkS;

    //Methods
    protected void Start()
    {
        base.Start();
        textMesh.text = text;
        // Unlike the button, the normal material is captured unconditionally at Start.
        materialNormal = toColorMeshes[0].sharedMaterial;
    }

    protected void Update()
    {
        base.Update();
        if (moveTransformDest != moveInTransform.localPosition)
        {
            moveInTransform.localPosition = Vector3.MoveTowards(moveInTransform.localPosition, moveTransformDest, Time.deltaTime * moveSpeed);
        }

        if (isSelected)
        {
            // With cursorBlinkTime 0.4 at 60 frames per second each frame adds about 0.042, so the
            // cursor toggles after about 24 frames, or 0.4 s.
            cursorBlinkS += Time.deltaTime / cursorBlinkTime;
            if (cursorBlinkS >= 1)
            {
                // Reset to zero rather than carrying the overshoot, so each phase lasts at least
                // cursorBlinkTime.
                cursorBlinkS = 0;
                cursorVisible = !cursorVisible;
                refreshTextMesh();
            }
            // Keyboard input is read only while selected, so an unselected field ignores typing.
            handleInput();
        }
    }

    private void handleInput()
    {
        // Backspace and Return are checked first, so in a frame where either is pressed any other
        // typed characters are dropped.
        if (Input.anyKeyDown)
        {
            if (Input.GetKeyDown(KeyCode.Backspace))
            {
                if (Text.Length > 0)
                {
                    Text = Text.Substring(0, Text.Length - 1);
                }
            }
            else if (Input.GetKeyDown(KeyCode.Return))
            {
                // Return only raises the event; the text stays as it is.
                inputReturnEvent.Invoke();
            }
            else
            {
                // inputString can hold several characters typed in one frame, or none for keys
                // that produce no character; with maxCharacters 10 and 9 characters present,
                // typing "ab" gives 11 and the cut keeps the first 10, dropping "b".
                Text += Input.inputString;
                if (Text.Length > maxCharacters)
                {
                    Text = Text.Substring(0, maxCharacters);
                }
            }
        }
    }

    public string Text
    {
        get { return text; }
        set { text = value; refreshTextMesh(); }
    }

    public override void PointerEnter()
    {
        base.PointerEnter();
        if (!IsDisabled)
        {
            moveTransformDest = new Vector3(0, 0, offsetHover);
            colorMeshes(materialHover);
        }
    }

    public override void PointerExit()
    {
        base.PointerExit();
        if (!IsDisabled)
        {
            moveTransformDest = new Vector3(0, 0, 0);
            colorMeshes(materialNormal);
        }
    }

    public override void ClickDown()
    {
        base.ClickDown();
        if (!IsDisabled)
        {
            moveTransformDest = new Vector3(0, 0, offsetClick);
            colorMeshes(materialClick);
        }
    }

    public override void ClickUp(Vector3 worldClickPosition)
    {
        base.ClickUp(worldClickPosition);
        if (!IsDisabled)
        {
            // Release restores the hover look only; typing begins through IsSelected, not here.
            moveTransformDest = new Vector3(0, 0, offsetHover);
            colorMeshes(materialHover);

        }
    }

    public override void IsSelected()
    {
        // A disabled field refuses selection, so it never starts reading keys.
        if (!IsDisabled)
        {
            isSelected = true;
        }
    }

    public override void IsDeselected()
    {
        isSelected = false;
        // Hiding the cursor and redrawing at once keeps a stale "|" from staying on screen after
        // deselection.
        cursorVisible = false;
        refreshTextMesh();
    }

    private void refreshTextMesh()
    {
        // For text "abc" with the cursor visible the label shows "abc|".
        string newText = text + (cursorVisible ? "|" : "");
        // The label is written only when the string changed, so blink frames that leave it
        // unchanged do not reassign it.
        if (textMesh.text != newText)
        {
            textMesh.text = newText;
        }
    }

    private void colorMeshes(Material material)
    {
        for (int i = 0; i < toColorMeshes.Length; i++)
        {
            toColorMeshes[i].sharedMaterial = material;
        }
    }

    protected override void DisabledChanged(bool disabled)
    {
        base.DisabledChanged(disabled);
        if (disabled)
        {
            // Disabling forces a deselect so keyboard reading and blinking stop; enabling changes
            // nothing.
            IsDeselected();
        }
    }
}

/// <summary>
/// Parameterless UnityEvent marked serializable so Return handlers can be wired in the inspector.
/// </summary>
[System.Serializable]
public class InputReturnEvent : UnityEvent
{

}
