/*
 * Only the instance flagged isTheActualVisiblePlayer takes part in movement. Start fetches its
 * ElvizoAnim and snaps it to the down point. MoveCube then hands the up or down point to that
 * animator. Every instance spins each frame by the integer per-axis rates in degrees per second.
 */
using UnityEngine;

/// <summary>
/// Spins the preview each frame and can move the visible player between two marked points through
/// ElvizoAnim.
/// </summary>
public class PreviewPlayerMover : MonoBehaviour
{
    [SerializeField] private bool isTheActualVisiblePlayer;
    [SerializeField] private GameObject prevCube;
    [SerializeField] private float rotatioSpeed;
    [SerializeField] private int rotattionX;
    [SerializeField] private int rotattionY;
    [SerializeField] private int rotattionZ;

    [Space][Header("References")]
    [SerializeField] private Transform positionDown;
    [SerializeField] private Transform positionUp;
    private ElvizoAnim selfAnim;

    void Start()
    {
        if (isTheActualVisiblePlayer) 
        {
            // MoveCube depends on selfAnim, which is assigned only on this path.
            selfAnim = GetComponent<ElvizoAnim>();
            // The transform and the animator's Position are both set so the object starts at the
            // down point instead of moving there.
            transform.position = positionDown.position;
            selfAnim.Position = positionDown.position;
        }
    }
    
    void Update()
    {
        transform.Rotate(rotattionX * Time.deltaTime, rotattionY * Time.deltaTime, rotattionZ * Time.deltaTime);
    }

    public void MoveCube(bool upPosition)
    {
        if (upPosition)
        {
            selfAnim.Position = positionUp.position;
        }
        else
        {
            selfAnim.Position = positionDown.position;
        }
    }
}
