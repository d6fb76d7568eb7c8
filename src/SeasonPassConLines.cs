/*
 * Grows a chain of line segments one after another as a progress value S runs from 0 to 1, and
 * reports the world position of the tip of whichever segment is partly grown. Setting S clamps it,
 * sets each segment's local scale to zero, full or partial along z, and updates ProvidesWorldPos
 * and WorldPosEnd for a caller that wants to follow the growing tip.
 */
using UnityEngine;

public class SeasonPassConLines : MonoBehaviour
{
    [Header("References")]
    [SerializeField]
    private Transform[] scaleUps;

    /// <summary>
    /// Backing field of S, kept in 0..1 by its setter.
    /// </summary>
    private float s = 0f;

    // Start is called before the first frame update
    void Start()
    {
        // Segments are hidden only if S is still 0, so a value set before Start is not
        // overwritten.
        if(S == 0f)
        {
            for (int i = 0; i < scaleUps.Length; i++)
            {
                scaleUps[i].localScale = Vector3.zero;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public float S
    {
        get
        {
            return s;
        }
        set
        {
            // Reset on every set, so it stays false when no segment is partial, e.g. at S = 0, S =
            // 1 or exactly on a segment boundary.
            ProvidesWorldPos = false;

            s = Mathf.Clamp(value, 0f, 1f);

            //scales up the scaleUp-Parents
            float adjS = s * scaleUps.Length;

            // With 3 segments and S = 0.5, adjS = 1.5: segment 0 is full, segment 1 gets z scale
            // 0.5 and segment 2 stays at zero.
            for (int i = 0; i < scaleUps.Length; i++)
            {
                if(adjS <= i)
                {
                    scaleUps[i].localScale = Vector3.zero;
                } else if(adjS >= i + 1)
                {
                    scaleUps[i].localScale = new Vector3(1, 1, 1);
                } else
                {
                    float sv = adjS - i;

                    scaleUps[i].localScale = new Vector3(1, 1, sv);

                    float extent = -0.5f;
                    // Of the child's two local ends at y = -0.5 and y = +0.5, the one farther from
                    // the segment's pivot is taken as the growing tip.
                    if(Vector3.Distance(scaleUps[i].GetChild(0).transform.TransformPoint(new Vector3(0, -0.5f, 0)), scaleUps[i].transform.position) < Vector3.Distance(scaleUps[i].GetChild(0).transform.TransformPoint(new Vector3(0, 0.5f, 0)), scaleUps[i].transform.position))
                    {
                        extent = 0.5f;
                    }
                    WorldPosEnd = scaleUps[i].GetChild(0).transform.TransformPoint(new Vector3(0, extent, 0));
                    ProvidesWorldPos = true;
                }
            }
        }
    }

    public bool ProvidesWorldPos { get; protected set; }

    public Vector3 WorldPosEnd { get; protected set; }
}
