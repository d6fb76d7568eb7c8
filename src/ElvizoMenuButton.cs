/*
 * Gives a 3D menu button its hover, press and disabled feedback by moving a child transform along
 * local Z and swapping the shared material on a set of renderers. Each pointer or click override
 * sets a destination depth and a material, and Update eases moveInTransform toward that
 * destination every frame. The normal material is taken from the first renderer in toColorMeshes
 * the first time it is needed, so that array must hold at least one renderer. Releasing the button
 * plays a click sound unless muteClickSound is set, and a non-empty alternativeButtonClickSound
 * takes precedence over the two built-in names.
 */
using UnityEngine;

public class ElvizoMenuButton : ElvizoMenuHitable
{
    //Fields
    [Header("Settings")]
    [SerializeField] private float offsetHover = 0.1f;
    [SerializeField] private float offsetClick = 0.4f;
    [SerializeField] private Material materialHover = default;
    [SerializeField] private Material materialClick = default;
    [SerializeField] private Material materialDisabled = default;
    [SerializeField] private bool muteClickSound = false;
    [SerializeField] private bool isClickV2 = false;
    [SerializeField] private string alternativeButtonClickSound = "";

    [Space]
    [Header("References")]
    [SerializeField] private Transform moveInTransform = default;
    [SerializeField] private MeshRenderer[] toColorMeshes = default;

    /// <summary>
    /// Units per second passed to MoveTowards; at 1, reaching hover depth 0.1 from rest takes 0.1
    /// s, and going on to press depth 0.4 takes another 0.3 s.
    /// </summary>
    private float moveSpeed = 1;

    private Vector3 moveTransformDest = Vector3.zero;

    /// <summary>
    /// Null until Start, DisabledChanged or the MaterialNormal getter captures the first renderer's
    /// material, or until the MaterialNormal setter assigns one.
    /// </summary>
    private Material materialNormal;

    //Methods
    protected void Start()
    {
        base.Start();
        // The null check keeps a material already captured or assigned through MaterialNormal or
        // DisabledChanged from being replaced by whatever the renderer shows at Start.
        if (materialNormal == null)
        {
            materialNormal = toColorMeshes[0].sharedMaterial;
        }
    }

    protected void Update()
    {
        base.Update();
        // Once the target depth is reached the position is left alone, so an idle button writes
        // nothing.
        if(moveTransformDest != moveInTransform.localPosition)
        {
            moveInTransform.localPosition = Vector3.MoveTowards(moveInTransform.localPosition, moveTransformDest, Time.deltaTime * moveSpeed);
        }
    }

    public override void PointerEnter()
    {
        base.PointerEnter();

        // While disabled, hover and click leave the disabled material and rest depth in place.
        if (!IsDisabled)
        {
            IsHovered = true;
            moveTransformDest = new Vector3(0, 0, offsetHover);
            colorMeshes(materialHover);
        }
    }

    public override void PointerExit()
    {
        base.PointerExit();
        if (!IsDisabled)
        {
            IsHovered = false;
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

    public bool IsHovered { get; protected set; }

    public override void ClickUp(Vector3 worldClickPosition)
    {
        base.ClickUp(worldClickPosition);
        if (!IsDisabled)
        {
            //Click sound
            if (!muteClickSound)
            {
                // A non-empty alternative sound name wins; only when it is empty does isClickV2
                // choose between the two built-in sounds.
                if(alternativeButtonClickSound.Length> 0)
                {
                    AudioManager.Play(alternativeButtonClickSound);
                }
                else
                {
                    if (isClickV2)
                    {
                        AudioManager.Play("Select_Obstacle");
                    }
                    else
                    {
                        AudioManager.Play("Button_Click");
                    }
                }                
            }

            // After a release the button goes back to the hover depth and material, not to normal;
            // the look returns to normal only on PointerExit.
            moveTransformDest = new Vector3(0, 0, offsetHover);
            colorMeshes(materialHover);
        }
    }

    public Material MaterialHover { get => materialHover; set => materialHover = value; }

    /// <summary>
    /// Call this method, when you have changed mesh. So it stays on hover or not state.
    /// </summary>
    public Material MaterialNormal { 
        get 
        {
            // The getter also captures lazily, so reading MaterialNormal before Start still
            // returns the first renderer's material.
            if (materialNormal == null)
            {
                materialNormal = toColorMeshes[0].sharedMaterial;
            }
            return materialNormal; 
        }
        set 
        {
            materialNormal = value;
            // While disabled the new normal material is only stored; DisabledChanged applies it
            // when the button is enabled again.
            if (!IsDisabled)
            {
                colorMeshes(materialNormal);
            }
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
        // Captured before repainting so that disabling before Start does not make the disabled
        // material become the remembered normal one.
        if (materialNormal == null)
        {
            materialNormal = toColorMeshes[0].sharedMaterial;
        }
        if (disabled)
        {
            // Disabling clears hover and sinks the button back to rest depth.
            IsHovered = false;
            moveTransformDest = Vector3.zero;
            colorMeshes(materialDisabled);
        }
        else
        {
            // On enable the look is reset to normal even if the pointer is over the button, until
            // the next PointerEnter.
            moveTransformDest = Vector3.zero;
            colorMeshes(materialNormal);
        }
    }
}
