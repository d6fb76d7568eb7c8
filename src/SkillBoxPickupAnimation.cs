/*
 * Scales the parent skill box along scaleCurve over animTime seconds; progress is clamped at 1, so
 * the last curve value holds until the box is destroyed.
 */
using UnityEngine;

public class SkillBoxPickupAnimation : MonoBehaviour
{
    [SerializeField] public float animTime = 1.0f;
    [SerializeField] public AnimationCurve scaleCurve;

    private float s;
    private Transform skillBoxTransform;

    private void Start()
    {
        skillBoxTransform = transform.parent;
    }

    private void Update()
    {
        s += Time.deltaTime / animTime;
        s = Mathf.Clamp(s, 0, 1);
        skillBoxTransform.localScale = new Vector3(1, 1, 1) * scaleCurve.Evaluate(s);
    }
}
