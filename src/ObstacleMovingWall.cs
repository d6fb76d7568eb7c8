/*
 * Moves each of a set of transforms between its paired start and end points in a four-phase loop
 * timed by SyncCounter. The phases are wait at start, eased move to end, wait at end and eased
 * move back. A sound plays as each move phase begins.
 */
using UnityEngine;

public class ObstacleMovingWall : Obstacle
{
	[SerializeField] private float waitTime = 4f;
	[SerializeField] private float transitionTime = 1f;
	/// <summary>
	/// Read in parallel with movePosStart and movePosEnd, so both of those need at least as many
	/// entries as this array.
	/// </summary>
	[SerializeField] private Transform[] moveTransforms;
	[SerializeField] private Transform[] movePosStart;
	[SerializeField] private Transform[] movePosEnd;
	[SerializeField] private AnimationCurve transitionCurve;


	private int indexOld = -1;
    private float waitCounter = 0;

    protected void Start ()
	{
		base.Start();
	}

    protected void Update()
    {
        base.Update();

        // Period is two waits plus two transitions. With waitTime 4 and transitionTime 1 it is 10,
        // and a synced count of 4.5 lands in phase 1 with curve input 0.5.
        float syncedCount = SyncCounter % (waitTime * 2f + transitionTime * 2f);

        // Stays -1 when moveTransforms is empty, because the phase is only worked out inside the
        // loop.
        int index = -1;

        for (int i = 0; i < moveTransforms.Length; i++)
        {
            float count = 0f;
        if (syncedCount <= waitTime)
        {
            index = 0;
            count = 0f;
        }
        else if(syncedCount > waitTime && syncedCount <= waitTime + transitionTime)
        {
            index = 1;
            count = transitionCurve.Evaluate((syncedCount - waitTime) / transitionTime);
        }
        else if (syncedCount > waitTime + transitionTime && syncedCount <= waitTime * 2f + transitionTime)
        {
            index = 2;
            count = 1f;
        }
        else
        {
            index = 3;
            // The curve input restarts at 0 for the return leg, and subtracting from 1 runs the
            // wall from end back to start.
            count = 1f - transitionCurve.Evaluate((syncedCount - (waitTime * 2f + transitionTime)) / transitionTime);
        }

            Vector3 lerped = Vector3.Lerp(movePosStart[i].position, movePosEnd[i].position, count);
            moveTransforms[i].position = lerped;
        }

        // indexOld holds the previous frame's phase, so the sound fires once on entering phase 1
        // or 3, not every frame of the move.
        if(index != indexOld)
        {
            if(index == 1 || index == 3)
            {
                AudioManager.Play("MovingWallSound", false, -1f, 0.1f, true, transform.position);
            }
        }

        indexOld = index;
    }
}
