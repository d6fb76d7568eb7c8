/*
 * Places the race-result panel at its hidden position, then sets its ElvizoAnim Position first to
 * the hidden and then to the visible position.
 */
using UnityEngine;

public class DebugRaceResultMover : MonoBehaviour
{
    public Transform raceResultOwnPosInvisible;
    public Transform raceResultOwnPosVisible;
    public RaceResultOwnPosition rrop;
    void Start()
    {
        rrop.transform.position = raceResultOwnPosInvisible.position;
        rrop.GetComponent<ElvizoAnim>().Position = raceResultOwnPosInvisible.position;
        rrop.GetComponent<ElvizoAnim>().Position = raceResultOwnPosVisible.position;
    }

    void Update()
    {

    }
}
