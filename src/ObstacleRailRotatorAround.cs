/*
 * Runs the same four-step loop as the rail rotator, timed by SyncCounter plus a position-based
 * offset, but without speeding or slowing the spin. During the two moves turnTrans slides between
 * leftPos and rightPos at a fixed heading of 0 or 180 degrees about Y. During each wait
 * animationCurveRotate turns it half a turn further. rotateTrans spins about world Z every frame.
 */
using UnityEngine;

public class ObstacleRailRotatorAround : Obstacle
{
	[Header("Settings")]
	[SerializeField] private float turnSpeedFactor = 1f;
	[SerializeField] private float waitTime = 1f;
	[SerializeField] private float moveTime = 1f;
	[SerializeField] AnimationCurve animationCurveMove;
	[SerializeField] AnimationCurve animationCurveRotate;

	[Space]
	[Header("References")]
	[SerializeField] Transform turnTrans;
	[SerializeField] Transform rotateTrans;
	[SerializeField] Transform leftPos;
	[SerializeField] Transform rightPos;

    protected void Start()
    {
		base.Start();
    }

    protected void Update()
    {
		base.Update();
	}

	private void LateUpdate()
	{
		// The hash modulo 1000 is divided by 100 below, so the offset is between 0 and 9.99
		// seconds.
		float offsetTime = ObstacleHammer.getRand((int)(transform.localPosition.x * 15f +
	        transform.localPosition.y * 21f +
	        transform.localPosition.z * 31f)) % 1000;

		if (network == null || (network.State != GameState.GAME && network.State != GameState.PRE_GAME))
		{
			offsetTime = 0f;
		}

		// Example with the defaults: loop length 4, and cycle 1.5 falls in step 1, the first wait,
		// with count 0.5.
		float cycle = (SyncCounter + offsetTime / 100f) % ((waitTime + waitTime + moveTime + moveTime));

		float count = (1f - ((moveTime - cycle) / moveTime));

		int step = 0;
		if (cycle >= moveTime)
		{
			step = 1;
			count = (1f - ((waitTime - (cycle - moveTime)) / waitTime));
			if (cycle >= moveTime + waitTime)
			{
				step = 2;
				count = (1f - ((moveTime - (cycle - (moveTime + waitTime))) / moveTime));
				if (cycle >= moveTime + waitTime + moveTime)
				{
					step = 3;
					count = (1f - ((waitTime - (cycle - (moveTime + waitTime + moveTime))) / waitTime));
				}
			}
		}

		count = Mathf.Clamp(count, 0f, 1f);

		float turnFactor = -1f;

		if (step == 0)
		{
			// The heading is fixed in each move step, so turnTrans ends at exactly 0 or 180
			// degrees whatever the curve's last value was.
			turnTrans.localRotation = Quaternion.Euler(0f, 0f, 0f);
			turnTrans.localPosition = Vector3.Lerp(leftPos.localPosition, rightPos.localPosition, animationCurveMove.Evaluate(count));
		}
		else if (step == 2)
		{
			turnTrans.localRotation = Quaternion.Euler(0f, 180f, 0f);
			turnTrans.localPosition = Vector3.Lerp(rightPos.localPosition, leftPos.localPosition, animationCurveMove.Evaluate(count));
		}
		else if (step == 1)
		{
			// Step 1 turns from 0 to 180 degrees as the curve goes 0 to 1, and step 3 turns from
			// 180 to 360. Each loop is one full turn.
			turnTrans.localRotation = Quaternion.Euler(0f, animationCurveRotate.Evaluate(count) * 180f, 0f);
		}
		else if (step == 3)
		{
			turnTrans.localRotation = Quaternion.Euler(0f, animationCurveRotate.Evaluate(count) * 180f + 180f, 0f);
		}

		// turnFactor is never changed from -1, so rotateTrans turns at -turnSpeedFactor degrees
		// per second about world Z.
		rotateTrans.Rotate(new Vector3(0f, 0f, Time.deltaTime * turnFactor * turnSpeedFactor), Space.World);
	}
}
