/*
 * Base for floating speed labels: Start stores the label's offset, scaled by its parent's X scale,
 * and unparents it. Subclasses then place it in world space each frame.
 */
using TMPro;
using UnityEngine;

public class PlayerSpeedText : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField]
    private float speedDisplayFactor = 1f;

    [SerializeField]
    private int speedCommaDigits = 0;

    [Header("References")]
    [SerializeField]
    private TextMeshPro textMeshSpeed;
    protected Transform playerTransform;

    protected Vector3 textPivotOffset = Vector3.zero;

    protected virtual void Start()
    {
        textPivotOffset = transform.localPosition * transform.parent.localScale.x;
        transform.parent = null;

    }

    protected virtual void Update()
    {
        orientateText(transform);
    }

    protected void setDisplayedSpeed(float speed)
    {
        // For example, factor 3.6 with 1 digit formats a speed of 10 as "36.0" using the "n1"
        // format.
        textMeshSpeed.text = (speed * speedDisplayFactor).ToString("n" + speedCommaDigits);
    }

    protected virtual void orientateText(Transform textPivot)
    {

    }
}
