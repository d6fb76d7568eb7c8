/*
 * Draws one obstacle the player does not own yet by weighted chance, adds it to the inventory and
 * shows a short preview of it that slides along a curve while spinning, then hides its texts and
 * destroys itself. Start makes the draw and builds the preview once, and Update then moves a
 * 0-to-1 progress value until the preview ends. The static possibleDrops builds parallel lists of
 * unowned base IDs, their drop probabilities and running totals. CanNewObstacleBeDropped and
 * DropObstacle both read those lists, so callers can check that a drop exists before spawning this
 * object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class GameEndNewObstacleUnlocked : MonoBehaviour
{
    #region Inspector Fields
    [SerializeField]
    private Transform obstacleParent;
    [SerializeField]
    private TMPro.TextMeshPro textMeshNewObstacle;
    [SerializeField]
    private ElvizoAnim textMeshObstacleDescription;
    [SerializeField]
    private AnimationCurve curveMoveX;
    [SerializeField]
    private float moveSpeed = 1f;
    [SerializeField]
    private float rotationSpeed = 1f;

    [SerializeField]
    private ElvizoAnim showcaseAnim;
    [SerializeField]
    private Transform showcasePosVisible;
    [SerializeField]
    private Transform showcasePosInvisible;

    [SerializeField]
    private float obstacleScale = 0.7f;
    #endregion

    /// <summary>
    /// Set once the slide reaches its end, so the hiding steps in Update run a single time during
    /// the one second before the object is destroyed.
    /// </summary>
    private bool isDestroying = false;
    /// <summary>
    /// Progress of the slide from 0 to 1, used as the input of curveMoveX.
    /// </summary>
    private float s = 0;
    /// <summary>
    /// Start position of obstacleParent; Update adds the curve offset to it, so the offset never
    /// accumulates from frame to frame.
    /// </summary>
    private Vector3 obsParentPos = Vector3.zero;
    public Transform ParentTransform { get; set; }

    private void Start()
    {
        // The obstacle is drawn and marked as owned before the preview is built, and the parent
        // position is stored before Update first moves the parent.
        int obsDrop = DropObstacle();
        obsParentPos = obstacleParent.localPosition;
        Inventory.SetOwnObstacle(obsDrop);
        // The flag key is built from the drawn ID, so each obstacle gets its own upgrade-available
        // entry.
        FileManager.SetValue("obstacle-upgrade-available-" + obsDrop.ToString(), true);

        GameObject newObs = Instantiate(ObstaclesContainer.Inst.GetObstacleByID(obsDrop).prefab, obstacleParent);
        textMeshNewObstacle.text = GenLanguage.Translate("New obstacle unlocked:") + "\n" + GenLanguage.Translate(ObstacleCategories.Inst.GetEvolvableByBaseID(obsDrop).obstacleName);
        textMeshObstacleDescription.GetComponent<TMPro.TextMeshPro>().text = "";
        textMeshObstacleDescription.Text = "";
        textMeshObstacleDescription.Text = GenLanguage.Translate(ObstacleCategories.Inst.GetEvolvableByBaseID(obsDrop).obstacleDescription);
        // Alpha is set to zero and Visible goes false before true, so the heading's ElvizoAnim is
        // shown starting from a hidden, transparent state.
        textMeshNewObstacle.GetComponent<ElvizoAnim>().Alpha = 0;
        textMeshNewObstacle.GetComponent<ElvizoAnim>().Visible = false;
        textMeshNewObstacle.GetComponent<ElvizoAnim>().Visible = true;

        Utils.SetLayerRecursively(newObs, LayerMask.NameToLayer("ElvizoMenuUI"));
        newObs.transform.localPosition = Vector3.zero;
        newObs.transform.localRotation = Quaternion.identity;
        // The spawned model is scaled uniformly, by 0.7 with the default obstacleScale.
        newObs.transform.localScale = new Vector3(1, 1, 1) * obstacleScale;

        // The showcase is placed at the hidden point and then given the visible point as its
        // target, so it moves in from the hidden point.
        showcaseAnim.transform.position = showcasePosInvisible.position;
        showcaseAnim.Position = showcasePosInvisible.position;
        showcaseAnim.Position = showcasePosVisible.position;
    }

    /// <summary>
    /// True when at least one obstacle base ID is not yet owned; the probability lists are ignored
    /// here.
    /// </summary>
    public static bool CanNewObstacleBeDropped()
    {
        (List<int> basicObstacleIDs, List<float> drops, List<float> dropsThreshold) = possibleDrops();
        return basicObstacleIDs.Count > 0;
    }

    /// <summary>
    /// Walks every obstacle of every category and keeps only the unowned base IDs. Each kept ID
    /// gets its probability and a running total of all kept probabilities so far. Example: unowned
    /// probabilities 0.2, 0.5 and 0.3 give thresholds 0.2, 0.7 and 1.0. A base ID listed in two
    /// categories appears twice and so is weighted twice.
    /// </summary>
    private static (List<int> basicObstacleIDs, List<float> drops, List<float> dropsThreshold) possibleDrops()
    {
        List<int> basicObstacleIDs = new List<int>();
        List<float> drops = new List<float>();
        List<float> dropsThreshold = new List<float>();

        for (int i = 0; i < ObstacleCategories.Inst.categories.Length; i++)
        {
            for (int j = 0; j < ObstacleCategories.Inst.categories[i].obstacles.Length; j++)
            {
                int basicObsID = ObstacleCategories.Inst.categories[i].obstacles[j].basicObstacle;
                if (!Inventory.OwnsObstacle(basicObsID))
                {
                    basicObstacleIDs.Add(basicObsID);
                    drops.Add(ObstacleCategories.Inst.categories[i].obstacles[j].dropProbability);
                    if (dropsThreshold.Count == 0)
                    {
                        dropsThreshold.Add(ObstacleCategories.Inst.categories[i].obstacles[j].dropProbability);
                    }
                    else
                    {
                        dropsThreshold.Add(dropsThreshold[dropsThreshold.Count - 1] + ObstacleCategories.Inst.categories[i].obstacles[j].dropProbability);
                    }
                }
            }
        }

        return (basicObstacleIDs, drops, dropsThreshold);
    }

    /// <summary>
    /// Returns -1 when every obstacle is owned. Otherwise it picks a number in the range from 0 to
    /// the last threshold and returns the first entry whose interval from the previous threshold to
    /// its own threshold contains it. With thresholds 0.2, 0.7 and 1.0, a pick of 0.65 returns the
    /// second ID. A pick of exactly 0.2 returns the first ID, because the bounds are inclusive and
    /// the loop stops at the first match.
    /// </summary>
    public static int DropObstacle()
    {
        (List<int> basicObstacleIDs, List<float> drops, List<float> dropsThreshold) = possibleDrops();

        if (dropsThreshold.Count > 0)
        {
            float dropSelect = UnityEngine.Random.Range(0f, dropsThreshold[dropsThreshold.Count - 1]);

            int basicObsID = -1;
            for (int i = 0; i < dropsThreshold.Count; i++)
            {
                float lower = 0;
                if(i > 0)
                {
                    lower = dropsThreshold[i-1];
                }
                float upper = dropsThreshold[i];

                if(lower <= dropSelect && upper >= dropSelect)
                {
                    basicObsID = basicObstacleIDs[i];
                    break;
                }
            }

            // If no interval contained the pick, an error is logged and the first unowned ID is
            // used instead.
            if(basicObsID == -1)
            {
                if (basicObstacleIDs.Count > 0)
                {
                    Debug.LogError("Didn't find a base id and took the first of the array");
                    basicObsID = basicObstacleIDs[0];
                }
            }
            
            return basicObsID;
        }

        return -1;
    }

    /// <summary>
    /// Sets the layer on the object itself and hands each non-null child to
    /// Utils.SetLayerRecursively; a null object is ignored.
    /// </summary>
    public static void SetLayerRecursively(GameObject obj, int newLayer)
    {
        if (null == obj)
        {
            return;
        }

        obj.layer = newLayer;

        foreach (Transform child in obj.transform)
        {
            if (null == child)
            {
                continue;
            }
            Utils.SetLayerRecursively(child.gameObject, newLayer);
        }
    }

    private void Update()
    {
        if (!isDestroying)
        {
            // With a moveSpeed of 1 the slide takes one second; 0.5 makes it take two. The clamp
            // holds the curve input inside the range 0 to 1.
            s += Time.deltaTime * moveSpeed;
            s = Mathf.Clamp(s, 0, 1);
            obstacleParent.localPosition = new Vector3(curveMoveX.Evaluate(s), 0, 0) + obsParentPos;
            // The preview turns by rotationSpeed degrees per second around its own Y axis.
            obstacleParent.Rotate(0, rotationSpeed * Time.deltaTime, 0, Space.Self);

            // At the end of the slide the showcase moves back to the hidden point and the texts
            // are hidden. The object is destroyed one second later.
            if (s >= 1)
            {
                isDestroying = true;
                showcaseAnim.Position = showcasePosInvisible.position;
                Debug.Log("Destroy self obstacle preview new");
                textMeshNewObstacle.GetComponent<ElvizoAnim>().Visible = false;
                textMeshObstacleDescription.Text = "";
                Destroy(gameObject, 1);
            }
        }
    }
}
