/*
 * Swaps materials on an obstacle's renderers to show display states. SetAllMeshes loads copies of
 * the three state materials and records every material slot of every renderer. SetMeshesToColor
 * clones one material for player color and glow, and SetPlayerColor tints them and makes player
 * color the restore material for the colored meshes. Each state setter calls setMat, which puts
 * one replacement into every recorded slot, or the slot's restore material when no state applies.
 * SetAllMeshes has to come before SetPlayerColor, because SetPlayerColor only updates slots
 * already recorded.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using System.Linq;

public class ObstacleRendering
{
    /// <summary>
    /// One material slot: the renderer, its index in sharedMaterials and the material put back when
    /// no state applies.
    /// </summary>
    class MatReplacer
    {
        public MeshRenderer renderer;
        public Material orig;
        public int index;
    }

    bool isGlowing = false;
    bool isSemiTransparent = false;
    bool isForbidden = false;
    bool shopHoverMode = false;

    public bool IsGlowing
    {
        get
        {
            return isGlowing;
        }
        set
        {
            isGlowing = value;
            // Every setter reapplies materials at once, including when the value did not change.
            setMat();
        }
    }
    public bool IsSemiTransparent
    {
        get
        {
            return isSemiTransparent;
        }
        set
        {
            isSemiTransparent = value;
            setMat();
        }
    }
    public bool IsForbidden
    {
        get
        {
            return isForbidden;
        }
        set
        {
            isForbidden = value;
            setMat();
        }
    }
    public bool ShopHoverMode
    {
        get
        {
            return shopHoverMode;
        }
        set
        {
            shopHoverMode = value;
            setMat();
        }
    }

    Material semiTransparentMaterial;
    Material forbiddenMaterial;
    Material playerColorMaterial;
    Material glowingMaterial;
    Material shopHoverMaterial;

    List<MatReplacer> mats = new List<MatReplacer>();

    MeshRenderer[] meshesToColor;

    public void SetAllMeshes(MeshRenderer[] allMeshes)
    {
        semiTransparentMaterial = Resources.Load<Material>("Materials/SemiTransparentObstacle");
        if (semiTransparentMaterial == null)
        {
            Debug.LogError("Semi transparent obstacle material not found at: \"Materials/SemiTransparentObstacle\"");
        }
        else
        {
            // Copied so tinting, as SetPlayerColor does to the semi-transparent one, does not
            // change the loaded asset.
            semiTransparentMaterial = new Material(semiTransparentMaterial);
        }

        shopHoverMaterial = Resources.Load<Material>("Materials/ObstacleShopHover");
        if (shopHoverMaterial == null)
        {
            Debug.LogError("Shop Hover obstacle material not found at: \"Materials/ObstacleShopHover\"");
        }
        else
        {
            shopHoverMaterial = new Material(shopHoverMaterial);
        }

        forbiddenMaterial = Resources.Load<Material>("Materials/ObstacleForbiddenZone");
        if (forbiddenMaterial == null)
        {
            Debug.LogError("Forbidden Zone obstacle material not found at: \"Materials/ObstacleForbiddenZone\"");
        }
        else
        {
            forbiddenMaterial = new Material(forbiddenMaterial);
        }

        // Each call appends one entry per slot, so calling it again records every slot a second
        // time.
        foreach (MeshRenderer mr in allMeshes)
        {
            var matsAll = mr.sharedMaterials;
            for (int i = 0; i < matsAll.Length; i++)
            {
                var matRepl = new MatReplacer();
                matRepl.renderer = mr;
                matRepl.orig = matsAll[i];
                matRepl.index = i;

                mats.Add(matRepl);
            }
        }
    }

    public void SetMeshesToColor(MeshRenderer[] meshesToColor)
    {
        this.meshesToColor = meshesToColor;
        // An empty array leaves the player-color and glow materials null, and SetPlayerColor then
        // does nothing. Only the first renderer's material is used as the template.
        if (meshesToColor.Length > 0)
        {
            var origMat = meshesToColor[0].sharedMaterial;
            if (origMat != null)
            {
                playerColorMaterial = new Material(origMat);
                glowingMaterial = new Material(origMat);
            }
        }
    }

    public void SetPlayerColor(Color color)
    {
        if (playerColorMaterial != null)
        {
            playerColorMaterial.color = color;
            glowingMaterial.color = color;
            if (semiTransparentMaterial != null)
            {
                // Same hue as the player color with alpha fixed at 0.17.
                semiTransparentMaterial.color = new Color(color.r, color.g, color.b, 0.17f);
            }

            // 2 to the power 2.1 is about 4.29, so a red of 0.5 gives an emission red of about
            // 2.14, above 1.
            float multiplyBy = Mathf.Pow(2f, 2.1f);
            Color glowColor = new Color(color.r * multiplyBy, color.g * multiplyBy, color.b * multiplyBy);
            glowingMaterial.SetColor("_EmissionColor", glowColor);
            glowingMaterial.EnableKeyword("_EMISSION");

            foreach (MatReplacer mat in mats)
            {
                // Only slot 0 of a colored renderer takes the player color as its restore
                // material. Other slots keep their originals.
                if (mat.index == 0)
                {
                    bool isPartOfPlayerColor = false;
                    foreach (MeshRenderer mr in meshesToColor)
                    {
                        if (mr == mat.renderer)
                        {
                            isPartOfPlayerColor = true;
                            break;
                        }
                    }
                    if (isPartOfPlayerColor)
                    {
                        mat.orig = playerColorMaterial;
                    }
                }
            }
            setMat();
        }
    }

    void setMat()
    {
        Material replacementMat = null;

        // Priority order is forbidden, glowing, semi-transparent, then shop hover. A chosen
        // material that is null (not loaded or never cloned) leaves each slot on its restore
        // material.
        if (IsForbidden)
            replacementMat = forbiddenMaterial;
        else if (IsGlowing)
            replacementMat = glowingMaterial;
        else if (IsSemiTransparent)
            replacementMat = semiTransparentMaterial;
        else if (ShopHoverMode)
            replacementMat = shopHoverMaterial;

        // Entries whose renderer is destroyed are pruned before any renderer is read.
        checkMatsForDestroyedGameobjects();
        foreach (MatReplacer repl in mats)
        {
            var matsAll = repl.renderer.sharedMaterials;
            // Reading sharedMaterials gives an array copy, so the change only takes effect when
            // the array is assigned back.
            matsAll[repl.index] = replacementMat == null ? repl.orig : replacementMat;
            repl.renderer.sharedMaterials = matsAll;
        }
    }

    void checkMatsForDestroyedGameobjects()
    {
        for (int i = 0; i < mats.Count; i++)
        {
            if (mats[i].renderer == null)
            {
                Debug.Log("Removed one MatReplacer from mats, cause renderer was null");
                // The i-- keeps the loop on the entry that moved into this index.
                mats.RemoveAt(i);
                i--;
            }
        }
    }
}
