/*
 * Shows one level of the season pass as up to five reward previews on podests, with glowing
 * podests and connecting lines that track progress. init runs once, on Start or on the first
 * SeasonPassPoints set, and creates a preview for each element in this level's slice of the
 * season, so Level must be assigned before either happens. Setting SeasonPassPoints turns the
 * global progress into a progress local to this level. It then unlocks previews, switches podest
 * materials between MaterialGlow and MaterialNotGlow, feeds each SeasonPassConLines and records
 * the tip of the growing line in MovingEndPos. Progress is measured in levels: each level is worth
 * 1.0 and each of its five elements 0.2.
 */
using System.Collections.Generic;
using UnityEngine;

public class SeasonPassFivePanel : MonoBehaviour
{
    [Header("References")]
    [SerializeField]
    private Transform[] podests;

    /// <summary>
    /// Renderers of podest k glow once local progress reaches (k + 1) × 0.2, so podest0 lights at
    /// 0.2 and podest4 at 1.0.
    /// </summary>
    [SerializeField]
    private MeshRenderer[] podest0;
    [SerializeField]
    private MeshRenderer[] podest1;
    [SerializeField]
    private MeshRenderer[] podest2;
    [SerializeField]
    private MeshRenderer[] podest3;
    [SerializeField]
    private MeshRenderer[] podest4;

    /// <summary>
    /// Line i is driven so that it grows while local progress runs from i × 0.2 to (i + 1) × 0.2.
    /// </summary>
    [SerializeField]
    private SeasonPassConLines[] conLines;

    [Header("Prefabs"), Space]
    [SerializeField]
    private GameObject prefabSkinElement;
    [SerializeField]
    private GameObject prefabHornElement;
    [SerializeField]
    private GameObject prefabPlayerExpElement;
    [SerializeField]
    private GameObject prefabObstacleExpElement;
    [SerializeField]
    private GameObject prefabLootboxElement;
    [SerializeField]
    private GameObject prefabEmoteElement;

    /// <summary>
    /// Guards init so previews are created only once, even though both Start and the
    /// SeasonPassPoints setter call it.
    /// </summary>
    private bool inited = false;

    private int level;
    private float seasonPassPoints;

    /// <summary>
    /// Previews in the same order as the level's elements, so position i matches the i-th element
    /// of this level and the i-th unlock threshold.
    /// </summary>
    private List<SeasonPassPrevEl> instElements = new List<SeasonPassPrevEl>();

