/*
 * Adapts an AnimElemHandler to a UI Image on the same GameObject. Position, rotation and scale go
 * straight to the Transform, while Alpha, Visible and Sprite go to the Image. The Image is fetched
 * once by init(), which every Image accessor calls first, so those accessors work even if another
 * script uses them before Unity has run Start.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// derived class to normal animelem handler - used for ugui image - works with sprite
/// </summary>
public class AnimElemImage : AnimElemHandler
{
    /// <summary>
    /// Guards init() so GetComponent runs only once; once this is set, a null result is kept and
    /// never looked up again.
    /// </summary>
    bool inited = false;
    Image image;

    void Start()
    {
        init();
    }
    private void init()
    {
        if (inited == false)
        {
            inited = true;
            image = GetComponent<Image>();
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
            // Reading back gives eulerAngles in the 0 to 360 range, so setting (0, 0, -90) then
            // reading returns (0, 0, 270).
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
            return image.color.a;
        }
        set
        {
            init();
            // Color is a struct returned by value, so a copy is changed and written back; only
            // alpha changes and RGB is kept.
            Color tmp = image.color;
            tmp.a = value;
            image.color = tmp;
        }
    }

    public override bool Visible
    {
        get
        {
            init();
            return image.enabled;
        }
        set
        {
            init();
            image.enabled = value;
        }
    }

    public override Sprite Sprite
    {
        get
        {
            init();
            return image.sprite;
        }
        set
        {
            init();
            image.sprite = value;
        }
    }
}
