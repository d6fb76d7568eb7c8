using UnityEngine;

/// <summary>
/// Clickable area with no visuals; it only tracks whether the pointer is over it.
/// </summary>
public class ElvizoMenuPanel : ElvizoMenuHitable
{
    //Methods
    protected void Start()
    {
        base.Start();
    }

    protected void Update()
    {
        base.Update();
    }

    public override void PointerEnter()
    {
        base.PointerEnter();
        IsCursorOver = true;
    }

    public override void PointerExit()
    {
        base.PointerExit();
        IsCursorOver = false;
    }

    /// <summary>
    /// For excpetion handlers mostly. DO NOT manually call events
    /// </summary>
    public bool IsCursorOver { get; protected set; }

}
