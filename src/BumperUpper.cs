using UnityEngine;

/// <summary>
/// Scales along y by animCurve over animTime seconds, then holds the curve value at 1.
/// </summary>
public class BumperUpper : MonoBehaviour
{
    [SerializeField]
    private float animTime = 1f;
    [SerializeField]
    private AnimationCurve animCurve;

    private float s;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // For example, with animTime 0.5 the curve reaches its end after 0.5 seconds.
        s += Time.deltaTime / animTime;
        s = Mathf.Clamp(s, 0f, 1f);
        transform.localScale = new Vector3(1f, animCurve.Evaluate(s), 1f);
    }
}
