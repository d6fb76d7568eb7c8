/*
 * A draggable arrow handle that lengthens an obstacle along one local axis. While dragging with
 * the mouse, Update casts the mouse ray onto a plane through the arrow and passes the local y
 * offset to handleInput, which turns it into a new scale for ApplyScale. ApplyScale enforces the
 * minimum length and asks the owning obstacle to re-price through updateCost, rolling back if
 * refused, then moves the arrow and its transform parts and stretches its scale parts. Cost
 * charges for length beyond the initial length plus a cross term with linked arrows.
 */
using UnityEngine;

/// <summary>
/// Ties this arrow's cost to another arrow's extra length, weighted by factor.
/// </summary>
[System.Serializable]
public class MultiplierLinkScaleArrow {
	public EditableScaleArrow other;
	public float factor = 1.0f;
}

public class EditableScaleArrow : MonoBehaviour {

	[SerializeField]
	private Transform[] scaleParts;

	[SerializeField]
	private Transform[] transformParts;

	[SerializeField]
	private Transform arrowObject;

	[SerializeField]
	private MeshRenderer arrowMesh;

	[SerializeField]
	private Material material;

	[SerializeField]
	private Material hoverMaterial;

	[SerializeField]
	private float initialLength = 1.0f;

	[SerializeField]
	private float minLength = 1.0f;


	[SerializeField]
	private float initialScale = 1.0f;

	[SerializeField]
	private float creditsPerUnit = 1.0f;

	[SerializeField]
	private MultiplierLinkScaleArrow[] multiplyArrows = new MultiplierLinkScaleArrow[]{};


	private float scale = 1.0f;

	private Plane scalePlane;

	private bool dragging = false;

	private bool hovering = false;

	private ElvizoInputMapping input;

	private Vector3 axis;

	public IObstacleArrowManager Obstacle {
		get;
		set;
	}

	// Use this for initialization
	void Awake () 
	{
		scale = initialScale;

		Vector3 normal = transform.localRotation * Vector3.up;
		// ApplyScale writes scale into the first component of axis that is positive, so this
		// choice fixes which localScale component of the scale parts is stretched.
		axis = Utils.CardinalAxisAbs(normal);
	}
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (dragging) {
			
			// The plane's normal is the arrow's local right, so it contains the local up axis and
			// a hit point can be read as a local y offset.
			scalePlane = new Plane(transform.rotation * Vector3.right, transform.position);

			// Only device -1 drives the drag from the mouse here; for any device the drag still
			// ends on button up.
			if (input.Device == -1) {
				Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
				float distance;
				if (scalePlane.Raycast (ray, out distance)) {
					handleInput(transform.InverseTransformPoint(ray.GetPoint(distance)).y);
				}
			} 

			if (input.GetMouseButton0Up()) {		
				
				Obstacle.updateArrowIsDragging(false);
				
				dragging = false;

				if (!hovering) {
					UnHover();
				}
			}
		} else {
			if (!hovering) {
				Vector3 pos = arrowMesh.transform.localPosition;
				// An idle arrow bobs up and down by up to 0.2 units; Hover resets this offset to
				// zero.
				pos.y = Mathf.Sin(Time.time * 2) * 0.2f;
				arrowMesh.transform.localPosition = pos;
			}
		}
		
	}

	public void StartDrag(ElvizoInputMapping input) 
	{
		Obstacle.updateArrowIsDragging(true);
		dragging = true;
		this.input = input;
	}
	
	public float length() 
	{
		return scale * initialLength;
	}

	public float additionalLength() 
	{
		return length() - initialLength;
	}

	public float Cost()
	{
		float result = creditsPerUnit * additionalLength();

		foreach (MultiplierLinkScaleArrow linkArrow in multiplyArrows) {
			// For example, with creditsPerUnit 2, this arrow 3 units longer, and a linked arrow
			// 1.5 units longer with factor 0.5, this adds 0.5*1.5*3*2 = 4.5 to the base of 6.
			result += linkArrow.factor * linkArrow.other.additionalLength() * additionalLength() * creditsPerUnit;
		}

		return result;
	}

	public bool ApplyScale(float newScale)
	{	

		float oldLength = scale * initialLength;
		float newLength = newScale * initialLength;
		if (newLength < minLength) {
			return false;
		}


		float oldScale = scale;
		scale = newScale;
		// scale is already changed so the owner's cost check sees the new value. On refusal it is
		// restored and updateCost runs again so the owner's cost matches the old scale.
		if (!Obstacle.updateCost()) {
			scale = oldScale;
			Obstacle.updateCost();
			return false;
		}

		// For example, with initialLength 2, going from scale 1 to 1.5 changes the length from 2
		// to 3, so the arrow moves 1 unit along its own y.
		float lengthDelta = newLength - oldLength;

		Vector3 translation = new Vector3(0.0f, lengthDelta, 0.0f);

		transform.Translate(translation, Space.Self);

		// The offset is turned into the parent's frame, then into each part's own frame through
		// the inverse of its localRotation before translating.
		translation = transform.localRotation * translation;

		foreach (Transform tp in transformParts) {
			Vector3 deltaTranslation = Quaternion.Inverse(tp.localRotation) * translation;
			tp.Translate(deltaTranslation, Space.Self);
		}

		foreach (Transform tp in scaleParts) {
			Vector3 scaling = tp.localScale;
			
			if (axis.x > 0.0f) {
				scaling.x = scale;
			} else if (axis.y > 0.0f) {
				scaling.y = scale;
			} else if (axis.z > 0.0f) {
				scaling.z = scale;
			}
			
			tp.localScale = scaling;
		}

		Obstacle.updateBoundingBox();

		return true;
	}

	public void Hover()
	{
		hovering = true;
		arrowMesh.sharedMaterial = hoverMaterial;
		arrowMesh.transform.localPosition = Vector3.zero;

		Obstacle.updateArrowIsHovering(true);
	}

	public void UnHover()
	{
		hovering = false;
		if (!dragging) {
			arrowMesh.sharedMaterial = material;
		}
		Obstacle.updateArrowIsHovering(false);
	}

	public void Enable()
	{
		arrowObject.gameObject.SetActive(true);
	}

	public void Disable()
	{
		arrowObject.gameObject.SetActive(false);
	}

	public byte[] Serialize() 
	{
		byte[] scaleBytes = System.BitConverter.GetBytes(scale);
		return scaleBytes;
	}

	public int DeSerialize(byte[] bytes, int offset)
	{
		int bytesRead = 0;
		// Reads four bytes at offset as a float and always reports 4 consumed, even when
		// ApplyScale rejects the value and the scale stays as it was.
		float newScale = System.BitConverter.ToSingle(bytes, offset);
		bytesRead += 4;

		if (!ApplyScale(newScale)) {
			Debug.Log("Invalid scale Set");
		}

		return bytesRead;
	}


	private void handleInput(float dy)
	{
		// For example, initialLength 2, scale 1 and dy 0.5 give (2+0.5)/2 = 1.25. dy is measured
		// from the arrow's current position, which ApplyScale moves on each success.
		float newScale = (initialLength * scale + dy) / initialLength;

		ApplyScale(newScale);
	}
}
