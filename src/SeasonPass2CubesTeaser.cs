/*
 * Picks two different skins at random from the current season's skin rewards and shows them on two
 * cube slots as a teaser. Start collects the IDs of every SKIN element and draws two without
 * replacement. It then passes them to applySkins, which either swaps the slot's material or hides
 * the slot's renderer and places the skin's own mesh next to it. Nothing happens when there is no
 * current season or it holds fewer than two skins.
 */
using System.Collections.Generic;
using UnityEngine;

public class SeasonPass2CubesTeaser : MonoBehaviour
{
    /// <summary>
    /// Slot 0 shows the first drawn skin and slot 1 the second, so at least two entries are needed
    /// once a season has two skins.
    /// </summary>
    [SerializeField]
    private Transform[] cubeChildTransforms;

    // Start is called before the first frame update
    void Start()
    {
        SeasonData seasonData = SeasonPassElements.Inst.GetCurrentSeason();

        if (seasonData != null)
        {
            List<int> skinIDs = new List<int>();

            //collects all skin IDs of the season
            for (int j = 0; j < seasonData.elements.Length; j++)
            {
                if(seasonData.elements[j].elementType == SeasonPassElementType.SKIN)
                {
                    skinIDs.Add(seasonData.elements[j].id);
                }
            }

            //if there are at least two skins in the season pass
            if(skinIDs.Count >= 2)
            {
                //gets two random skins
                int rndIndex = Random.Range(0, skinIDs.Count);
                int skinID0 = skinIDs[rndIndex];
                // Removing the drawn ID before the second draw keeps the two skins distinct, e.g.
                // IDs {4, 9, 12}: drawing index 1 takes 9, leaving {4, 12} for the second pick.
                skinIDs.RemoveAt(rndIndex);

                rndIndex = Random.Range(0, skinIDs.Count);
                int skinID1 = skinIDs[rndIndex];
                skinIDs.RemoveAt(rndIndex);

                applySkins(skinID0, skinID1);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// The IDs index Skins.Inst.skins directly, so they must be valid positions in that array.
    /// </summary>
    private void applySkins(int skinId0, int skinId1)
    {
        Skin[] skins = new Skin[2];
        skins[0] = Skins.Inst.skins[skinId0];
        skins[1] = Skins.Inst.skins[skinId1];

        for (int i = 0; i < skins.Length; i++)
        {
            // A skin without its own mesh only needs the slot's material swapped, and the cube
            // mesh stays visible.
            if (skins[i].skinMeshPrefab == null)
            {
                cubeChildTransforms[i].GetComponent<MeshRenderer>().sharedMaterial = skins[i].skinMaterial;
            }
            else
            {
                // The cube renderer is hidden so the skin mesh replaces it instead of overlapping
                // it.
                cubeChildTransforms[i].GetComponent<MeshRenderer>().enabled = false;

                // The mesh is parented to the slot's parent, not the slot, and its local transform
                // is reset so it takes the slot parent's position, rotation and scale.
                GameObject skinMesh = GameObject.Instantiate(skins[i].skinMeshPrefab, cubeChildTransforms[i].parent);
                skinMesh.transform.localPosition = Vector3.zero;
                skinMesh.transform.localRotation = Quaternion.identity;
                skinMesh.transform.localScale = Vector3.one;
            }
        }
    }
}
