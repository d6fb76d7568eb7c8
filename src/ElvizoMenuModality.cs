/*
 * Collects the menu items on this object's direct children when Start runs, and turns them all on
 * or off together through SetDisabled. Deeper descendants, and children added later, are not
 * included.
 */
using System.Collections.Generic;
using UnityEngine;

public class ElvizoMenuModality : MonoBehaviour
{
    List<ElvizoMenuHitable> targets = new List<ElvizoMenuHitable>();

    void Start()
    {
        foreach (Transform t in transform)
        {
            ElvizoMenuHitable elvizoHitable = t.GetComponent<ElvizoMenuHitable>();

            if (elvizoHitable)
            {
                targets.Add(elvizoHitable);
            }
        }
    }

    void Update()
    {
        
    }

    public void SetDisabled(bool disabled)
    {
        foreach (ElvizoMenuHitable t in targets)
        {
            t.IsDisabled = disabled;
        }
    }
}
