/*
 * Shows the own finishing place as a spawned number prefab. After timeBeforeDisappear seconds it
 * sets its ElvizoAnim scale to zero and destroys itself two seconds later.
 */
using UnityEngine;

public class RaceResultOwnPosition : MonoBehaviour
{
    [Header("Prefabs")]
    [SerializeField]
    private GameObject[] prefabsNumbers;

    [Space]
    [Header("DEBUG")]
    [SerializeField]
    private int overridePositionInGoal = -1;

    [Space]
    [Header("Settings")]
    [SerializeField]
    private float timeBeforeDisappear = 4;

    private float disappearCounter = 0;

    public int OwnPositionInGoal { get; set; }

    // Start is called before the first frame update
    void Start()
    {
        if(overridePositionInGoal != -1)
        {
            OwnPositionInGoal = overridePositionInGoal;
        }

        // Converts the 1-based place to an array index and clamps it: place 1 picks element 0, and
        // place 12 with eight prefabs picks element 7.
        OwnPositionInGoal = Mathf.Clamp(OwnPositionInGoal - 1, 0, prefabsNumbers.Length - 1);

        GameObject inst = Instantiate(prefabsNumbers[OwnPositionInGoal], transform);
        inst.transform.localPosition = Vector3.zero;
    }

    // Update is called once per frame
    void Update()
    {
        disappearCounter += Time.deltaTime;

        if (disappearCounter >= timeBeforeDisappear)
        {
            // Pushes the counter far below the threshold so the hide and destroy are not requested
            // again during the two-second wait.
            disappearCounter = -100000;
            GetComponent<ElvizoAnim>().Scale = Vector3.zero;
            Destroy(gameObject, 2f);
        }
    }
}
