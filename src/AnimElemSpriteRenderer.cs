/*
 * Adapts an AnimElemHandler to a SpriteRenderer on the same GameObject. Position, rotation and
 * scale are passed to the Transform, and Alpha, Visible and Sprite are passed to the renderer.
 * Each renderer accessor calls init() first, which looks the SpriteRenderer up once, so callers
 * may use these members before Start has run.
 */
using UnityEngine;


/// <summary>
/// derived class to normal animelem handler - used for sprite renderer - works with sprite
/// </summary>
public class AnimElemSpriteRenderer : AnimElemHandler
{
    /// <summary>
    /// Makes init() look the renderer up only once; after that a missing renderer stays null and no
    /// retry happens.
    /// </summary>
    bool inited = false;
    SpriteRenderer spriteRenderer;

    void Start()
    {
        init();
    }
    private void init()
    {
        if (inited == false)
        {
            inited = true;
            spriteRenderer = GetComponent<SpriteRenderer>();
        }
    }
    void Update()
    {
        
    }

    public override Vector3 LocalPosition
    {
        get
        {
            return transform.localPosition;
        }
        set
        {
            transform.localPosition = value;
        }
    }

    public override Vector3 Position
    {
        get
        {
            return transform.position;
        }
        set
        {
            transform.position = value;
        }
    }

    public override Vector3 LocalRotation
    {
        get
        {
            // Euler angles come back normalized to 0 to 360, so a set value of -45 on an axis
            // reads back as 315.
            return transform.localRotation.eulerAngles;
        }
        set
        {
            transform.localRotation = Quaternion.Euler(value);
        }
    }

    public override Vector3 Rotation
    {
        get
        {
            return transform.rotation.eulerAngles;
        }
        set
        {
            transform.rotation = Quaternion.Euler(value);
        }
    }

    public override Vector3 Scale
    {
        get
        {
            return transform.localScale;
        }
        set
        {
            transform.localScale = value;
        }
    }

    public override float Alpha
    {
        get
        {
            init();
            return spriteRenderer.color.a;
        }
        set
        {
            init();
            // Color is a value type, so the alpha is changed on a copy and assigned back, leaving
            // red, green and blue as they were.
            Color tmp = spriteRenderer.color;
            tmp.a = value;
            spriteRenderer.color = tmp;
        }
    }

    public override bool Visible
    {
        get
        {
            init();
            return spriteRenderer.enabled;
        }
        set
        {
            init();
            spriteRenderer.enabled = value;
        }
    }

    public override Sprite Sprite
    {
        get
        {
            init();
            return spriteRenderer.sprite;
        }
        set
        {
            init();
            spriteRenderer.sprite = value;
        }
    }
}
