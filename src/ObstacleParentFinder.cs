/*
 * Reattaches a child obstacle to its parent obstacle by polling. Every 0.3 seconds it searches the
 * receiver's obstacles and map obstacles for one with ParentObstacleID whose local position and
 * rotation match the stored parent pose within 0.04 units and 2 degrees. On a match it parents the
 * child to that obstacle's ParentingTransform, applies the stored local pose and destroys itself.
 * After 30 polls without a match, about 9 seconds, it logs an error and stops.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObstacleParentFinder : MonoBehaviour {

	public Vector3 ParentPosition {get; set;}

	public Vector3 ParentRotation {get; set;}

	public Vector3 ChildPosition {get; set;}

	public Vector3 ChildRotation {get; set;}

	public Vector3 ChildScale {get; set;}

	public int ParentObstacleID {get; set;}

	public Obstacle ChildObstacle {get; set;}

	private float positionEpsilon = 0.04f;

	private float rotationEpsilon = 2.0f;

	private float counter = 0.0f;

	private int failCounter = 0;

	private ObstaclesNetworkReceiver obstaclesNetworkReceiver;

	// Use this for initialization
	void Start () {
		obstaclesNetworkReceiver = FindObjectOfType<ObstaclesNetworkReceiver>();
	}
	
	// Update is called once per frame
	void Update () {
		
		counter += Time.deltaTime;

		if (counter >= 0.3f) {
			
			failCounter++;

			counter = 0.0f;

			List<Obstacle> obstacles = new List<Obstacle>();
			obstacles.AddRange(obstaclesNetworkReceiver.Obstacles);
			obstacles.AddRange(obstaclesNetworkReceiver.MapObstacles);

			for (int i = 0; i < obstacles.Count; i++) {
				if (obstacles[i] != null && ChildObstacle != null && obstacles[i].ObstacleID == ParentObstacleID) {
					
					if (Vector3.Distance(obstacles[i].transform.localPosition, ParentPosition) <= positionEpsilon) {
						// Comparing as quaternions makes equivalent Euler triples, such as 0 and
						// 360 degrees, count as equal.
						if (Quaternion.Angle(Quaternion.Euler(ParentRotation), Quaternion.Euler(obstacles[i].transform.localRotation.eulerAngles)) <= rotationEpsilon) {

							Debug.Log("Found parent obstacle");

							ChildObstacle.transform.parent = obstacles[i].ParentingTransform;
							ChildObstacle.transform.localPosition = ChildPosition;
							ChildObstacle.transform.localRotation = Quaternion.Euler(ChildRotation);
							ChildObstacle.transform.localScale = ChildScale;

							ObstacleRot parentRot = null;
							ObstacleRot childRot = null;

							// Casting an obstacle that is not an ObstacleRot throws; catching that
							// throw means the obstacle is not an ObstacleRot.
							try {
								parentRot = (ObstacleRot)obstacles[i];
							} catch (System.Exception) {
								parentRot = null;
							}
							try {
								childRot = (ObstacleRot)ChildObstacle;
							} catch (System.Exception) {
								childRot = null;
							}

							// When only the parent is an ObstacleRot, each solid collider holder
							// under the child gets a detector wired to the parent, so hits on the
							// child reach the parent's handler.
							if (parentRot != null && childRot == null) {
								List<Transform> colliders = new List<Transform>();

								for (int j = 0; j < ChildObstacle.transform.childCount; j++) {
            						searchRecColliders(ChildObstacle.transform.GetChild(j), colliders);
        						}

								for (int j = 0; j < colliders.Count; j++) {
									OnCollisionEnterDetector c = colliders[j].gameObject.AddComponent<OnCollisionEnterDetector>();
									parentRot.AddCollisionEnterDetector(c);
								}
							} 
							

							Destroy(gameObject);
						}
					}
				}
			}

			if (failCounter >= 30) {
				Debug.LogError("Parent of obstacle not found");
				Destroy(gameObject);
			}
		}
	}

	private void searchRecColliders(Transform trans, List<Transform> colliders) {
		// The search stops at any nested Obstacle, so colliders of further obstacles are not
		// collected. A node is added once even if it holds several active, enabled, non-trigger
		// colliders, and never if it has a DeadlyTrigger.
		if (trans.GetComponent<Obstacle>() == null) {
			Collider[] allAttachedColliders = trans.GetComponents<Collider>();
			for (int i = 0; i < allAttachedColliders.Length; i++) {
				if (allAttachedColliders[i].gameObject.activeSelf && allAttachedColliders[i].enabled && !allAttachedColliders[i].isTrigger && trans.GetComponent<DeadlyTrigger>() == null ) {
					colliders.Add(trans);
					break;
				}
			}
			for (int i = 0; i < trans.childCount; i++) {
				searchRecColliders(trans.GetChild(i), colliders);
			}
		} 
	}
}
