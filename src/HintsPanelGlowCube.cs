/*
 * Moves a glowing cube around a loop of corner markers at a fixed speed while visible, and snaps
 * its rotation to each corner's preset on arrival. IsVisible toggles every mesh renderer, and
 * while hidden the cube stops where it is.
 */
using UnityEngine;

public class HintsPanelGlowCube : MonoBehaviour
{
    [SerializeField]
    private HintsPanelGlowCorner[] glowCorners;

    [SerializeField]
    private MeshRenderer[] meshRenderers;

    [SerializeField]
    private float speed = 1f;

    [SerializeField]
    private float epsilon = .001f;

    private int nextCornerIndex = 1;

    private bool isVisible = false;

    // Start is called before the first frame update
    void Start()
    {
        // Starts at corner 0, so nextCornerIndex starts at 1 (or 0 with a single corner).
        nextCornerIndex %= glowCorners.Length;
        // Requires at least one corner: with an empty array the preceding modulo divides by zero.
        transform.localPosition = glowCorners[0].transform.localPosition;
        transform.localRotation = Quaternion.Euler(glowCorners[0].CubeRotation);

        IsVisible = isVisible;
    }

    // Update is called once per frame
    void Update()
    {
        if(isVisible)
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, glowCorners[nextCornerIndex].transform.localPosition, Time.deltaTime * speed);
            // Arrival within epsilon advances the target, wrapping so that with four corners index
            // 3 returns to 0. The rotation applied is the next corner's, set on leaving the
            // reached one.
            if (Vector3.Distance(transform.localPosition, glowCorners[nextCornerIndex].transform.localPosition) <= epsilon)
            {
                nextCornerIndex++;
                nextCornerIndex %= glowCorners.Length;
                transform.localRotation = Quaternion.Euler(glowCorners[nextCornerIndex].CubeRotation);
            }
        }
    }

    public bool IsVisible
    {
        get
        {
            return isVisible;
        }
        set
        {
            isVisible = value;

            for (int i = 0; i < meshRenderers.Length; i++)
            {
                meshRenderers[i].enabled = isVisible;
            }
        }
    }
}
