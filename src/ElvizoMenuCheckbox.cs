/*
 * Gives a 3D checkbox the same hover, press and disabled movement and material swapping as the
 * menu button, plus a checked state shown by a check-mark object. Start pushes the serialized
 * isChecked through IsChecked so the mark matches the value set in the inspector. Each release
 * while enabled plays a sound, flips the state and then invokes checkedChanged, so listeners
 * already see the new value. Disabling and enabling also recolor a second set of renderers that
 * hover and click never touch.
 */
using UnityEngine;
using UnityEngine.Events;

public class ElvizoMenuCheckbox : ElvizoMenuHitable
{
    //Fields
    [Header("Settings")]
    [SerializeField] private float offsetHover = 0.1f;
    [SerializeField] private float offsetClick = 0.4f;
    [SerializeField] private Material materialHover = default;
    [SerializeField] private Material materialClick = default;
    [SerializeField] private Material materialDisabled = default;

    [Space]
    [SerializeField] private bool isChecked = default;

    [Space]
    [Header("References")]
    [SerializeField] private Transform moveInTransform = default;
    [SerializeField] private MeshRenderer[] toColorMeshes = default;
    [SerializeField] private MeshRenderer[] toColorMeshesAdditionalDisabled = default;
    [SerializeField] private GameObject checkMarkObject = default;

    /// <summary>
    /// Raised with no arguments after each user toggle; listeners read IsChecked for the new value.
    /// </summary>
    public CheckedChanged checkedChanged;

    private float moveSpeed = 1;

    private Vector3 moveTransformDest = Vector3.zero;

    private Material materialNormal;

    //Methods
    protected void Start()
    {
        base.Start();
        if (materialNormal == null)
        {
            materialNormal = toColorMeshes[0].sharedMaterial;
        }
        // Routed through the property so checkMarkObject is activated or hidden to match the
        // serialized value.
        IsChecked = isChecked;
    }

    protected void Update()
    {
        base.Update();
        if (moveTransformDest != moveInTransform.localPosition)
        {
            moveInTransform.localPosition = Vector3.MoveTowards(moveInTransform.localPosition, moveTransformDest, Time.deltaTime * moveSpeed);
        }
    }

    public bool IsChecked
    {
        get { return isChecked; }
        // The mark is set on every assignment, even when the value does not change.
        set { isChecked = value; checkMarkObject.SetActive(isChecked); }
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
            AudioManager.Play("Checkbox_Click");
            moveTransformDest = new Vector3(0, 0, offsetHover);
            colorMeshes(materialHover);

            // The state is flipped before the event fires, so a handler reading IsChecked gets the
            // value after the click.
            IsChecked = !IsChecked;
            checkedChanged.Invoke();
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
        // Captured before repainting so disabling before Start does not store the disabled
        // material as the normal one.
        if (materialNormal == null)
        {
            materialNormal = toColorMeshes[0].sharedMaterial;
        }
        if (disabled)
        {
            moveTransformDest = Vector3.zero;
            colorMeshes(materialDisabled);
            // These extra renderers change only here, so hover and click feedback never recolor
            // them.
            for (int i = 0; i < toColorMeshesAdditionalDisabled.Length; i++)
            {
                toColorMeshesAdditionalDisabled[i].sharedMaterial = materialDisabled;
            }
        }
        else
        {
            moveTransformDest = Vector3.zero;
            colorMeshes(materialNormal);
            for (int i = 0; i < toColorMeshesAdditionalDisabled.Length; i++)
            {
                // On enable they receive the normal material of the first main renderer, not
                // whatever they showed before being disabled.
                toColorMeshesAdditionalDisabled[i].sharedMaterial = materialNormal;
            }
        }
    }
}

/// <summary>
/// Parameterless UnityEvent marked serializable so checkedChanged listeners can be wired in the
/// inspector.
/// </summary>
[System.Serializable]
public class CheckedChanged : UnityEvent
{
}
