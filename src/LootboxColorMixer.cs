/*
 * Gives each cube its own material, then every timeUntilChange seconds rotates the materials one
 * cube along.
 */
using UnityEngine;

public class LootboxColorMixer : MonoBehaviour
{
    [SerializeField]
    private GameObject[] Cubes;
    [SerializeField]
    private Material[] cubeMaterials;
    [SerializeField]
    private float timeUntilChange = 2f;
    private MeshRenderer[] cachedMRs;
    private int offset;
    private float curTime;

    // Use this for initialization
    void Start()
    {
        // cubeMaterials must have at least as many entries as Cubes.
        cachedMRs = new MeshRenderer[Cubes.Length];
        for (int i = 0; i < Cubes.Length; i++)
        {
            cachedMRs[i] = Cubes[i].GetComponent<MeshRenderer>();
            cachedMRs[i].material = cubeMaterials[i];
        }
    }

    // Update is called once per frame
    void Update()
    {
        curTime += Time.deltaTime;
        if (curTime > timeUntilChange)
        {
            curTime = 0f;
            // With three cubes the first change sets offset to 2, so cube 0 gets material 2, cube
            // 1 material 0 and cube 2 material 1.
            offset--;
            if (offset < 0)
            {
                offset = Cubes.Length - 1;
            }

            for (int i = 0; i < Cubes.Length; i++)
            {
                cachedMRs[i].sharedMaterial = cubeMaterials[(i + offset) % Cubes.Length];
            }
        }
    }
}
