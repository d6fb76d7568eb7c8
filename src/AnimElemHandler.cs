using UnityEngine;

/// <summary>
/// Base handler whose properties are plain auto-properties; subclasses override the ones their
/// target component supports.
/// </summary>
public class AnimElemHandler : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    
    }

    // Update is called once per frame
    void Update()
    {

    }

    public virtual bool Visible { get; set; }

    /// <summary>
    /// Without an override this only stores the number and changes nothing on screen.
    /// </summary>
    public virtual float Alpha { get; set; }
        
    public virtual Vector3 LocalPosition { get; set; }
    
    public virtual Vector3 Position { get; set; }

    public virtual Vector3 Scale { get; set; }
    
    public virtual Vector3 LocalRotation { get; set; }

    public virtual Vector3 Rotation { get; set; }

    public virtual string Text { get; set; }

    public virtual Sprite Sprite { get; set; }
}
