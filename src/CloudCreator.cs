/*
 * Counts down a timer each frame and, when it runs out, spawns a copy of the cloud prefab at a
 * random spot on this object's horizontal plane, then restarts the timer.
 */
using UnityEngine;

public class CloudCreator : MonoBehaviour
{
    [SerializeField]
    private GameObject cloud;
    [SerializeField]
    private int x_offset, z_offset, height;
    [SerializeField]
    private float timeUntilSpawn, curTime;

    // Use this for initialization
    void Start ()
    {
        // Starting at the full interval makes the first cloud wait one whole period instead of
        // appearing on the first frame.
        curTime = timeUntilSpawn;
	}
	
	// Update is called once per frame
	void Update ()
    {
        curTime -= Time.deltaTime;
        if (curTime <= 0)
        {
            SpawnCloud();
        }
    }
    
    private void SpawnCloud()
    {
        // Both bounds are ints, so the integer overload runs and excludes the upper bound:
        // x_offset 5 gives -5 to 4.
        float randomx = Random.Range(-x_offset, x_offset);
        float randomz = Random.Range(-z_offset, z_offset);
        Vector3 pos = new Vector3 (0+randomx,0,0+randomz);
        GameObject cloudGO = Instantiate(cloud, transform.position + pos, transform.rotation);
        curTime = timeUntilSpawn;
    }
}
