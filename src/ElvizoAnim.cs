/*
 * Gives other code one place to change a visual element, routing each change either to attached
 * animation components or straight to the element. On first use it picks a handler that matches
 * the renderer or text component on the GameObject, collects every GenAnim on the same object and
 * hands each of them that handler. Each setter offers the value to every animation whose matching
 * Impl flag is true, and the handler is set at once only when none claims it. Getters always read
 * the handler, so during an animation they return the current in-between value, not the target.
 */
using TMPro;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public class ElvizoAnim : MonoBehaviour
{
    private AnimElemHandler elemHandler;
    private GenAnim[] anims;

    private bool inited;

    void Start()
    {
        init();
    }

    /// <summary>
    /// Runs once, from Start or from whichever accessor is hit first, because other scripts may set
    /// properties before this Start runs.
    /// </summary>
    private void init()
    {
        if (!inited)
        {
            inited = true;
            // The checks run in a fixed order, so an object with both a SpriteRenderer and an
            // Image gets the sprite handler. AddComponent adds a new handler component rather than
            // reusing one already on the object.
            if (GetComponent<SpriteRenderer>() != null)
            {
                elemHandler = gameObject.AddComponent<AnimElemSpriteRenderer>();
            }else if (GetComponent<Image>() != null)
            {
                elemHandler = gameObject.AddComponent<AnimElemImage>();
            }else if (GetComponent<TextMeshPro>() != null)
            {
                elemHandler = gameObject.AddComponent<AnimElemTextMesh>();
            }else if (GetComponent<TextMeshProUGUI>() != null)
            {
                elemHandler = gameObject.AddComponent<AnimElemTextMeshUGUI>();
            }

            // Objects with none of the four components fall back to the plain Transform handler.
            if (elemHandler == null)
            {
                elemHandler = gameObject.AddComponent<AnimElemTransform>();
            }
        
            // The animation list is taken only once, here, so GenAnim components added after init
            // are not routed to and get no handler.
            anims = GetComponents<GenAnim>();
            for (int i = 0; i < anims.Length; i++)
            {
                anims[i].AnimElemHandler = elemHandler;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public virtual Vector3 LocalPosition
    {
        get
        {
            init();
            return elemHandler.LocalPosition;
        }

        // Position and LocalPosition are both claimed by the same ImplPosition flag. Every
        // claiming animation gets the value, and the handler is set directly only if none claims
        // it.
        set
        {
            init();
            bool unclaimed = true;
            for (int i = 0; i < anims.Length; i++)
            {
                if (anims[i].ImplPosition)
                {
                    unclaimed = false;
                    anims[i].SetLocalPosition(value);
                }
            }

            if (unclaimed)
            {
                elemHandler.LocalPosition = value;
            }
        }
    }

    public virtual Vector3 Position
    {
        get
        {
            init();
            return elemHandler.Position;
        }

        set
        {
            init();
            bool unclaimed = true;
            for (int i = 0; i < anims.Length; i++)
            {
                if (anims[i].ImplPosition)
                {
                    unclaimed = false;
                    anims[i].SetPosition(value);
                }
            }

            if (unclaimed)
            {
                elemHandler.Position = value;
            }
        }
    }

    public virtual Vector3 LocalRotation
    {
        get
        {
            init();
            return elemHandler.LocalRotation;
        }

        // Like the position setters, both rotation setters share ImplRotation, and their values
        // are Euler angles in degrees.
        set
        {
            init();
            bool unclaimed = true;
            for (int i = 0; i < anims.Length; i++)
            {
                if (anims[i].ImplRotation)
                {
                    unclaimed = false;
                    anims[i].SetLocalRotation(value);
                }
            }

            if (unclaimed)
            {
                elemHandler.LocalRotation = value;
            }
        }
    }

    public virtual Vector3 Rotation
    {
        get
        {
            init();
            return elemHandler.Rotation;
        }

        set
        {
            init();
            bool unclaimed = true;
            for (int i = 0; i < anims.Length; i++)
            {
                if (anims[i].ImplRotation)
                {
                    unclaimed = false;
                    anims[i].SetRotation(value);
                }
            }

            if (unclaimed)
            {
                elemHandler.Rotation = value;
            }
        }
    }

    public virtual Vector3 Scale
    {
        get
        {
            init();
            return elemHandler.Scale;
        }

        set
        {
            init();
            bool unclaimed = true;
            for (int i = 0; i < anims.Length; i++)
            {
                if (anims[i].ImplScale)
                {
                    unclaimed = false;
                    anims[i].SetScale(value);
                }
            }

            if (unclaimed)
            {
                elemHandler.Scale = value;
            }
        }
    }

    public virtual bool Visible
    {
        get
        {
            init();
            return elemHandler.Visible;
        }

        // When an animation claims visibility, the element may not change right away; for example,
        // ElvizoAnimAppear fades alpha over time instead.
        set
        {
            init();
            bool unclaimed = true;
            for (int i = 0; i < anims.Length; i++)
            {
                if (anims[i].ImplVisible)
                {
                    unclaimed = false;
                    anims[i].SetVisible(value);
                }
            }

            if (unclaimed)
            {
                elemHandler.Visible = value;
            }
        }
    }

    public virtual string Text
    {
        get
        {
            init();
            return elemHandler.Text;
        }

        set
        {
            init();
            bool unclaimed = true;
            for (int i = 0; i < anims.Length; i++)
            {
                if (anims[i].ImplText)
                {
                    unclaimed = false;
                    anims[i].SetText(value);
                }
            }

            if (unclaimed)
            {
                elemHandler.Text = value;
            }
        }
    }

    public virtual float Alpha
    {
        get
        {
            init();
            return elemHandler.Alpha;
        }

        set
        {
            init();
            bool unclaimed = true;
            for (int i = 0; i < anims.Length; i++)
            {
                if (anims[i].ImplAlpha)
                {
                    unclaimed = false;
                    anims[i].SetAlpha(value);
                }
            }

            if (unclaimed)
            {
                elemHandler.Alpha = value;
            }
        }
    }

    /// <summary>
    /// A sprite change claimed by an animation such as ElvizoAnimSpriteFlipper is applied only
    /// partway through that animation, so until then the getter keeps returning the old sprite.
    /// </summary>
    public virtual Sprite Sprite
    {
        get
        {
            init();
            return elemHandler.Sprite;
        }

        set
        {
            init();
            bool unclaimed = true;
            for (int i = 0; i < anims.Length; i++)
            {
                if (anims[i].ImplSprite)
                {
                    unclaimed = false;
                    anims[i].SetSprite(value);
                }
            }

            if (unclaimed)
            {
                elemHandler.Sprite = value;
            }
        }
    }
}