    private void init()
    {
        if(inited == false)
        {
            inited = true;

            SeasonData currentSeason = SeasonPassElements.Inst.GetCurrentSeason();

            // Level 2 covers season elements 10 to 14; the Min keeps a shorter last level, e.g. 12
            // elements give elements 10 and 11 only.
            int startIndex = Level * 5;
            for (int i = startIndex; i < Mathf.Min(currentSeason.elements.Length, startIndex + 5); i++)
            {
				GameObject element = null;
                // The element type is compared with the type set on each prefab's
                // SeasonPassPrevEl, and the first prefab that matches is used.
                if (currentSeason.elements[i].elementType == prefabSkinElement.GetComponent<SeasonPassPrevEl>().elementType)
                {
					// Element i lands on podest i - startIndex, i.e. 0 to 4 within this panel.
					element = Instantiate(prefabSkinElement, podests[i - startIndex]);
                }
                else if (currentSeason.elements[i].elementType == prefabHornElement.GetComponent<SeasonPassPrevEl>().elementType)
                {
					element = Instantiate(prefabHornElement, podests[i - startIndex]);
                }
                else if (currentSeason.elements[i].elementType == prefabPlayerExpElement.GetComponent<SeasonPassPrevEl>().elementType)
                {
					element = Instantiate(prefabPlayerExpElement, podests[i - startIndex]);
                }
                else if (currentSeason.elements[i].elementType == prefabObstacleExpElement.GetComponent<SeasonPassPrevEl>().elementType)
                {
					element = Instantiate(prefabObstacleExpElement, podests[i - startIndex]);
                }
                else if (currentSeason.elements[i].elementType == prefabLootboxElement.GetComponent<SeasonPassPrevEl>().elementType)
                {
					element = Instantiate(prefabLootboxElement, podests[i - startIndex]);
                }
                else if (currentSeason.elements[i].elementType == prefabEmoteElement.GetComponent<SeasonPassPrevEl>().elementType)
                {
					element = Instantiate(prefabEmoteElement, podests[i - startIndex]);
                }

				// Resetting the local transform makes the preview sit exactly on its podest.
				element.transform.localPosition = Vector3.zero;
				element.transform.localRotation = Quaternion.identity;
				element.transform.localScale = new Vector3(1, 1, 1);

				SeasonPassPrevEl seasonPassPrevEl = element.GetComponent<SeasonPassPrevEl>();

				// The global element index is passed, not the position within the panel.
				seasonPassPrevEl.ApplyElement(currentSeason.elements[i], i);
                instElements.Add(seasonPassPrevEl);
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        init();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Both materials are assigned by the owning panel and must be set before SeasonPassPoints,
    /// because the setter assigns them to every podest renderer.
    /// </summary>
    public Material MaterialGlow { get; set; }
    public Material MaterialNotGlow { get; set; }

    /// <summary>
    /// Changing Level after init has run does not rebuild the previews, but it still shifts the
    /// local progress computed by the SeasonPassPoints setter.
    /// </summary>
    public int Level
    {
        get
        {
            return level;
        }
        set
        {
            level = value;
        }
    }

    public float SeasonPassPoints
    {
        get
        {
            return seasonPassPoints;
        }
        set
        {
			// init comes first, so previews exist before being unlocked even when points are set
			// before Start.
			init();

			seasonPassPoints = value;

            // Global points 2.5 on level 2 give sL = 0.5; earlier levels see sL above 1 and later
            // levels see negative values.
            float sL = seasonPassPoints - level;
            for (int i = 0; i < instElements.Count; i++)
            {
                // With sL = 0.5, previews 0 and 1 unlock (thresholds 0.2 and 0.4) but preview 2
                // needs 0.6; nothing here sets IsUnlocked back to false.
                if(sL >= i * 0.2f + 0.2f)
                {
                    instElements[i].IsUnlocked = true;
                }
            }

            for (int i = 0; i < podest0.Length; i++)
            {
                if (sL >= 0.2f)
                {
                    podest0[i].sharedMaterial = MaterialGlow;
                } else
                {
                    podest0[i].sharedMaterial = MaterialNotGlow;
                }
            }
            for (int i = 0; i < podest1.Length; i++)
            {
                if (sL >= 0.4f)
                {
                    podest1[i].sharedMaterial = MaterialGlow;
                }
                else
                {
                    podest1[i].sharedMaterial = MaterialNotGlow;
                }
            }
            for (int i = 0; i < podest2.Length; i++)
            {
                if (sL >= 0.6f)
                {
                    podest2[i].sharedMaterial = MaterialGlow;
                }
                else
                {
                    podest2[i].sharedMaterial = MaterialNotGlow;
                }
            }
            for (int i = 0; i < podest3.Length; i++)
            {
                if (sL >= 0.8f)
                {
                    podest3[i].sharedMaterial = MaterialGlow;
                }
                else
                {
                    podest3[i].sharedMaterial = MaterialNotGlow;
                }
            }
            for (int i = 0; i < podest4.Length; i++)
            {
                if (sL >= 1f)
                {
                    podest4[i].sharedMaterial = MaterialGlow;
                }
                else
                {
                    podest4[i].sharedMaterial = MaterialNotGlow;
                }
            }

            for (int i = 0; i < conLines.Length; i++)
            {
				float sLShift = sL * 5f - i;
                conLines[i].S = sLShift;

                // If several lines report a tip, the last one wins; if none does, MovingEndPos
                // keeps its previous value.
                if(conLines[i].ProvidesWorldPos)
                {
                    MovingEndPos = conLines[i].WorldPosEnd;
                }
            }
        }
    }

    public Vector3 MovingEndPos { get; protected set; }
}
