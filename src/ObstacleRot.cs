/*
 * Base for obstacles that react to collisions reported by OnCollisionEnterDetector components.
 * Start subscribes the serialized detectors to an overridable handler, and
 * AddCollisionEnterDetector grows the array and subscribes a detector added later.
 */
using UnityEngine;

public class ObstacleRot : Obstacle 
{

	[SerializeField]
	protected OnCollisionEnterDetector[] collisionEnterDetectors;

	// Use this for initialization
	protected void Start () 
	{
		base.Start();

		for (int i = 0; i < collisionEnterDetectors.Length; i++) {
			collisionEnterDetectors[i].CollisionEnter += CollisionEnterDetector_CollisionEnter;
		}
	}
	
	// Update is called once per frame
	protected void Update () 
	{
		base.Update();
	}

	/// <summary>
	/// Empty here; since it is virtual, a subclass can override it to receive the collision and the
	/// detector's own collider.
	/// </summary>
	protected virtual void CollisionEnterDetector_CollisionEnter(Collision c, Collider selfCollider)
	{

	}

	public void AddCollisionEnterDetector(OnCollisionEnterDetector collisionEnterDetector) {
		// Arrays cannot grow, so a copy one element longer is built. Adding the same detector
		// twice subscribes the handler twice.
		OnCollisionEnterDetector[] result = new OnCollisionEnterDetector[collisionEnterDetectors.Length + 1];

		for (int i = 0; i < collisionEnterDetectors.Length; i++) {
			result[i] = collisionEnterDetectors[i];
		}

		collisionEnterDetector.CollisionEnter += CollisionEnterDetector_CollisionEnter;
		result[result.Length - 1] = collisionEnterDetector;
		collisionEnterDetectors = result;

		Debug.Log("Added collision enter detector");
	}
}
