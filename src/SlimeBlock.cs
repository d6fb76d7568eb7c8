using UnityEngine;

/// <summary>
/// Makes a block pulse by moving its uniform scale back and forth between minTrans and maxTrans at
/// transformTime units per second. It aims first at the serialized sizeToTransform and then
/// switches to the other bound each time the scale comes within 0.02 of the current target. With
/// bounds 1 and 2 and a speed of 2, each leg takes half a second.
/// </summary>
public class SlimeBlock : MonoBehaviour
{
    [SerializeField] private GameObject slimeBlock;
    private Transform mainTransform;

    [SerializeField] private float transformTime = 2;
    [SerializeField] private float sizeToTransform;
    [SerializeField] private float minTrans;
    [SerializeField] private float maxTrans;

    private bool isShrinking = false;


    // Start is called before the first frame update
    void Start()
    {
        // mainTransform is the same transform as slimeBlock's, so the scale is read and written on
        // one object.
        mainTransform = slimeBlock.transform;
    }

    // Update is called once per frame
    void Update()
    {
        slimeBlock.transform.localScale = Vector3.MoveTowards(mainTransform.transform.localScale, new Vector3(sizeToTransform, sizeToTransform, sizeToTransform), transformTime * Time.deltaTime);

        // The 0.02 margin flips the target slightly before an exact match, because MoveTowards
        // lands on the target and the checks compare with strict inequalities.
        if (slimeBlock.transform.localScale.x > sizeToTransform - 0.02f && !isShrinking)
        {
            sizeToTransform = minTrans;
            isShrinking = true;
        }
        if (slimeBlock.transform.localScale.x < sizeToTransform + 0.02f && isShrinking)
        {
            isShrinking = false;
            sizeToTransform = maxTrans;
        }
    }
}
