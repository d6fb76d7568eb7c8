/*
 * While the pointer is over this collider, sets an animator flag; a left click there stops the
 * cube's animation and knocks it away with physics.
 */
using UnityEngine;

public class LeavingDetector : MonoBehaviour
{
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private bool canBeAngry = true;
    private Rigidbody rig;
    [SerializeField]
    private float str;
    [SerializeField]
    private GameObject cube;

    private void OnMouseOver()
    {
        if (canBeAngry == true)
        {
            animator.SetBool("New Bool", true);
        }

        // A click disables the cube's Animator so it no longer drives the transform, adds a
        // Rigidbody, pushes it along +z by str and stops further flag-setting.
        if (Input.GetKeyDown(KeyCode.Mouse0) == true)
        {
            cube.GetComponent<Animator>().enabled = false;
            rig = cube.AddComponent<Rigidbody>();
            canBeAngry = false;
            rig.AddForce(new Vector3(0, 0, 1 * str), ForceMode.Impulse);
        }
    }

    private void OnMouseExit()
    {
        animator.SetBool("New Bool", false);
    }
}
