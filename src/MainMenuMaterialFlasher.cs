/*
 * Flashes groups of mesh renderers by animating one float property on a per-group material copy
 * along flashCurve. Only one group animates at a time. Calling Flash on another group stops the
 * current one at whatever value it last received.
 */
using System;
using UnityEngine;

public class MainMenuMaterialFlasher : MonoBehaviour
{
	[SerializeField]
	private float animTime = 1f;

	[SerializeField]
	private AnimationCurve flashCurve;

	[SerializeField]
	private string overrideVectorID = "Vector1_DE7879E1";

	[SerializeField]
	private FlashableMeshRenderers[] flashables;

	private Material[] copiedMaterials;

	private int indexFlashing = -1;

	private float flashS;

	private void Start()
	{
		copiedMaterials = new Material[flashables.Length];
		for (int i = 0; i < flashables.Length; i++)
		{
			// Every renderer in a group is given one copy of the first renderer's material.
			// Changing the float then affects only that group and not other users of the original
			// material.
			copiedMaterials[i] = new Material(flashables[i].meshRenderers[0].sharedMaterial);
			for (int j = 0; j < flashables[i].meshRenderers.Length; j++)
			{
				flashables[i].meshRenderers[j].sharedMaterial = copiedMaterials[i];
			}
			copiedMaterials[i].SetFloat(overrideVectorID, flashCurve.Evaluate(0f));
		}
	}

	public void Flash(int index)
	{
		if (index >= 0 && index < flashables.Length)
		{
			indexFlashing = index;
			flashS = 0f;
		}
	}

	private void Update()
	{
		if (indexFlashing != -1)
		{
			flashS += Time.deltaTime / animTime;
			copiedMaterials[indexFlashing].SetFloat(overrideVectorID, flashCurve.Evaluate(flashS));
			// flashS is not clamped, so the last frame evaluates the curve at a value of 1 or
			// slightly above.
			if (flashS >= 1f)
			{
				indexFlashing = -1;
			}
		}
	}
}
[Serializable]
public class FlashableMeshRenderers
{
	public MeshRenderer[] meshRenderers;
}
