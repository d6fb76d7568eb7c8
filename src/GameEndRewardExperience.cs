/*
 * Animates the experience bar and level text at game end. Show sets the starting XP, level and bar
 * fill at once and schedules counting after a delay. Update then moves the XP from the start to
 * the end value over animationTime, refreshing the bar and text each frame. A frame that reaches a
 * higher level plays a sound, pops the level text along animLevelText and may drop a new-obstacle
 * prefab. IsAnimating lets callers wait until the count is done.
 */
using UnityEngine;
using TMPro;

public class GameEndRewardExperience : MonoBehaviour
{
    #region Inspector Variables

    [Header("Prefabs")]
    [SerializeField] private GameObject newObstacleUnlockedPrefab;

    [Space]
    [Header("References")]
    [SerializeField] private Transform scaleTrans;
    [SerializeField] private TextMeshPro textMeshExp;
    [SerializeField] private TextMeshPro textMeshLevel;
    [SerializeField] private Transform textMeshLevelScaleTransform;
    [SerializeField] private AnimationCurve animLevelText;
    [SerializeField] private Transform newObstacleParentTransform;

    [SerializeField] private float animationTime = 4f;
    [SerializeField] private string textPre = "XP: ";
    [SerializeField] private string textPreLevel = "Level: ";
    [SerializeField] private float levelTextAnimTime = 1f;

    #endregion

    #region Member Variables

    private float showIn = 0f;
    private bool isAnimating = false;

    private float s = 0f;

    private bool animatingLevelText = false;
    private float levelTextS = 0f;

    private int curLevel = 0;

    private int from = 0;
    private int to = 0;

    #endregion

    #region Properties

    public bool IsAnimating
    {
        get
        {
            return isAnimating;
        }
    }

    #endregion

    void Start()
    {
        // The prefix becomes its translation followed by ": ".
        textPreLevel = GenLanguage.Translate(textPreLevel) + ": ";
    }

    void Update()
    {

        if (showIn > 0f)
        {
            showIn -= Time.deltaTime;
            if (showIn <= 0f)
            {
                isAnimating = true;
                s = 0f;
            }
        }

        // XP
        if (isAnimating)
        {
            int previousLevel = curLevel;
            s += Time.deltaTime / animationTime;
            s = Mathf.Clamp(s, 0f, 1f);

            // Adding 0.4 before truncating rounds fractions of 0.6 or more upwards: from 100 to
            // 200, s 0.996 gives 199.6 + 0.4 and shows 200, while s 0.5 gives 150.
            int amount = (int) (from + (to - from) * s + 0.4f);
            curLevel = PlayerExperience.GetExpLevel(amount);

            scaleTrans.localScale = new Vector3(PlayerExperience.GetProgress(amount), 1f, 1f);
            textMeshExp.text = textPre + amount.ToString();

            // If one frame jumps several levels, that frame gives only one sound, one pop and one
            // drop check.
            if (previousLevel < curLevel)
            {
                AudioManager.Play("Experience_LevelUp");
                textMeshLevel.text = textPreLevel + curLevel.ToString();
                animatingLevelText = true;
                levelTextS = 0f;

                if (GameEndNewObstacleUnlocked.CanNewObstacleBeDropped())
                {
                    GameObject newObstacle = Instantiate(newObstacleUnlockedPrefab, newObstacleParentTransform);
                    newObstacle.transform.localPosition = Vector3.zero;
                    newObstacle.transform.localRotation = Quaternion.identity;
                }
            }

            if (s >= 1f)
            {
                isAnimating = false;
            }
        }

        if (animatingLevelText)
        {
            levelTextS += Time.deltaTime / levelTextAnimTime;
            levelTextS = Mathf.Clamp(levelTextS, 0f, 1f);

            // The curve's value scales the level text uniformly; after the last step the scale is
            // forced back to 1.
            textMeshLevelScaleTransform.localScale = new Vector3(1f, 1f, 1f) * animLevelText.Evaluate(levelTextS);

            if (levelTextS >= 1f)
            {
                textMeshLevelScaleTransform.localScale = new Vector3(1f, 1f, 1f);
                animatingLevelText = false;
            }
        }
    }

    public void Show(int fromExp, int toExp, float delay)
    {
        showIn = delay;
        from = fromExp;
        to = toExp;

        // curLevel starts at the level of the starting XP, so only levels gained during counting
        // trigger a level-up.
        curLevel = PlayerExperience.GetExpLevel(from);

        textMeshExp.text = textPre + from.ToString();
        textMeshLevel.text = textPreLevel + curLevel.ToString();
        scaleTrans.localScale = new Vector3(PlayerExperience.GetProgress(fromExp), 1f, 1f);
    }
}
