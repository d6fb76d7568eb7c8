/*
 * Stores a splitscreen slot index; setting it moves this object to x = 150 per slot, so slot 2
 * sits at x = 300.
 */
using UnityEngine;

public class SplitscreenCameraOffset : MonoBehaviour
{
	private int splitscreenOffsetIndex;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public int SplitscreenOffsetIndex
	{
		get
		{
			return splitscreenOffsetIndex;
		}
		set
		{
			splitscreenOffsetIndex = value;
			base.transform.position = new Vector3(splitscreenOffsetIndex * 150, 0f, 0f);
		}
	}
}
