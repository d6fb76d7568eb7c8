/*
 * Hides every mesh renderer under the grouped objects at start, then shows or hides one group's
 * renderers when Render is called with that group's checkpoint. Each serializable group pairs one
 * Checkpoint with the transforms it controls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DynamicTriggerGroup
{
    public Checkpoint trigger;
    public List<Transform> objects;
}

public class DynamicObjects : MonoBehaviour
{
    [SerializeField]
    private List<DynamicTriggerGroup> dynamicTriggerGroups;

    private void Start()
    {
        foreach(DynamicTriggerGroup g in dynamicTriggerGroups)
        {
            foreach (Transform t in g.objects)
            {
                // GetComponentsInChildren also returns a renderer on the transform itself, so both
                // the root and its descendants are hidden.
                foreach (MeshRenderer r in t.GetComponentsInChildren<MeshRenderer>())
                {
                    r.enabled = false;
                }
            }
        }
    }

    public void Render(Checkpoint current, bool enable)
    {
        foreach(DynamicTriggerGroup g in dynamicTriggerGroups)
        {
            if(g.trigger == current)
            {
                foreach(Transform t in g.objects)
                {
                    foreach(MeshRenderer r in t.GetComponentsInChildren<MeshRenderer>())
                    {
                        r.enabled = enable;
                    }
                }
                // Stops at the first group whose trigger matches, so a checkpoint listed in
                // several groups only drives the first of them.
                break;
            }
        }
    }
}
