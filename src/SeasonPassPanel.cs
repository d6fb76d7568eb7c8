/*
 * Builds and drives the season pass screen: on Start it resets the stored progress when the season
 * has changed, creates one SeasonPassFivePanel per level inside the scroll view and shows them at
 * the old point total. RefreshAnimations, called automatically in the "Game" scene, hands the
 * newly earned rewards to the inventory through dropUnlockedItems and DropElement after a delay.
 * It then commits the new points as old and starts an animation. Update runs that animation by
 * feeding an eased value from the old to the new total to every panel, scrolling to each level
 * reached and moving a particle trail to the growing line's tip. Inventory fields hold the
 * progress and the high-water marks of dropped rewards between calls.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using System;

public class SeasonPassPanel : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField]
    private Material lineGlow;
    [SerializeField]
    private Material lineNotGlow;
    /// <summary>
    /// Evaluated on animS in 0..1 to ease the fill animation; animTime is the duration in seconds.
    /// </summary>
    [SerializeField]
    private AnimationCurve animationCurve;
    [SerializeField]
    private float animTime = 1f;

    [Header("References"), Space]
    [SerializeField]
    private ElvizoMenuScrollview scrollView;
    [SerializeField]
    private TextMeshPro textMeshLevel;
    [SerializeField]
    private Transform particleSystemTrailEnd;
    [SerializeField]
    private GameObject buttonBuyPassObject;
    [SerializeField]
    private GameObject cubePassOwnedObject;
    [SerializeField]
    private GameObject cubePassItchIOObject;
    [SerializeField]
    private TextMeshPro textMeshTimeRemaining;
    [SerializeField]
    private TextMeshPro textMeshBuyCubePass;

    [Header("Prefabs"), Space]
    [SerializeField]
    private GameObject prefabFivePanel;
    [SerializeField]
    private GameObject prefabUnlockAnim;

    [Header("Debug"), Space]
    [SerializeField]
    private float seasonPassPoints;

    public GameEndRewards GameEndRewards { get; set; }

    /// <summary>
    /// Index i holds the panel of level i.
    /// </summary>
    private List<SeasonPassFivePanel> instFivePanels = new List<SeasonPassFivePanel>();

    private ParticleSystem particleSystem;
    /// <summary>
    /// Normalised animation progress, from 0 at start to 1 when finished.
    /// </summary>
    private float animS;
    private bool isAnimating = false;
    private int oldSelectedLevel;
    /// <summary>
    /// Point total the current animation starts from, captured before the inventory's old value is
    /// overwritten.
    /// </summary>
    private float oldSeasonPassPoints;
    private int amountOfLevels;
    private MainMenuHornList hornList;
    private MainMenuSkinList skinList;
    private MainMenuExpDisplay expPanel;
    private MainMenuLootboxes mainMenuLootboxes;

    // Start is called before the first frame update
    void Start()
    {
        cubePassItchIOObject.SetActive(false);

        particleSystem = particleSystemTrailEnd.GetComponentInChildren<ParticleSystem>();
        // The trail particles stay off until an animation plays.
        particleSystem.Stop();

        hornList = FindObjectOfType<MainMenuHornList>();
        skinList = FindObjectOfType<MainMenuSkinList>();
        expPanel = FindObjectOfType<MainMenuExpDisplay>();
        mainMenuLootboxes = FindObjectOfType<MainMenuLootboxes>();

        SeasonData currentSeason = SeasonPassElements.Inst.GetCurrentSeason();

        int daysRemaining = currentSeason.DaysRemaining;
        if (daysRemaining > 0)
        {
            textMeshTimeRemaining.text = daysRemaining.ToString() + GenLanguage.Translate(" days remaining");
        } else
        {
            textMeshTimeRemaining.text = GenLanguage.Translate("Last day");
        }

        // A new season clears ownership of the pass and all progress; -1 as a dropped-until mark
        // means no element has dropped yet, so element 0 still qualifies.
        if (Inventory.CurrentSeason != currentSeason.seasonName)
        {
            Inventory.SeasonPassDroppedUntilIndex = -1;
            Inventory.SeasonPassLootboxesDroppedUntilIndex = -1;
            Inventory.HasSeasonPass = false;
            Inventory.CurrentSeason = currentSeason.seasonName;
            Inventory.SeasonPassPointsOld = 0;
            Inventory.SeasonPassPoints = 0;
        }

        buttonBuyPassObject.SetActive(!Inventory.HasSeasonPass);
        cubePassOwnedObject.SetActive(Inventory.HasSeasonPass);

        // Rounds up to whole levels of five, e.g. 12 elements give (12 + 4) / 5 = 3 levels.
        amountOfLevels = (currentSeason.elements.Length + 4) / 5;
        for (int i = 0; i < amountOfLevels; i++)
        {
            GameObject inst = Instantiate(prefabFivePanel, scrollView.transform);
            scrollView.AddElement(inst.transform);
            SeasonPassFivePanel seasonPassFivePanel = inst.GetComponent<SeasonPassFivePanel>();
            seasonPassFivePanel.MaterialGlow = lineGlow;
            seasonPassFivePanel.MaterialNotGlow = lineNotGlow;
            seasonPassFivePanel.Level = i;
            // Panels start at the old total so the animation can grow them from there to the new
            // one.
            seasonPassFivePanel.SeasonPassPoints = Inventory.SeasonPassPointsOld;
            instFivePanels.Add(seasonPassFivePanel);
        }

        // Points count in levels, so their integer part is the level to show, e.g. 2.7 scrolls to
        // level index 2.
        scrollView.ScrollToIndex((int)Inventory.SeasonPassPointsOld);

        // oldSelectedLevel is still 0 here, so the label reads level 1 until the scroll view
        // reports another index.
        textMeshLevel.text = GenLanguage.Translate("Level") + " " + (oldSelectedLevel + 1).ToString() + "/" + amountOfLevels.ToString();

        // In other scenes the animation starts only when RefreshAnimations is called from outside.
        if (SceneManager.GetActiveScene().name == "Game")
        {
            RefreshAnimations(0.1f);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isAnimating)
        {
			int foldS = 0;
			int fnewS = 0;

			float seasonPassPoints = Inventory.SeasonPassPoints;

			// Evaluated before animS advances, so this is the previous frame's value; foldS takes
			// its level.
			float lerpSeasonPassPointsOld = Vector2.Lerp(new Vector2(oldSeasonPassPoints, 0f), new Vector2(seasonPassPoints, 0f), animationCurve.Evaluate(animS)).x;

            animS += Time.deltaTime / animTime;
            animS = Mathf.Clamp(animS, 0f, 1f);

			foldS = (int)lerpSeasonPassPointsOld;

			// Every panel gets the same global value and works out its own local progress from it.
			float lerp = Vector2.Lerp(new Vector2(oldSeasonPassPoints, 0f), new Vector2(seasonPassPoints, 0f), animationCurve.Evaluate(animS)).x;

            for (int i = 0; i < instFivePanels.Count; i++)
            {
                instFivePanels[i].SeasonPassPoints = lerp;
            }

			fnewS = (int)lerp;

			// Scrolls only when a level boundary is crossed this frame, e.g. going from 1.98 to
			// 2.03 scrolls to level 2.
			if(fnewS > foldS)
			{
				scrollView.ScrollToIndex(fnewS);
			}

			// At a total that is a whole number equal to the level count, e.g. 3.0 with 3 levels,
			// fnewS has no panel, so the trail keeps its position.
			if (fnewS < instFivePanels.Count)
			{
				particleSystemTrailEnd.position = instFivePanels[fnewS].MovingEndPos;
			}

			if (animS >= 1)
            {
                AudioManager.Stop("EarnSeasonExp", 0.1f);

                particleSystem.Stop();
                isAnimating = false;
            }
        }

        // Also catches scrolling by the user, so the label follows whatever level is selected.
        if (oldSelectedLevel != scrollView.CurrentScrollIndex)
        {
            oldSelectedLevel = scrollView.CurrentScrollIndex;

            textMeshLevel.text = GenLanguage.Translate("Level") + " " + (oldSelectedLevel + 1).ToString() + "/" + amountOfLevels.ToString();
        }

    }

    /// <summary>
    /// The buy and owned objects update at once; the drops and animation run delay seconds later.
    /// Invoke finds the target by its name string, so renaming refreshAnimations stops it from
    /// running.
    /// </summary>
    public void RefreshAnimations(float delay)
    {
        buttonBuyPassObject.SetActive(!Inventory.HasSeasonPass);
        cubePassOwnedObject.SetActive(Inventory.HasSeasonPass);

        Invoke("refreshAnimations", delay);
    }

	private void refreshAnimations()
	{
		// Drops run before the old total is overwritten, using the unchanged inventory values.
		dropUnlockedItems(Inventory.SeasonPassPointsOld, Inventory.SeasonPassPoints);

		oldSeasonPassPoints = Inventory.SeasonPassPointsOld;

		// Committing the new total as old means a later call neither animates nor drops the same
		// gain again.
		Inventory.SeasonPassPointsOld = Inventory.SeasonPassPoints;

		// Gains below 0.001 are ignored, so no sound or animation plays for a negligible change.
		if (Inventory.SeasonPassPoints - oldSeasonPassPoints >= 0.001f)
		{
			AudioManager.Play("EarnSeasonExp");

			isAnimating = true;
			animS = 0;
			particleSystem.Play();
		}
	}

	private void dropUnlockedItems(float pointsFrom, float pointsTo)
    {
        SeasonData currentSeason = SeasonPassElements.Inst.GetCurrentSeason();

        float sL = pointsTo;

        // The number of elements fully reached, e.g. 1.4 points gives 7, so elements 0 to 6
        // qualify.
        int elementIndex = (int)(sL * 5);

        // Non-lootbox rewards drop only for pass owners; lootboxes are handled below for everyone,
        // each with its own high-water mark.
        if(Inventory.HasSeasonPass)
        {
            for (int i = 0; i < currentSeason.elements.Length; i++)
            {
                //if element is not lootbox and element index is lower than the scrollbars "points" end reached
                if (currentSeason.elements[i].elementType != SeasonPassElementType.LOOTBOX && i < elementIndex && Inventory.SeasonPassDroppedUntilIndex < i)
                {
                    // The mark is stored before dropping and only ever rises, so each element
                    // drops at most once across calls and sessions that share this inventory.
                    Inventory.SeasonPassDroppedUntilIndex = i;
                    DropElement(currentSeason.elements[i], i);
                }
            }
        }

        for (int i = 0; i < currentSeason.elements.Length; i++)
        {
            //if element is lootbox and element index is lower than the scrollbars "points" end reached
            if (currentSeason.elements[i].elementType == SeasonPassElementType.LOOTBOX && i < elementIndex && Inventory.SeasonPassLootboxesDroppedUntilIndex < i)
            {
                Inventory.SeasonPassLootboxesDroppedUntilIndex = i;
                DropElement(currentSeason.elements[i], i);
            }
        }
    }

    /// <summary>
    /// Any unlock animation already present is reused and the element is appended to it. Each
    /// branch adds exactly one ObstacleIDDropped entry, 0 unless it is an obstacle reward, so that
    /// list stays parallel to SeasonPassDropElement.
    /// </summary>
    public void DropElement(SeasonPassDropElement element, int elementIndex, string titleText = "")
    {
        GameObject inst = null;

        if (FindObjectOfType<SeasonPassUnlockAnim>() == null)
        {
            inst = Instantiate(prefabUnlockAnim);
        } else
        {
            inst = FindObjectOfType<SeasonPassUnlockAnim>().gameObject;
        }

        Camera usedCamera = null;
        // When shown as end-of-game rewards, the unlock animation uses the camera under the local
        // player's GUI instead of the first camera found.
        if (GameEndRewards != null)
        {
            usedCamera = FindObjectOfType<SplitscreenManager>().GetPlayerGUI(Network.OwnID).transform.parent.GetComponentInChildren<ElvizoMenuRaycaster>().GetComponent<Camera>();
        } else
        {
            usedCamera = FindObjectOfType<Camera>();
        }

        inst.GetComponentInChildren<SeasonPassUnlockAnim>().TitleText = titleText;
        inst.GetComponentInChildren<SeasonPassUnlockAnim>().Camera = usedCamera;
        inst.GetComponentInChildren<SeasonPassUnlockAnim>().SeasonPassDropElement.Add(element);

        if (element.elementType == SeasonPassElementType.HORN)
        {
            Inventory.SetHornOwned(element.id);
            if (hornList != null)
            {
                // The horn list is switched to tab 0 before refreshing; emotes below use tab 1 of
                // the same list.
                hornList.TabClicked(0);
                hornList.RefreshPanel(element.id);
            }

            inst.GetComponentInChildren<SeasonPassUnlockAnim>().ObstacleIDDropped.Add(0);
        }
        else if(element.elementType == SeasonPassElementType.SKIN)
        {
            Inventory.SetSkinOwned(element.id);
            // The skin list is looked up again here instead of using the one cached at Start.
            skinList = FindObjectOfType<MainMenuSkinList>();
            if (skinList != null)
            {
                skinList.RefreshPanel(element.id);
            }

            inst.GetComponentInChildren<SeasonPassUnlockAnim>().ObstacleIDDropped.Add(0);
        }
        else if (element.elementType == SeasonPassElementType.EMOTE)
        {
            Inventory.SetEmoteOwned(element.id);
            if (hornList != null)
            {
                hornList.TabClicked(1);
                hornList.RefreshPanel(element.id);
            }

            inst.GetComponentInChildren<SeasonPassUnlockAnim>().ObstacleIDDropped.Add(0);
        }
        else if (element.elementType == SeasonPassElementType.PLAYER_EXP)
        {
            Inventory.Experience += element.amount;
            if (expPanel != null)
            {
                expPanel.RefreshExp();
            }

            inst.GetComponentInChildren<SeasonPassUnlockAnim>().ObstacleIDDropped.Add(0);
        }
        else if (element.elementType == SeasonPassElementType.OBSTACLE_EXP)
        {
            // Gathers the basic obstacle of every evolvable obstacle the player owns; one of them
            // receives the experience.
            List<int> obstacleIDs = new List<int>();

            for (int j = 0; j < ObstacleCategories.Inst.categories.Length; j++)
            {
                for (int k = 0; k < ObstacleCategories.Inst.categories[j].obstacles.Length; k++)
                {
                    EvolvableObstacle obstacle = ObstacleCategories.Inst.categories[j].obstacles[k];
                    if (Inventory.OwnsObstacle(obstacle.basicObstacle))
                    {
                        obstacleIDs.Add(obstacle.basicObstacle);
                    }
                }
            }

            //BasicObstacles
            int randIndex = obstacleIDs[UnityEngine.Random.Range(0, obstacleIDs.Count)];
            // randIndex holds an obstacle ID taken from the list, not a list position.
            Inventory.SetObstacleEP(randIndex, Inventory.GetObstacleEP(randIndex) + element.amount);

            inst.GetComponentInChildren<SeasonPassUnlockAnim>().ObstacleIDDropped.Add(randIndex);

            // The chosen obstacle is saved under a key that includes the element index, one value
            // per season element.
            FileManager.SetValue("season-pass-obs-exp-drop-" + elementIndex.ToString(), randIndex);
        }
        else if (element.elementType == SeasonPassElementType.LOOTBOX)
        {
            // The lootbox count rises first, then any open lootbox displays are refreshed to show
            // it.
            Inventory.Lootboxes++;

            MainMenuLootapparat machine = FindObjectOfType<MainMenuLootapparat>();
            if (machine != null)
            {
                machine.RefreshLootboxAmount();
            }

            mainMenuLootboxes = FindObjectOfType<MainMenuLootboxes>();
            if (mainMenuLootboxes != null)
            {
                mainMenuLootboxes.RefreshLootboxText();
            }

            inst.GetComponentInChildren<SeasonPassUnlockAnim>().ObstacleIDDropped.Add(0);
        }
    }

    public void ButtonBackClick()
    {
        if (GameEndRewards != null)
        {
            // In the end-of-game view, the parent is moved 4 units up through its ElvizoAnim and
            // destroyed after one second; in the menu, the camera moves to position 1.
            transform.parent.GetComponent<ElvizoAnim>().LocalPosition = transform.parent.localPosition + new Vector3(0, 4, 0);
            Destroy(transform.parent.gameObject, 1f);
        }
        else
        {
            if (FindObjectOfType<MenuCameraMovement>() != null) FindObjectOfType<MenuCameraMovement>().MoveTo(1);
        }
    }
}
