/*
 * Each frame, also in edit mode, destroys its own GameObject unless backRef's CurInstObj has the
 * same instance ID as this Transform.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CustomMapObjBackRef : MonoBehaviour
{
    public CustomMaps.MapObject backRef;

    void Start()
    {

    }

    void Update() {

        if (backRef == null || backRef.CurInstObj == null) {
            DestroyImmediate(gameObject);
            return;
        }

        if (backRef.CurInstObj.GetInstanceID() != transform.GetInstanceID())
            DestroyImmediate(gameObject);

    }
}
