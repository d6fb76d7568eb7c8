/*
 * Animates one reward bar in the end-of-game list: after a delay it scales into view, counts from
 * beginVal to endVal over numberAnimTime, then scrolls the list. Show arms the state and Update
 * drives it frame by frame, so ScrollView must be set before the count ends. Show also checks
 * whether the credits this bar adds make a further obstacle of its evolution line affordable. If
 * so, it stores a flag through FileManager and reveals an upgrade marker when counting starts.
 */
using UnityEngine;
using TMPro;

public class GameEndRewardBar : MonoBehaviour
{
    #region Inspector Variables

    [Header("Settings")]
    [SerializeField] private string preText = "";
    [SerializeField] private string postText = "";
    [SerializeField] private float numberAnimTime = 1f;
    [SerializeField] private float preScaleTime = 0.3f;

    [Space]
    [Header("References")]
    [SerializeField] private TextMeshPro textMesh;
    [SerializeField] private TextMeshPro textMeshObstacle;
    [SerializeField] private ElvizoAnim animScaleUp;
    [SerializeField] private ElvizoAnim animUpgradeAvailable;
    [SerializeField] private MeshRenderer meshRenderer;

    #endregion

    #region Member Variables

    /// <summary>
    /// Seconds left before counting; the same countdown triggers the scale-up once it drops under
    /// preScaleTime.
    /// </summary>
    private float waitTime = 0f;

    /// <summary>
    /// Count progress from 0 to 1.
    /// </summary>
    private float animS = 0f;
    private bool isAnimating = false;

    private bool showUpgradeAvailable = false;
    private int beginVal = 0;
    private int endVal = 0;

    private string obstacleName = "";

    private int selfIndex;
    #endregion

    #region Properties

    public string ObstacleName
    {
        get
        {
            return obstacleName;
        }
        set
        {
            obstacleName = value;
            textMeshObstacle.text = obstacleName;
        }
    }

    public ElvizoMenuScrollview ScrollView { get; set; }

    #endregion

    void Start()
    {
        meshRenderer.enabled = false;
    }

    void Update()
    {
        if (waitTime > 0f)
        {
            waitTime -= Time.deltaTime;

            // Dropping below preScaleTime fires once, while the bar is still hidden, and starts the
            // scale-up, so the bar appears up to preScaleTime seconds before counting begins.
            if (!meshRenderer.enabled && waitTime < preScaleTime)
            {
                textMesh.text = preText + beginVal.ToString() + postText;
                animScaleUp.Scale = new Vector3(1f, 1f, 1f);
                meshRenderer.enabled = true;
            }

            if (waitTime <= 0f)
            {
                isAnimating = true;

                if (showUpgradeAvailable)
                {
                    animUpgradeAvailable.Visible = true;
                }
            }
        }

        if (isAnimating)
        {
            animS += Time.deltaTime / numberAnimTime;
            animS = Mathf.Clamp(animS, 0f, 1f);

            // Example: begin 10, end 50 and animS 0.5 give 10 + 20 = 30; the cast truncates, so
            // the end value shows only once animS reaches 1.
            int currentVal = beginVal + (int) ((endVal - beginVal) * animS);
            textMesh.text = preText + currentVal.ToString() + postText;

            if (animS >= 1f)
            {
                // Scrolls so the bar sits a few rows below the top: index 5 scrolls to 2, while
                // indices 0 to 3 scroll to 0.
                ScrollView.ScrollToIndex(Mathf.Max(0, selfIndex - 3));
                isAnimating = false;
            }
        }
    }

    /// <summary>
    /// Hides the upgrade marker and shows a zero count without touching the timers, so a pending
    /// Show still plays out.
    /// </summary>
    public void ResetStuff()
    {
        animUpgradeAvailable.Alpha = 0f;
        animUpgradeAvailable.Visible = false;

        textMesh.text = preText + "0" + postText;
    }

    public void Show(int creditsTotalBefore, int beginVal, int endVal, float delay, int baseObstacleID, int index)
    {
        selfIndex = index;

        meshRenderer.enabled = false;
        // Collapses the bar to zero width both directly and as the animation target, so it does
        // not grow back before Update sets a full-width target.
        animScaleUp.transform.localScale = new Vector3(0f, 1f, 1f);
        animScaleUp.Scale = new Vector3(0f, 1f, 1f);

        waitTime = delay;

        animUpgradeAvailable.Alpha = 0f;
        animUpgradeAvailable.Visible = false;

        this.beginVal = beginVal;
        this.endVal = endVal;
        animS = 0f;
        isAnimating = false;

        // Compares the credits before the game with those after adding endVal. For example, 100
        // and 150 flag an obstacle costing 120, but not one costing 100 or 160.
        showUpgradeAvailable = isOneMoreAffordable(creditsTotalBefore, creditsTotalBefore + endVal, baseObstacleID);
        if (showUpgradeAvailable)
        {
            FileManager.SetValue("obstacle-upgrade-available-" + baseObstacleID.ToString(), true);
        }
    }

    /// <summary>
    /// For each evolution rod only the first obstacle not yet owned is checked, because the inner
    /// loop stops there. The result is true if any such obstacle's cost lies above begin and at
    /// most end.
    /// </summary>
    private bool isOneMoreAffordable(int begin, int end, int baseObstacleID)
    {
        EvolvableObstacle evolvable = ObstacleCategories.Inst.GetEvolvableByBaseID(baseObstacleID);
        for (int i = 0; i < evolvable.evolutionRods.Length; i++)
        {
            for (int k = 0; k < evolvable.evolutionRods[i].obstacles.Length; k++)
            {
                if (!Inventory.OwnsObstacle(evolvable.evolutionRods[i].obstacles[k]))
                {
                    if (ObstaclesContainer.Inst.GetObstacleByID(evolvable.evolutionRods[i].obstacles[k]).moneyCost > begin && ObstaclesContainer.Inst.GetObstacleByID(evolvable.evolutionRods[i].obstacles[k]).moneyCost <= end)
                    {
                        return true;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        return false;
    }
}
