using UnityEngine;

/// <summary>
/// Base for animation components; ElvizoAnim routes each property change to the ones whose Impl
/// flag is true and sets AnimElemHandler for them.
/// </summary>
public class GenAnim : MonoBehaviour
{
    [HideInInspector] public AnimElemHandler AnimElemHandler;

    public virtual void SetPosition(Vector3 position)
    {
        
    }
    
    public virtual void SetLocalPosition(Vector3 position)
    {
        
    }
    
    public virtual void SetRotation(Vector3 rotation)
    {
        
    }
    
    public virtual void SetLocalRotation(Vector3 rotation)
    {
        
    }
    
    public virtual void SetScale(Vector3 scale)
    {
        
    }

    public virtual void SetVisible(bool visible)
    {
        
    }

    public virtual void SetAlpha(float alpha)
    {
        
    }

    public virtual void SetText(string text)
    {
        
    }

    public virtual void SetSprite(Sprite sprite)
    {
        
    }
    
    
    /// <summary>
    /// Each flag tells ElvizoAnim that this component takes over the matching property instead of
    /// it being set directly.
    /// </summary>
    public virtual bool ImplSprite => false;
    
    public virtual bool ImplPosition => false;

    public virtual bool ImplRotation => false;

    public virtual bool ImplScale => false;

    public virtual bool ImplVisible => false;

    public virtual bool ImplAlpha => false;

    public virtual bool ImplText => false;
}
