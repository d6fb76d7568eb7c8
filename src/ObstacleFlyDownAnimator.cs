/*
 * Plays a drop-in animation for an obstacle. Start clones each enabled mesh renderer into a child
 * object placed yOffset above its spot and hides the original; Obstacle must be set before Start
 * runs. After WaitTime seconds, Update slides the clones down over one second. At the end it
 * re-enables the hidden renderers, shakes every splitscreen camera, plays a fall sound, releases
 * smoke at the obstacle's base and destroys itself.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class ObstacleFlyDownAnimator : MonoBehaviour {

	public Obstacle Obstacle{get; set;}

	[Header("References")]
	[SerializeField]
	private ParticleSystem particleSystemSmoke;

	public float WaitTime {
		get; 
		set;
	}

	private SplitscreenManager splitscreenManager;

	private float lifeTime = 0.0f;

	private float yOffset = 300.0f;

	private List<int> indicesTaken = new List<int>();

	private List<Transform> mrCopies = new List<Transform>();
	private List<Vector3> mrCopiesDestinations = new List<Vector3>();
	// Use this for initialization
	void Start () {
		splitscreenManager = FindObjectOfType<SplitscreenManager>();
		particleSystemSmoke.Stop();

		for (int i = 0; i < Obstacle.AllMeshRenderers.Length; i++) {
			if (Obstacle.AllMeshRenderers[i].enabled) {
				GameObject go = new GameObject("Copy");
				go.transform.parent = transform;
				go.transform.position = Obstacle.AllMeshRenderers[i].transform.position;
				go.transform.rotation = Obstacle.AllMeshRenderers[i].transform.rotation;
				go.transform.localScale = Obstacle.AllMeshRenderers[i].transform.localScale;

				CopyComponent<MeshRenderer>(Obstacle.AllMeshRenderers[i], go);
				CopyComponent<MeshFilter>(Obstacle.AllMeshRenderers[i].GetComponent<MeshFilter>(), go);

				mrCopies.Add(go.transform);
				mrCopiesDestinations.Add(go.transform.position);
				go.transform.position += new Vector3(0.0f, yOffset, 0.0f);


				Obstacle.AllMeshRenderers[i].enabled = false;
				// Records which renderers were hidden, so only those are re-enabled at the end.
				indicesTaken.Add(i);
			}
		}

		Debug.Log("Copied " + mrCopies.Count + " mesh renderers");
	}

	/// <summary>
	/// Copies public instance fields and public properties from one component to another by
	/// reflection, reusing a component of the same type on the destination if one exists. The name
	/// property is skipped.
	/// </summary>
	public static T CopyComponent<T>(T original, GameObject destination) where T : Component {
		System.Type type = original.GetType();
		var dst = destination.GetComponent(type) as T;
		if (!dst) dst = destination.AddComponent(type) as T;
		var fields = type.GetFields();
		foreach (var field in fields) {
			if (field.IsStatic) continue;
			field.SetValue(dst, field.GetValue(original));
		}
		var props = type.GetProperties();
		foreach (var prop in props) {
			if (!prop.CanWrite || !prop.CanWrite || prop.Name == "name") continue;
			prop.SetValue(dst, prop.GetValue(original, null), null);
		}
		return dst;
	}
	
	// Update is called once per frame
	void Update () {
		lifeTime += Time.deltaTime;

		if (lifeTime - WaitTime >= 0.0f) {
			// Seconds since the wait ended serve directly as the lerp fraction, so the fall lasts
			// one second. For example, WaitTime 2 and lifeTime 2.5 put the clones halfway down.
			float percentage = lifeTime - WaitTime;

			for (int i = 0; i < mrCopies.Count; i++) {
				mrCopies[i].position = Vector3.Lerp(mrCopiesDestinations[i] + new Vector3(0.0f, yOffset, 0.0f), mrCopiesDestinations[i], percentage);
			}

			if (percentage >= 1.0f) {
				for (int i = 0; i < Obstacle.AllMeshRenderers.Length; i++) {
					// If an obstacle renderer has been destroyed, the animator removes itself
					// without the landing effects.
					if (Obstacle == null || Obstacle.AllMeshRenderers[i] == null) {
						Destroy(gameObject);
						return;
					}

					if (indicesTaken.Contains(i)) {
						Obstacle.AllMeshRenderers[i].enabled = true;
					}
				}


				List<Transform> allPlayerCameraMovements = new List<Transform>();
				for (int i = 0; i < splitscreenManager.SplitscreenIDs.Length; i++) {
					allPlayerCameraMovements.Add(splitscreenManager.GetCameraMovement(splitscreenManager.SplitscreenIDs[i]).transform);
				}

				CameraShake.Shake(allPlayerCameraMovements, 0.2f, 0.26f, 1.0f);

				AudioManager.Play("Obstacle_Fall_Down", false, -1, 0.0f, true, Obstacle.transform.position);

				// Spawn Smoke
				particleSystemSmoke.transform.position = Obstacle.transform.position - new Vector3(0.0f, Obstacle.RaycastPlaceOffset, 0.0f);
				particleSystemSmoke.Play();
				// Unparenting lets the smoke outlive this object, which is destroyed just after.
				// The smoke is removed on its own after 10 seconds.
				particleSystemSmoke.transform.parent = null;

				Destroy(particleSystemSmoke.gameObject, 10.0f);

				Debug.Log("Resetting");
				Destroy(gameObject);
			}
		}
	}
}
