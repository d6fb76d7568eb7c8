/*
 * Cycles the Light component's colour through the colors array, one step every changeTime seconds.
 */
using UnityEngine;

public class DiscoLightManager : MonoBehaviour
{
    [SerializeField]
    private float changeTime = 0.5f;
    private Light lt;
    [SerializeField]
    private Color[] colors;
    private int curColorID;
    [SerializeField]
    private float t;

    // Use this for initialization
    void Start()
    {
        lt = GetComponent<Light>();
        t = changeTime;
    }

    // Update is called once per frame
    void Update()
    {
        t -= Time.deltaTime;
        if (t <= 0)
        {
            // The index starts at 0 and is raised before use, so the first change shows colors[1];
            // with three colours the order is 1, 2, 0, 1. Until then the light keeps its own
            // colour.
            t = changeTime;

            if (curColorID < colors.Length-1)
            {
                curColorID = curColorID + 1;
                lt.color = colors[curColorID];
            }
            else
            {
                curColorID = 0;
                lt.color = colors[curColorID];
            }
        }
    }
}
