/*
 * Puts a button trap obstacle and its separate button target under two transform handles for
 * editing. In quick mode the target first follows the mouse over the scene until a left click, and
 * then both handles turn on. Start reparents the target under this editor and OnDestroy hands it
 * back to the trap, so the two calls must pair up.
 */
using UnityEngine;

public class EditableButtonTrap : EditableObstacle {

	[SerializeField]
	private EditableTransform transformControl;

	[SerializeField]
	private EditableTransform transformControlTarget;

	private bool targetRaycastActive = false;

	private ObstacleButtonTrap obstacleButtonTrap;

	private Transform buttonTarget;

	private int layerMaskRaycast = -1;
	
	// Use this for initialization
	protected void Start () {
		base.Start();
		
		obstacleButtonTrap = (ObstacleButtonTrap)Obstacle;
		buttonTarget = obstacleButtonTrap.GetButtonTarget();
		// Parenting the target here makes it move with the editor while editing. OnDestroy returns
		// it to the trap.
		buttonTarget.parent = transform;
		ObstaclePlacerPC.removeCollidersRec(buttonTarget);
		
		transformControl.Target = Obstacle.transform;
		transformControlTarget.Target = buttonTarget;

		if (EnterQuickMode) {
			targetRaycastActive = true;
		} else {
			targetRaycastActive = false;
			transformControl.IsActive = true;
			transformControlTarget.IsActive = true;
		}

		// Starting from -1 (all layers) and subtracting the layer's bit drops that one layer from
		// the raycast mask. For example, a layer mask of 256 leaves -257, which is every bit but
		// that one.
		layerMaskRaycast -= LayerMask.GetMask("Yet Placed Obstacle");
	}
	
	// Update is called once per frame
	protected void Update () {

		base.Update();

		transformControl.Mode = TranslationMode;
		transformControlTarget.Mode = TranslationMode;

		if (targetRaycastActive) {
			RaycastHit hit;
			if (Physics.Raycast(Camera.ScreenPointToRay(Input.mousePosition), 
					out hit, float.MaxValue, layerMaskRaycast)) {

				buttonTarget.position = hit.point;
				// Setting up to the hit normal stands the target flat on whatever surface it lands
				// on.
				buttonTarget.up = hit.normal;
			}
			// The first left click ends target placement and hands control to the two transform
			// handles.
			if (Input.GetMouseButtonDown(0)) {
				targetRaycastActive = false;
				transformControl.IsActive = true;
				transformControlTarget.IsActive = true;
			}
		} 
	}

	protected void OnDestroy() {
		buttonTarget.parent = obstacleButtonTrap.transform;
		base.OnDestroy();
	}
}
