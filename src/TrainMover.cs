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
        // Movement starts from the train's own position, so it loops wherever this script sits.
        train.transform.position = Vector3.MoveTowards(train.transform.position, endPos.position, movementSpeed * Time.deltaTime);
        if (train.transform.position == endPos.position)
        {
            train.transform.position = startPos.position;
        }
    }
}
