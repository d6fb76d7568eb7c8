using UnityEngine;

/// <summary>
/// Plays the animation for two seconds, then hands the lid to physics and removes the animator and
/// this script.
/// </summary>
public class TrashCanManager : MonoBehaviour
{
    [SerializeField] Animator animator;
    private float t = 2;
    [SerializeField] GameObject deckel;
    // Start is called before the first frame update
    void Start()
    {

        animator.SetBool("New Bool", true);
    }

    // Update is called once per frame
    void Update()
    {

        t -= Time.deltaTime;
        if (t <= 0)
        {
            animator.SetBool("New Bool", false);
            Destroy(GetComponent<Animator>());
            // The light 0.1 mass makes the lid easy to knock away.
            deckel.AddComponent<Rigidbody>().mass = 0.1f;
            Destroy(GetComponent<TrashCanManager>());
        }
    }
}
