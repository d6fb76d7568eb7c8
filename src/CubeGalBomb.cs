/*
 * Flies a bomb toward Target. It launches upward, falls under Physics.gravity and steers
 * horizontally with a clamped proportional-derivative term on the XZ offset to the target, while
 * spinning. Contact through a collision or trigger only sends an explode request with the current
 * position through Network. Explode is the step that kills players within killRadius, plays the
 * explosion sound, spawns particles and removes the bomb. Target must be assigned before the first
 * Update, which reads it without a null check.
 */
using UnityEngine;

public class CubeGalBomb : MonoBehaviour
{
    /// <summary>
    /// Caps the magnitude of the horizontal acceleration added to velocity each second.
    /// </summary>
    [SerializeField]
    private float sideAcc = 5f;

    /// <summary>
    /// Steering gains: pFac scales the current XZ offset, and dFac scales the change in offset
    /// since the last frame, which is not divided by frame time.
    /// </summary>
    [SerializeField]
    private float pFac = 5f;
    [SerializeField]
    private float dFac = 5f;

    [SerializeField]
    private float startVelocityUp = 5f;

    [SerializeField]
    private float rotationSpeed = 5f;

    [SerializeField]
    private GameObject explodeParticles;

    [SerializeField]
    private float killRadius = 5f;
    
    public Transform Target { get; set; }

    private SplitscreenManager splitscreenManager;

    private Vector3 velocity;

    /// <summary>
    /// Starts at zero, so on the first frame the derivative term equals the whole offset times
    /// dFac.
    /// </summary>
    private Vector2 oldPlaneError = Vector2.zero;

    private Vector3 startPos = Vector3.zero;

    private Vector3 rotateAxe = Vector3.up;

    private AudioSource audioSource;

    /// <summary>
    /// Guards only the trigger callbacks, so they send one explode request; OnCollisionEnter does
    /// not check it.
    /// </summary>
    private bool selfExplodedClientside;

    private Network network;

    // Start is called before the first frame update
    void Start()
    {
        network = FindObjectOfType<Network>();

        audioSource = GetComponentInChildren<AudioSource>();

        splitscreenManager = FindObjectOfType<SplitscreenManager>();

        // Plays the first Sounds entry named "CubeGal_Bomb_Fly"; with no match the child source
        // stays silent.
        for(int i = 0; i < Sounds.Inst.sounds.Length; i++)
        {
            if(Sounds.Inst.sounds[i].name == "CubeGal_Bomb_Fly")
            {
                audioSource.clip = Sounds.Inst.sounds[i].clip;
                audioSource.volume = Sounds.Inst.sounds[i].volume;
                audioSource.Play();
                break;
            }
        }

        startPos = transform.position;

        velocity = new Vector3(0f, startVelocityUp, 0f);

        // Each component lies in -1..1. Update passes this vector, scaled by rotationSpeed, to
        // Rotate as Euler angles per second.
        rotateAxe = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
    }

    // Update is called once per frame
    void Update()
    {
        //downwards acceleration
        velocity.y += Time.deltaTime * Physics.gravity.y;

        // Worked example with pFac 5, dFac 5 and sideAcc 5: an offset of (3, 4), unchanged from
        // last frame, gives an added velocity of (15, 20). Its magnitude is 25, so it is clamped
        // to (3, 4).
        Vector2 currentPlaneError = new Vector2(Target.position.x - transform.position.x, Target.position.z - transform.position.z);
        Vector2 deltaPlaneError = (currentPlaneError - oldPlaneError) * dFac;
        Vector2 addedVel = (currentPlaneError * pFac) + deltaPlaneError;

        if (addedVel.magnitude > sideAcc)
        {
            addedVel = addedVel.normalized * sideAcc;
        }

        velocity.x += Time.deltaTime * addedVel.x;
        // The 2D vector's y component holds world Z.
        velocity.z += Time.deltaTime * addedVel.y;

        transform.position += Time.deltaTime * velocity;

        transform.Rotate(rotateAxe * rotationSpeed * Time.deltaTime);

        // Removes a bomb that has fallen below y -100 without exploding.
        if(transform.position.y <= -100f)
        {
            Destroy(gameObject);
        }

        oldPlaneError = currentPlaneError;
    }

    private void OnCollisionEnter(Collision collision)
    {
        network.SendExplodeCubeGalBomb(transform.position);
    }

    private void OnTriggerEnter(Collider other)
    {
        Debug.Log("Triggered");
        // Colliders with a CubeGalFollower in their parents never set the bomb off.
        if(!selfExplodedClientside && other.GetComponentInParent<CubeGalFollower>() == null)
        {
            selfExplodedClientside = true;
            network.SendExplodeCubeGalBomb(transform.position);
        }
    }

    private void OnTriggerStay(Collider other)
    {
        Debug.Log("Triggered");
        if (!selfExplodedClientside && other.GetComponentInParent<CubeGalFollower>() == null)
        {
            selfExplodedClientside = true;
            network.SendExplodeCubeGalBomb(transform.position);
        }
    }

    public void Explode(Vector3 position)
    {
        Debug.Log("Bomb explode");

        // Snaps to the reported position so the kill check and effects use that point rather than
        // this copy's own position.
        transform.position = position;

        // Every player within killRadius of the point, measured in 3D, dies.
        for (int i = 0; i < splitscreenManager.PlayersCount; i++)
        {
            if(Vector3.Distance(splitscreenManager.GetPlayerByIndex(i).transform.position, position) <= killRadius)
            {
                splitscreenManager.GetPlayerByIndex(i).Die();
            }
        }

        AudioManager.Play("CubeGal_Bomb_Explode", false, -1f, 0f, true, position);

        GameObject inst = Instantiate(explodeParticles);
        inst.transform.position = position;
        inst.transform.rotation = Quaternion.identity;
        // The particles outlive the bomb and are removed after 14 s.
        Destroy(inst, 14f);

        Destroy(gameObject);
    }
}
