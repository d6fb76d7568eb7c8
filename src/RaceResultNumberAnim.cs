using UnityEngine;

/// <summary>
/// Spins the number about y. The angle comes from the curve over the seconds elapsed since the
/// object appeared.
/// </summary>
public class RaceResultNumberAnim : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField]
    private AnimationCurve animNumber;

    private float s = 0;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        s += Time.deltaTime;

        transform.rotation = Quaternion.Euler(0, animNumber.Evaluate(s), 0);
    }
}
