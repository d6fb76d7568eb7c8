/*
 * Implements the animatable element properties directly on the GameObject's Transform and active
 * flag, for objects with no sprite, image or text component. Position, rotation and scale pass
 * straight through to the Transform, and rotations convert between Euler angles and quaternions,
 * so a read can return different but equivalent angles from those written.
 */
using UnityEngine;

public class AnimElemTransform : AnimElemHandler
{
    private bool inited;
    
    private Transform trans;
    
    void Start()
    {
        init();
    
    }

    private void init()
    {
        if (!inited)
        {
            inited = true;
            trans = transform;
        }
    }

    // Update is called once per frame
    void Update()
    {
    
    }

    public override Vector3 LocalPosition
    {
        get => transform.localPosition;

        set => transform.localPosition = value;
    }

    public override Vector3 Position
    {
        get => transform.position;

        set => transform.position = value;
    }

    public override Vector3 Rotation
    {
        get => transform.rotation.eulerAngles;

        set => transform.rotation = Quaternion.Euler(value);
    }

    public override Vector3 LocalRotation
    {
        get => transform.localRotation.eulerAngles;

        set => transform.localRotation = Quaternion.Euler(value);
    }

    public override Vector3 Scale
    {
        get => transform.localScale;

        set => transform.localScale = value;
    }

    /// <summary>
    /// Visibility maps to activeSelf, so hiding deactivates the whole GameObject together with its
    /// children.
    /// </summary>
    public override bool Visible
    {
        get
        {
            init();
            return gameObject.activeSelf;
        }

        set
        {
            init();
            gameObject.SetActive(value);
        }
    }
}
