/*
 * Swaps the object's mesh material for a new copy of a semi-transparent resource material, tinted
 * with the old color at 0.17 alpha. The old material is put back, and the component removed, once
 * the camera is no longer occluded. It is also restored when a once-per-second check finds the
 * state is neither GAME nor PRE_GAME.
 */
using System;
using UnityEngine;

public class TempSemiTransparent : MonoBehaviour
{
    /// <summary>
    /// Update reads this without a null check, so it must be assigned before the component's first
    /// Update.
    /// </summary>
    public CameraMovement CameraMovement
    {
        get;
        set;
    }

    private Material oldMaterial; 

    private Material semiTransparentMaterial;

    private Network network;

    private float stateChecker = 0;
    
    private void Start()
    {
        network = FindObjectOfType<Network>();

        MeshRenderer meshRend = GetComponent<MeshRenderer>();

        if (meshRend == null)
        {
            // Without a MeshRenderer there is nothing to swap, so the component removes itself.
            Destroy(GetComponent<TempSemiTransparent>());
            return;
        }

        oldMaterial = meshRend.sharedMaterial;

        try
        {
            Color oldMaterialColor = oldMaterial.color;
            semiTransparentMaterial = Resources.Load<Material>("Materials/SemiTransparentObstacle");
            // A new Material instance is created so that tinting it leaves the loaded resource
            // asset unchanged.
            meshRend.sharedMaterial = new Material(semiTransparentMaterial);
            meshRend.sharedMaterial.color = new Color(oldMaterial.color.r, oldMaterial.color.g, oldMaterial.color.b, 0.17f);
        }
        catch (Exception)
        {
            //old material does not have color
            Destroy(GetComponent<TempSemiTransparent>());
        }
    }

    private void Update()
    {
        if (CameraMovement.IsCameraNotOcluded)
        {
            RestoreOldMaterial();
        }

        stateChecker += Time.deltaTime;

        if (stateChecker >= 1)
        {
            stateChecker = 0;

            if (network.State != GameState.GAME && network.State != GameState.PRE_GAME)
            {
                RestoreOldMaterial();
            }
        }
    }

    public void RestoreOldMaterial()
    {
        if (GetComponent<MeshRenderer>() != null)
        {
            // The renderer gets back the exact material reference it had before the swap.
            GetComponent<MeshRenderer>().sharedMaterial = oldMaterial;
        }

        Destroy(GetComponent<TempSemiTransparent>());
    }
}
