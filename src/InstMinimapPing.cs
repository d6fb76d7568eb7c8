using UnityEngine;

// Instantiated minimap ping which displays ping of another player
public class InstMinimapPing : MonoBehaviour
{
    // Variables here - settings
    [SerializeField] private float destroyAfter = 4f;
    [SerializeField] private AnimationCurve animCurveScale;

    // Local varialbes
    float s = 0f;
    
    // Use this for initialization
    void Start()
    {
        //Destroy the object after animation is complete
        Destroy(gameObject, destroyAfter);
    }

    // Update is called once per frame
    void Update()
    {
        //Size animation
        s += Time.deltaTime;
        // Scale follows the curve over time since spawn; the curve should reach its end by
        // destroyAfter seconds or the ping vanishes mid-animation.
        transform.localScale = Vector3.one * animCurveScale.Evaluate(s);
    }
}
