/*
 * Curved-pipe movement: velocity is set outright, at PipeSpeed, along LeftVector crossed with the
 * offset to pivotPoint.
 */
using UnityEngine;

public class PlayerMovementPipeAngle : PlayerMovementPipe
{
	public Vector3 pivotPoint;
	public Vector3 LeftVector;

	protected override void PipeBoost()
	{
		Vector3 r = pivotPoint - rig.position;
		Vector3 tangent = Vector3.Cross(LeftVector, r);

		rig.velocity = tangent.normalized * PipeSpeed;
	}
}
