using UnityEngine;

/// <summary>
/// The ice cube around a frozen player: it grows in over FadeInOutTime, stays, shrinks out over the
/// last FadeInOutTime of FrozenTime and then removes itself. Both are set right after it is
/// instantiated.
/// </summary>
public class CubeFrozen : MonoBehaviour
{
    /// <summary>
    /// Seconds to grow in and to shrink out (cut to half of FrozenTime when longer).
    /// </summary>
    public float FadeInOutTime = 1f;

    /// <summary>
    /// Seconds the cube exists, the fades included.
    /// </summary>
    public float FrozenTime = 3f;

    private Vector3 fullScale;
    private float shownFor = 0f;

    void Start()
    {
        // Read here, not in Awake: the spawner sets the scale after instantiating.
        fullScale = transform.localScale;
        transform.localScale = Vector3.zero;
    }

    void Update()
    {
        shownFor += Time.deltaTime;
        if (shownFor >= FrozenTime)
        {
            Destroy(gameObject);
            return;
        }

        float fade = Mathf.Min(FadeInOutTime, FrozenTime * 0.5f);
        float size = 1f;
        if (fade > 0f)
        {
            size = Mathf.Min(1f, Mathf.Min(shownFor / fade, (FrozenTime - shownFor) / fade));
        }
        transform.localScale = fullScale * size;
    }
}
