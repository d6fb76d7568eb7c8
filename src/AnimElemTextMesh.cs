/*
 * Adapts an AnimElemHandler to a world-space TextMeshPro component on the same GameObject. It
 * exposes Text instead of Sprite. Transform members act on the Transform directly. Alpha, Visible
 * and Text act on the text component, which init() fetches on first use, so they also work when
 * called before Start.
 */
using UnityEngine;


/// <summary>
/// derived class to normal animelem handler - used for textmeshpro in world space - works with text
/// </summary>
public class AnimElemTextMesh : AnimElemHandler
{
    /// <summary>
    /// Set on the first init() call so the component lookup is not repeated; a failed lookup leaves
    /// textMesh null for good.
    /// </summary>
    bool inited = false;
    TMPro.TextMeshPro textMesh;

    void Start()
    {
        init();
    }
    private void init()
    {
        if (inited == false)
        {
            inited = true;
            textMesh = GetComponent<TMPro.TextMeshPro>();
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
            // The getter returns angles normalized to 0 to 360, so a value set as -30 comes back
            // as 330.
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
            return textMesh.color.a;
        }
        set
        {
            init();
            // The color is copied, its alpha replaced and the whole color written back, because a
            // struct returned by a property can't be changed in place.
            Color tmp = textMesh.color;
            tmp.a = value;
            textMesh.color = tmp;
        }
    }

    public override bool Visible
    {
        get
        {
            init();
            return textMesh.enabled;
        }
        set
        {
            init();
            textMesh.enabled = value;
        }
    }

    public override string Text
    {
        get
        {
            init();
            return textMesh.text;
        }
        set
        {
            init();
            textMesh.text = value;
        }
    }
}
