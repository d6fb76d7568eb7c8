/*
 * Turns a release on a panel into a click position normalized between two marker transforms and
 * publishes it through PanelPositionClick. The world point is converted into the panel parent's
 * local space and compared with the markers' localPosition values, so posMin and posMax need to
 * share that parent.
 */
using UnityEngine;

public class ElvizoMenuPanelRaycast : ElvizoMenuPanel
{
    //Fields
    [SerializeField] private Transform posMin = default;
    [SerializeField] private Transform posMax = default;

    private BoxCollider boxCollider;

    //Events
    public event PanelPositionClickEvent PanelPositionClick;

    //Delegates
    public delegate void PanelPositionClickEvent(Vector2 relativePos);

    protected void Start()
    {
        base.Start();
        boxCollider = GetComponent<BoxCollider>();
    }

    protected void Update()
    {
        base.Update();
    }

    public override void ClickUp(Vector3 worldClickPosition)
    {
        base.ClickUp(worldClickPosition);
        if (!IsDisabled)
        {
            Vector3 localPos = transform.parent.InverseTransformPoint(worldClickPosition);
            // InverseLerp clamps to 0..1; with min x -1, max x 1 and a click at x 0.5 the result
            // is 0.75, and clicks outside the markers clamp to the edge.
            float xRel = Mathf.InverseLerp(posMin.localPosition.x, posMax.localPosition.x, localPos.x);
            float yRel = Mathf.InverseLerp(posMin.localPosition.y, posMax.localPosition.y, localPos.y);
            // With no subscribers the null-conditional call does nothing.
            PanelPositionClick?.Invoke(new Vector2(xRel, yRel));
        }
    }
}
