/*
 * Edits a cannon obstacle and its aim target through two transform handles, using the same
 * quick-mode flow: the target tracks the mouse raycast until a left click, then the handles take
 * over. Start calls startEdit on the cannon and parents the target under this editor. OnDestroy
 * undoes both, giving the target back before endEdit.
 */
using UnityEngine;

public class EditableCanon : EditableObstacle {

	[SerializeField]
	private EditableTransform transformControl;

	[SerializeField]
	private EditableTransform transformControlTarget;

	private bool targetRaycastActive = false;

	private ObstacleCanon canon;

	private Transform canonTarget;

	private int layerMaskRaycast = -1;

	// Use this for initialization
	protected void Start () 
	{
		base.Start();

		canon = (ObstacleCanon)Obstacle;
		canonTarget = canon.getTarget ();
		// The target moves with the editor object during editing and is returned to the cannon in
		// OnDestroy.
		canonTarget.parent = transform;
		canon.startEdit();

		transformControl.Target = Obstacle.transform;
		transformControlTarget.Target = canonTarget;

		if (EnterQuickMode) {
			targetRaycastActive = true;
		} else {
			targetRaycastActive = false;
			transformControl.IsActive = true;
			transformControlTarget.IsActive = true;
		}

		// Removes the named layer's bit from the all-layers mask so the aim raycast passes through
		// objects on it.
		layerMaskRaycast -= LayerMask.GetMask("Yet Placed Obstacle");
	}
	
	// Update is called once per frame
	protected void Update () {
		base.Update();

		if (targetRaycastActive) {
			RaycastHit hit;
			if (Physics.Raycast(Camera.ScreenPointToRay(Input.mousePosition), 
					out hit, float.MaxValue, layerMaskRaycast)) {

				// Only the position follows the hit; the target is not turned to the surface
				// normal.
				canonTarget.position = hit.point;
			}
			if (Input.GetMouseButtonDown(0)) {
				targetRaycastActive = false;
				transformControl.IsActive = true;
				transformControlTarget.IsActive = true;
			}
		}  
	}

	protected void OnDestroy() {
		canonTarget.parent = canon.transform;
		canon.endEdit();
		base.OnDestroy();
	}
}
