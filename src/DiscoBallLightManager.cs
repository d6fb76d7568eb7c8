/*
 * Keeps exactly one light object active, starting at a random one and stepping to the next in
 * order, wrapping at the end, after a full or halved interval chosen at random.
 */
using UnityEngine;

public class DiscoBallLightManager : MonoBehaviour
{
    [SerializeField]
    private GameObject[] lights;

    [SerializeField]
    private float changingTime = 0.5f;
    private float t;
    private int curLightID;
    
    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < lights.Length; i++)
        {
            lights[i].SetActive(false);
        }

        // Picks index 0, 1 or 2, so at least three lights are needed.
        int rndSpawn = Random.Range(0, 3);
        curLightID = rndSpawn;
        t = changingTime;
        lights[curLightID].SetActive(true);
    }

    // Update is called once per frame
    void Update ()
    {
        t -= Time.deltaTime;
        if (t <= 0)
        {
            // Values 0 to 2 keep the full interval and 3 halves it, so one change in four comes
            // twice as fast; the interval set here applies to the next change.
            int rndChangingTime = Random.Range(0, 4);
            if (rndChangingTime == 0 || rndChangingTime == 1 || rndChangingTime == 2)
            {
                t = changingTime;
            }
            else if (rndChangingTime == 3)
            {
                t = changingTime / 2;
            }

            ChangeLight();
        }
	}

    private void ChangeLight()
    {
        // With four lights the order runs 0, 1, 2, 3, 0 and so on.
        if (curLightID < lights.Length - 1)
        {
            curLightID = curLightID + 1;
        }
        else
        {
            curLightID = 0;
        }

        for (int i = 0; i < lights.Length; i++)
        {
            lights[i].SetActive(false);
        }

        lights[curLightID].SetActive(true);
    }

}
