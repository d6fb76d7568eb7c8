/*
 * Slides turnTrans along a rail and spins it about world Z in a four-step loop driven by
 * SyncCounter plus a position-based offset. The steps are move left to right, wait, move right to
 * left, wait. The spin runs at a steady rate in one direction during one move and the other
 * direction during the other. During each wait the spin rate ramps across, so the spin reverses
 * smoothly.
 */
using UnityEngine;

public class ObstacleRailRotator : Obstacle
{
	[Header("Settings")]
	[SerializeField] private float turnSpeedFactor = 1f;
	[SerializeField] private float waitTime = 1f;
	[SerializeField] private float moveTime = 1f;
	[SerializeField] AnimationCurve animationCurveMove;

	[Space]
	[Header("References")]
	[SerializeField] Transform turnTrans;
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
		// The position hash modulo 1000 is scaled by 1/100 below, giving an offset of 0 to about 10
		// seconds.
		float offsetTime = ObstacleHammer.getRand((int)(transform.localPosition.x * 15f +
	        transform.localPosition.y * 21f +
	        transform.localPosition.z * 31f)) % 1000;

		if (network == null || (network.State != GameState.GAME && network.State != GameState.PRE_GAME))
		{
			offsetTime = 0f;
		}
		
		// Loop length is two moves plus two waits, 4 s with the defaults.
		float cycle = (SyncCounter + offsetTime / 100f) % ((waitTime + waitTime + moveTime + moveTime));

		// Fraction through the current step. Example with the defaults: cycle 2.5 reaches step 2,
		// where count = 1 - (1 - 0.5) / 1 = 0.5.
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

		// Keeps the curve input and the turn ramp within 0 to 1.
		count = Mathf.Clamp(count, 0f, 1f);

		// Step 0 keeps -1, and step 2 sets +1.
		float turnFactor = -1f;

		if (step == 0)
		{
			turnTrans.localPosition = Vector3.Lerp(leftPos.localPosition, rightPos.localPosition, animationCurveMove.Evaluate(count));
		}
		else if (step == 2)
		{
			turnTrans.localPosition = Vector3.Lerp(rightPos.localPosition, leftPos.localPosition, animationCurveMove.Evaluate(count));
			turnFactor = 1f;
		}
		else if (step == 1)
		{
			// Ramps from -1 to +1 across the wait, so count 0.5 gives 0 with no spin. Step 3 ramps
			// the other way.
			turnFactor = count * 2f - 1f;
		}
		else if (step == 3)
		{
			turnFactor = (1f - count) * 2f - 1f;
		}

		// Euler angles in degrees, so turnSpeedFactor degrees per second at full turnFactor.
		turnTrans.Rotate(new Vector3(0f, 0f, Time.deltaTime * turnFactor * turnSpeedFactor), Space.World);
	}
}
