/*
 * Grows a spawned cloud from zero scale while it drifts sideways, and once its lifetime ends
 * shrinks it back to zero and destroys it.
 */
using UnityEngine;

public class CloudFlower : MonoBehaviour
{
    [SerializeField]
    private float scalingTime = 0.001f;
    [SerializeField]
    private float livingTime = 30f;
    [SerializeField]
    private float speed = 0.1f;
    [SerializeField]
    private float xMovement, zMovement;
    private bool growing = true;

    // Use this for initialization
    void Start()
    {
        // Integer bounds pick the int overload, so each drift axis becomes -2, -1, 0 or 1,
        // replacing any inspector value.
        xMovement = Random.Range(-2, 2);
        zMovement = Random.Range(-2, 2);
        transform.localScale = new Vector3(0, 0, 0);
        transform.localRotation = new Quaternion(Random.Range(0, 180), Random.Range(0, 180), Random.Range(0, 180), 0.0f);
    }

    // Update is called once per frame
    void Update()
    {
        // Growth stops once x scale reaches 120; scale rises by scalingTime per second, so the
        // default 0.001 adds one unit every 1000 seconds.
        if (transform.localScale.x < 120 && growing == true)
        {
            float tmp = Time.deltaTime * scalingTime;
            transform.localScale += new Vector3(tmp, tmp, tmp);
        }
        if (growing == false)
        {
            // A shrink step can go below zero; the object is then destroyed on the next frame.
            if (transform.localScale.x > 0)
            {
                float tmp = Time.deltaTime * scalingTime;
                transform.localScale -= new Vector3(tmp, tmp, tmp);
            }
            else
            {
                Destroy(this.gameObject);
            }
        }
        livingTime -= Time.deltaTime;
        // If the lifetime ends before the cloud reaches 120, it starts shrinking from its current
        // size.
        if (livingTime <= 0)
        {
            growing = false;
        }
        float x = xMovement * Time.deltaTime * speed;
        float z = zMovement * Time.deltaTime * speed;
        transform.position += new Vector3(x, 0, z);
    }
}
