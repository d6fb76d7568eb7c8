using UnityEngine;

/// <summary>
/// Bounces a row of cubes in sequence while loading. A clock s runs up to animTimeTotal and then
/// wraps. Each time it crosses timeBetweenCubes*(i+1), cube i starts a height animation over
/// animTimePerCube seconds driven by animCurve. When IsLoading is false the clock freezes, so no
/// new bounces start but running ones finish.
/// </summary>
public class LoadingAnimation : MonoBehaviour
{
    [SerializeField] private Transform[] cubes;
    [SerializeField] private AnimationCurve animCurve;
    [SerializeField] private float animTimePerCube = 0.2f;
    [SerializeField] private float animTimeTotal = 1f;
    [SerializeField] private float timeBetweenCubes = 0.1f;
    private bool isLoading = true;
    private float s;

    public bool IsLoading { get => isLoading; set => isLoading = value; }

    /// <summary>
    /// Per-cube progress from 0 to 1; -1 means idle.
    /// </summary>
    private float[] cubesS;

    void Start()
    {
        cubesS = new float[cubes.Length];
        for (int i = 0; i < cubesS.Length; i++)
        {
            cubesS[i] = -1f;
        }
    }

    void Update()
    {
        float lastS = s;

        if (isLoading)
        {
            s += Time.deltaTime;
        }

        for (int i = 0; i < cubes.Length; i++)
        {
            // With timeBetweenCubes 0.1, cube 0 starts at 0.1 s and cube 1 at 0.2 s; a threshold
            // above animTimeTotal is never reached.
            if (lastS < timeBetweenCubes * (i + 1) && s >= timeBetweenCubes * (i + 1))
            {
                cubesS[i] = 0f;
            }

            if (cubesS[i] != -1f)
            {
                cubesS[i] += Time.deltaTime / animTimePerCube;
                cubesS[i] = Mathf.Clamp(cubesS[i], 0f, 1f);
                // The curve sets only the local Y, leaving X and Z as placed.
                cubes[i].localPosition = new Vector3(cubes[i].localPosition.x, animCurve.Evaluate(cubesS[i]), cubes[i].localPosition.z);
                if (cubesS[i] >= 1f)
                {
                    cubesS[i] = -1f;
                }
            }
        }

        if (s >= animTimeTotal)
        {
            s = 0f;
        }
    }
}
