/*
 * Edits a simple obstacle either through one transform handle or through a sequence of quick edit
 * modes driven by horizontal mouse movement. Each left click advances to the next mode and shows
 * its sprite; after the last mode the handle takes over. In each mode, the mouse's x offset since
 * the mode began is cut into whole steps that rotate the obstacle about y by 45 degrees or lift it
 * by one unit.
 */
using UnityEngine;

public class EditableSimple : EditableObstacle {

	[SerializeField]
	private EditableTransform editableTransform;

	[Header("Settings")]
	[SerializeField]
	private QuickEditMode[] quickEditModes = new QuickEditMode[]{};

	[SerializeField]
	private float pixelsPerStep = 30.0f;

	[Space]
	[Header("Quick Edit Sprites")]
	[SerializeField]
	private GameObject[] quickEditSprites = new GameObject[]{};

	private int currentQuickEditIndex = 0;

	private Vector3 obstacleStartPos = Vector3.zero;

	private Vector3 obstacleStartRotEulers = Vector3.zero;

	private QuickEditMode quickMode;

	private float mouseStartX;

	// Use this for initialization
	protected void Start () 
	{
		base.Start();

		editableTransform.Target = Obstacle.transform;
		editableTransform.SplitscreenPlayerIndex = SplitscreenPlayerIndex;
		editableTransform.ElvizoInputManager = inputManager;

		showQuickEditSprite(-1);

		// With no quick modes configured, or quick mode not requested, the handle is turned on at
		// once and no quick-mode state is set up.
		if (quickEditModes.Length == 0 || !EnterQuickMode) {
			editableTransform.IsActive = true;
			return;
		}

		editableTransform.IsActive = false;

		obstacleStartPos = Obstacle.transform.position;
		obstacleStartRotEulers = Obstacle.transform.rotation.eulerAngles;
		mouseStartX = Input.mousePosition.x;

		quickMode = quickEditModes[0];
		showQuickEditSprite(0);
	}

	private void showQuickEditSprite(int index)
	{
		for (int i = 0; i < quickEditSprites.Length; i++) {
			quickEditSprites[i].SetActive(index == i);
		}
	}
	
	// Update is called once per frame
	protected void Update () {
		base.Update();

		// Mode -1 sets the handle's gizmo to None while a scale arrow is dragged or hovered.
		editableTransform.Mode = Obstacle.IsArrowDragging || Obstacle.IsArrowHovering ? -1 : TranslationMode;
		editableTransform.IsGridSnapping = obstacleEditUI.IsGridCurrentlyOn;

		handleQuickEdit();		
	}

	private void handleQuickEdit()
	{
		if (inputManager.PlayerInputs[SplitscreenPlayerIndex].GetMouseButton0Down()) {
			inputManager.PlayerInputs[SplitscreenPlayerIndex].ActivateCooldownMouse0();
			currentQuickEditIndex++;

			// Running past the last mode hides every sprite and gives control to the handle.
			if (currentQuickEditIndex >= quickEditModes.Length) {
				showQuickEditSprite(-1);
				quickMode = QuickEditMode.NONE;
				editableTransform.IsActive = true;
				return;
			}

			// Only the position base and the mouse start reset on a mode change; the rotation base
			// keeps the value taken in Start.
			obstacleStartPos = Obstacle.transform.position;
			mouseStartX = Input.mousePosition.x;

			quickMode = quickEditModes[currentQuickEditIndex];
			showQuickEditSprite(currentQuickEditIndex);

			return;
		}

		// For example, pixelsPerStep 30 and 95 pixels to the right gives 3 steps. The int cast
		// truncates toward zero, so -40 pixels gives -1.
		int delta = (int)((Input.mousePosition.x - mouseStartX) / pixelsPerStep);

		if (quickMode != QuickEditMode.NONE) {
			quickEditSprites[currentQuickEditIndex].transform.position = Obstacle.transform.position;
		}

		switch (quickMode) {
			case QuickEditMode.ROTATE_Y:
				Obstacle.transform.rotation = Quaternion.Euler(obstacleStartRotEulers.x, obstacleStartRotEulers.y + delta * 45.0f, obstacleStartRotEulers.z);
				break;
			case QuickEditMode.MOVE_Y:
				Obstacle.transform.position = obstacleStartPos + new Vector3(0.0f, delta, 0.0f);
				break;
		} 

	}
}
