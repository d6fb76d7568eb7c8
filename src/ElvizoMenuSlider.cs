/*
 * Implements a menu slider that stores its value as sliderS in the range -1 to 1 and reports it as
 * 0 to 1. A click-down on the slider makes it follow the mouse, mapping the hit point into
 * slideArea's local space along one axis. Releasing the click stops the drag and fires clickEvent.
 * Hover and press push moveInTransform forward along local z and swap the mesh materials. Each
 * frame the dot is eased toward the position that matches sliderS.
 */
using UnityEngine;

public class ElvizoMenuSlider : ElvizoMenuHitable
{
    [Header("Settings")]
    [SerializeField]
    private float offsetHover = 0.1f;
    [SerializeField]
    private float offsetClick = 0.4f;
    [SerializeField]
    private Material materialHover;
    [SerializeField]
    private Material materialClick;
    [SerializeField, Range(0f, 1f)]
    private float startPosition;
    [SerializeField]
    private Axis slideAxis;
    [SerializeField]
    private bool invertAxis;
    /// <summary>
    /// Speed in local units per second at which moveInTransform slides toward its press or hover
    /// offset.
    /// </summary>
    private float moveSpeed = 1f;
    /// <summary>
    /// Target local offset for moveInTransform: zero at rest, offsetHover when hovered, offsetClick
    /// while pressed.
    /// </summary>
    private Vector3 moveTransformDest = Vector3.zero;
    [Space]
    [Header("References")]
    [SerializeField]
    private Transform moveInTransform;
    [SerializeField]
    private MeshRenderer[] toColorMeshes;
    [SerializeField]
    private Transform slideArea;
    [SerializeField]
    private Transform sliderDot;
    private Material materialNormal;

    private int layerMask = -1;
    private bool followCursor = false;

    /// <summary>
    /// Internal value in the range -1 to 1, which matches slideArea's local span along the slide
    /// axis.
    /// </summary>
    private float sliderS = 0f;
    private ElvizoMenuRaycaster elvizoMenuRaycaster;

    /// <summary>
    /// Set once SliderValue has been assigned, so Start does not overwrite that value with
    /// startPosition.
    /// </summary>
    private bool sliderValueSetExternal = false;

    protected void Start()
    {
        // base.Start must run so this item gets an id and a raycaster exists.
        base.Start();

        elvizoMenuRaycaster = FindObjectOfType<ElvizoMenuRaycaster>();
        // The first mesh's material is taken as the normal look that PointerExit restores.
        materialNormal = toColorMeshes[0].sharedMaterial;

        layerMask = LayerMask.GetMask("ElvizoMenu");

        if (!sliderValueSetExternal)
        {
            // Maps 0 to 1 onto -1 to 1, e.g. startPosition 0.25 gives -0.5.
            sliderS = (startPosition * 2f) - 1f;
        }
    }

    protected void Update()
    {
        base.Update();

        if (moveTransformDest != moveInTransform.localPosition)
        {
            moveInTransform.localPosition = Vector3.MoveTowards(moveInTransform.localPosition, moveTransformDest, Time.deltaTime * moveSpeed);
        }

        if (followCursor)
        {
            // Reads Input.mousePosition directly, without the viewport remapping or gamepad cursor
            // that ElvizoMenuRaycaster applies.
            if (Physics.Raycast(elvizoMenuRaycaster.OverrideCamera.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, 1000f, layerMask))
            {
                Vector3 hitPoint = hit.point;

                // The hit point is measured in slideArea's local space, so local -1 and 1 are the
                // ends of the track.
                Vector3 pointToTransform = slideArea.InverseTransformPoint(hitPoint);

                switch (slideAxis)
                {
                    case Axis.X:
                        sliderS = pointToTransform.x;
                        break;
                    case Axis.Y:
                        sliderS = pointToTransform.y;
                        break;
                    case Axis.Z:
                        sliderS = pointToTransform.z;
                        break;
                }

                // This negation cancels the one applied when the dot is placed below, so the dot
                // stays under the cursor while SliderValue is reversed.
                if (invertAxis)
                    sliderS *= -1;

                // Hits beyond the track ends pin the value at the nearest end.
                sliderS = Mathf.Clamp(sliderS, -1, 1);
            }
        }

        Vector3 sliderDest = Vector3.zero;

        float s = invertAxis ? -sliderS : sliderS;

        switch (slideAxis)
        {
            case Axis.X:
                sliderDest.x = s;
                break;
            case Axis.Y:
                sliderDest.y = s;
                break;
            case Axis.Z:
                sliderDest.z = s;
                break;
        }

        // The easing factor is 17 times deltaTime, about 0.28 at 60 fps. It passes 1 on long
        // frames, where Lerp clamps it and the dot snaps to its target.
        sliderDot.localPosition = Vector3.Lerp(sliderDot.localPosition, sliderDest, 0.1f * Time.deltaTime * 170f);
    }

    public bool IsUserSliding()
    {
        return followCursor;
    }

    public float SliderValue
    {
        get
        {
            // Maps -1 to 1 back onto 0 to 1, e.g. sliderS -0.5 gives 0.25.
            return Mathf.Clamp(sliderS * 0.5f + 0.5f, 0f, 1f);
        }
        set
        {
            sliderValueSetExternal = true;
            // No clamp is applied here, but the getter clamps the reported value.
            sliderS = (value * 2) - 1;
        }
    }

    public override void PointerEnter()
    {
        base.PointerEnter();

        // The base call already withholds its event when disabled. This return also keeps the
        // visuals unchanged.
        if (IsDisabled)
            return;

        moveTransformDest = new Vector3(0, 0, offsetHover);

        colorMeshes(materialHover);
    }

    public override void PointerExit()
    {
        base.PointerExit();

        if (IsDisabled)
            return;

        // Moving off the slider ends a drag without firing clickEvent, because ClickUp only acts
        // while following.
        followCursor = false;
        moveTransformDest = Vector3.zero;

        colorMeshes(materialNormal);
    }

    public override void ClickDown()
    {
        base.ClickDown();

        if (IsDisabled)
            return;

        moveTransformDest = new Vector3(0, 0, offsetClick);

        colorMeshes(materialClick);
        followCursor = true;
    }

    /// <summary>
    /// This does not call the base method. The event fires only after a ClickDown that began a
    /// drag, and ClickDown never starts one while disabled.
    /// </summary>
    public override void ClickUp(Vector3 worldClickPosition)
    {
        if (followCursor)
        {
            followCursor = false;

            clickEvent.Invoke();

            moveTransformDest = new Vector3(0, 0, offsetHover);
            colorMeshes(materialHover);
        }
    }

    private void colorMeshes(Material material)
    {
        for (int i = 0; i < toColorMeshes.Length; i++)
        {
            // sharedMaterial swaps the asset reference on every listed renderer instead of
            // creating per-renderer copies.
            toColorMeshes[i].sharedMaterial = material;
        }
    }
}
