using UnityEngine;

/// <summary>
/// Slides the train toward endPos and sends it back to startPos once it arrives.
/// </summary>
public class TrainMover : MonoBehaviour
{
    [SerializeField] private GameObject train;
    [SerializeField] private Transform startPos;
    [SerializeField] private Transform endPos;

    [SerializeField] private float movementSpeed = 1;

    // Start is called before the first frame update
    void Start()
    {
        train.transform.position = startPos.position;
    }

    // Update is called once per frame
    void Update()
    {
        // Movement starts from this object's position, not the train's, so it only loops when this
        // script sits on the train.
        train.transform.position = Vector3.MoveTowards(this.transform.position, endPos.position, movementSpeed * Time.deltaTime);
        if (this.transform.position == endPos.position)
        {
            train.transform.position = startPos.position;
        }
    }
}
