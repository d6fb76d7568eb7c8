/*
 * Serves as a base component for 3D menu items that a raycaster drives through pointer and click
 * calls. It forwards hover and click-up to inspector-assigned UnityEvents, but only while the item
 * is not disabled. ClickDown, IsSelected, IsDeselected and DisabledChanged are empty hooks that
 * subclasses override. The first item to run Start makes sure an ElvizoMenuRaycaster exists in the
 * scene.
 */
using UnityEngine;
using UnityEngine.Events;

public class ElvizoMenuHitable : MonoBehaviour
{
    public ClickEvent clickEvent;
    public HoverEnterEvent hoverEnterEvent;
    public HoverExitEvent hoverExitEvent;

    private int instanceID = -1;

    /// <summary>
    /// Shared by all instances. It only ever counts up, so every item gets a distinct id in the
    /// order Start runs.
    /// </summary>
    private static int instancesCounter = 0;
    private bool isDisabled = false;

    protected void Start()
    {
        // Only the first Start looks for a raycaster, and a new object holding one is created only
        // when none is found.
        if (instancesCounter == 0)
        {
            ElvizoMenuRaycaster elvizoMenuRaycaster = FindObjectOfType<ElvizoMenuRaycaster>();

            if (elvizoMenuRaycaster == null)
            {
                GameObject obj = new GameObject("SPM Raycaster");
                obj.AddComponent<ElvizoMenuRaycaster>();
            }
        }

        instanceID = instancesCounter;
        instancesCounter++;
    }

    protected void Update()
    {

    }

    public int InstanceID
    {
        get
        {
            return instanceID;
        }
    }

    public virtual void ClickDown()
    {

    }

    /// <summary>
    /// The hit position is ignored here. It is passed so subclasses can use it.
    /// </summary>
    public virtual void ClickUp(Vector3 worldClickPosition)
    {
        if (!IsDisabled)
        {
            clickEvent.Invoke();
        }
    }

    public virtual void PointerEnter()
    {
        if (!IsDisabled)
        {
            hoverEnterEvent.Invoke();
        }
    }

    public virtual void PointerExit()
    {
        if (!IsDisabled)
        {
            hoverExitEvent.Invoke();
        }
    }

    public virtual void IsSelected()
    {

    }

    public virtual void IsDeselected()
    {

    }

    public bool IsDisabled
    {
        get
        {
            return isDisabled;
        }
        set
        {
            bool prevState = isDisabled;
            isDisabled = value;

            // The hook fires only on a real change, so setting the same value twice does nothing.
            if (prevState != isDisabled)
            {
                DisabledChanged(isDisabled);
            }
        }
    }

    protected virtual void DisabledChanged(bool disabled)
    {

    }

}

/// <summary>
/// These are serializable UnityEvent subclasses, so their listeners can be wired in the inspector.
/// </summary>
[System.Serializable]
public class ClickEvent : UnityEvent
{
}

[System.Serializable]
public class HoverEnterEvent : UnityEvent
{
}

[System.Serializable]
public class HoverExitEvent : UnityEvent
{
}
