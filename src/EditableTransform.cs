/*
 * Drives a target transform from this object, which carries a TransformControl gizmo or takes
 * gamepad input. On each active frame, the target copies this object's position and rotation
 * (grid-snapped when IsGridSnapping is set) and its local scale. Setting Target, or switching
 * IsActive on, first moves this object onto the target's pose so control starts from there. Mode
 * maps -1, 0 and 1 to the gizmo's None, Translate and Rotate modes.
 */
using UnityEngine;
using mattatz.TransformControl;

public class EditableTransform : MonoBehaviour {

	[SerializeField]
	private Transform target;

	private TransformControl transformControl;

	private bool isActive = false;

	private int mode = 0;

	[SerializeField]
	private float controllerMoveFactor = 1.0f;

	[SerializeField]
	private float controllerRotateFactor = 60.0f;

	private Vector3 targetStartPosition = Vector3.zero;

	/// <summary>
	/// Per-axis flags that stay set once set; they are cleared only when a target is given to a
	/// handle that had none.
	/// </summary>
	private bool[] wasMovedInAxe = new bool[3];
	
	void Start () {
		transformControl = GetComponent <TransformControl>();
		transformControl.enabled = isActive;
	}
	
	// Update is called once per frame
	void Update () {

		if (target != null && IsActive) {

			target.position = getGridSnappedPos();
			target.rotation = Quaternion.Euler(getGridSnappedRot());
			target.localScale = transform.localScale;

			// Device -1 uses the mouse gizmo. Any other device moves (mode 0) or rotates (mode 1)
			// this object by stick input scaled by frame time.
			if (ElvizoInputManager != null && ElvizoInputManager.PlayerInputs[SplitscreenPlayerIndex].Device != -1) {
				
				if (mode == 0) {
					transform.position += new Vector3(ElvizoInputManager.PlayerInputs[SplitscreenPlayerIndex].GetInputXBuild(),
												ElvizoInputManager.PlayerInputs[SplitscreenPlayerIndex].GetInputBuildUpDown(),
												ElvizoInputManager.PlayerInputs[SplitscreenPlayerIndex].GetInputYBuild())
												* controllerMoveFactor * Time.deltaTime;	
				} else if (mode == 1) {
					transform.Rotate(new Vector3(ElvizoInputManager.PlayerInputs[SplitscreenPlayerIndex].GetInputXBuild(),
											ElvizoInputManager.PlayerInputs[SplitscreenPlayerIndex].GetInputBuildUpDown(),
											ElvizoInputManager.PlayerInputs[SplitscreenPlayerIndex].GetInputYBuild())
											* controllerRotateFactor * Time.deltaTime);
				}
			} else {
				transformControl.Control();
			} 
		}
	}

	private Vector3 getGridSnappedRot() {

		float step = 22.5f;

		Vector3 rot = transform.rotation.eulerAngles;
		if (IsGridSnapping) {
			// Shifting the angle into 360..720 keeps it positive before rounding, since the int
			// cast truncates toward zero. For example, 100 becomes 460, and 460/22.5+0.5 = 20.94
			// truncates to 20, giving 450, which is 90 after wrapping.
			while (rot.x < 360) {
				rot.x += 360;
			}
			while (rot.x > 720) {
				rot.x -= 360;
			}
			rot.x = (int)(rot.x / step + 0.5f) * step;
		}
		if (IsGridSnapping) {
			while (rot.y < 360) {
				rot.y += 360;
			}
			while (rot.y > 720) {
				rot.y -= 360;
			}
			rot.y = (int)(rot.y / step + 0.5f) * step;
		}
		if (IsGridSnapping) {
			while (rot.z < 360) {
				rot.z += 360;
			}
			while (rot.z > 720) {
				rot.z -= 360;
			}
			rot.z = (int)(rot.z / step + 0.5f) * step;
		}
	
		return rot;
	}

	private Vector3 getGridSnappedPos() {

		Vector3 gridPos = ObstaclePlacer.snapGrid(transform.position);

		// An axis snaps only after this object has left the start position on that axis, so an
		// untouched axis keeps its unsnapped value.
		if (!wasMovedInAxe[0] && targetStartPosition.x != transform.position.x) {
			wasMovedInAxe[0] = true;
		}
		if (!wasMovedInAxe[1] && targetStartPosition.y != transform.position.y) {
			wasMovedInAxe[1] = true;
		}
		if (!wasMovedInAxe[2] && targetStartPosition.z != transform.position.z) {
			wasMovedInAxe[2] = true;
		}

		Vector3 result = transform.position;

		if (IsGridSnapping && wasMovedInAxe[0]) {
			result.x = gridPos.x;
		}
		if (IsGridSnapping && wasMovedInAxe[1]) {
			result.y = gridPos.y;
		}
		if (IsGridSnapping && wasMovedInAxe[2]) {
			result.z = gridPos.z;
		}

		return result;
	}

	public Transform Target {
		get {
			return target;
		}
		set {
			// The start position and moved flags reset only when no target was set before;
			// replacing a target keeps them.
			if (target == null) {
				targetStartPosition = value.position;
				wasMovedInAxe[0] = false;
				wasMovedInAxe[1] = false;
				wasMovedInAxe[2] = false;
			}
			target = value;
			transform.position = target.position;
			transform.rotation = target.rotation;
			transform.localScale = target.localScale;
		}
	}

	public bool IsGridSnapping 
	{
		get; 
		set;
	}
	
	public bool IsActive {
		get {
			return isActive;
		}
		set {
			// Only an off-to-on switch copies the target's pose. The gizmo's enabled state follows
			// every set once Start has found the gizmo.
			bool setToActive = !isActive && value;
			isActive = value;
			if (setToActive) {
				transform.position = target.position;
				transform.rotation = target.rotation;
				transform.localScale = target.localScale;
			}
			if (transformControl != null) {
				transformControl.enabled = isActive;
			}
		}
	}

	public ElvizoInputManager ElvizoInputManager {
		get; 
		set;
	}

	public int SplitscreenPlayerIndex {
		get; 
		set;
	}

	public int Mode {
		get {
			return mode;
		} 
		set {
			int lastMode = mode;
			mode = value;
			// The gizmo mode changes only on a real change. A value other than -1, 0 or 1 is
			// stored but leaves the gizmo mode as it was.
			if (lastMode != mode) {
				if (mode == -1) {
					transformControl.mode = TransformControl.TransformMode.None;
				} else if (mode == 0) {
					transformControl.mode = TransformControl.TransformMode.Translate;
				} else if (mode == 1) {
					transformControl.mode = TransformControl.TransformMode.Rotate;
				}
			}
		} 
	}
}
