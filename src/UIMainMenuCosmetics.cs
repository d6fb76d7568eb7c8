/*
 * Main menu components for skins, experience and stats. MainMenuSkinUIElement shows one row of
 * skin IDs on renderer and button slots, picking owned, custom or locked materials and spawning
 * optional mesh prefabs. MainMenuExpDisplay fills in level, experience bar and rank icon. Before
 * that it grants fixed rewards to certain Steam accounts and tops up obstacle unlocks to match the
 * level. MainMenuStatsPanel reads Steam user stats once at start and formats them as text.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

#region Skins
public class MainMenuSkinUIElement : MonoBehaviour
{
    [Header("References")]
    [SerializeField]
    private Material defaultCustomSkinMaterial;
    [SerializeField]
    private MeshRenderer[] rowMeshRenderers;
    [SerializeField]
    private ElvizoMenuButton[] rowButtons;
    [SerializeField]
    private Material transparentMaterial;

    /// <summary>
    /// Number of skin slots this row uses. Both Refresh methods visit the smaller of this and the
    /// renderer count.
    /// </summary>
    private int elementsPerRow;
    /// <summary>
    /// Skin ID per slot: non-negative IDs index the skin catalog and negative IDs refer to custom
    /// skins.
    /// </summary>
    private int[] displayedSkinIDs = null;
    /// <summary>
    /// Mesh objects spawned by Refresh, one per renderer slot.
    /// </summary>
    private GameObject[] spawnedMeshes = null;

    // Start is called before the first frame update
    void Start()
    {
        Refresh();
    }

    // Update is called once per frame
    void Update()
    {

    }

    #region Properties
    public MainMenuSkinList MainMenuSkinList { get; set; }
    #endregion

    #region Public Methods
    public void ButtonSkinClicked(int localIndex)
    {
        // Turns the clicked slot into its skin ID and passes it on, so MainMenuSkinList must be
        // assigned before a button is used.
        MainMenuSkinList.SkinClicked(DisplayedSkinIDs[localIndex]);
    }

    public int ElementsPerRow
    {
        get
        {
            return elementsPerRow;
        }

        set
        {
            elementsPerRow = value;
        }
    }

    public int[] DisplayedSkinIDs
    {
        get
        {
            if (displayedSkinIDs == null)
            {
                // Allocated on first read with ElementsPerRow slots, all 0, so ElementsPerRow
                // should be set before the first read unless an array is assigned directly.
                displayedSkinIDs = new int[ElementsPerRow];
            }
            return displayedSkinIDs;
        }

        set
        {
            displayedSkinIDs = value;
        }
    }
    public void Refresh()
    {
        if (spawnedMeshes == null)
        {
            // Sized by the renderer count, so every slot index Refresh visits is in range.
            spawnedMeshes = new GameObject[rowMeshRenderers.Length];
        }
        for (int i = 0; i < Math.Min(rowMeshRenderers.Length, ElementsPerRow); i++)
        {
            int skinID = DisplayedSkinIDs[i];
            if (spawnedMeshes[i] != null)
            {
                // Destroy removes the object at the end of the frame; the slot is cleared now so a
                // new mesh can take it.
                Destroy(spawnedMeshes[i]);
                spawnedMeshes[i] = null;
            }
            // Owned and inside the catalog: the skin is shown. An owned ID past the catalog's end
            // falls through to the locked branch.
            if (skinID >= 0 && Inventory.OwnsSkin(skinID) && skinID < Skins.Inst.skins.Length)
            {
                rowMeshRenderers[i].material = Skins.Inst.skins[skinID].skinMaterial;
                rowButtons[i].MaterialHover = Skins.Inst.skins[skinID].skinMaterialHover;
                rowButtons[i].MaterialNormal = Skins.Inst.skins[skinID].skinMaterial;
                if (Skins.Inst.skins[skinID].skinMeshPrefab != null)
                {
                    // Each call adds a child mesh under the renderer. The previous one for this
                    // slot was removed above.
                    GameObject meshObj = Instantiate(Skins.Inst.skins[skinID].skinMeshPrefab, rowMeshRenderers[i].transform);
                    spawnedMeshes[i] = meshObj;
                    meshObj.transform.localPosition = Vector3.zero;
                    meshObj.transform.localRotation = Quaternion.identity;
                    meshObj.transform.localScale = new Vector3(1f, 1f, 1f);
                    // With a mesh prefab, the slot's own renderer and button materials go
                    // transparent so that only the spawned mesh is seen.
                    rowMeshRenderers[i].material = transparentMaterial;
                    rowButtons[i].MaterialHover = transparentMaterial;
                    rowButtons[i].MaterialNormal = transparentMaterial;
                }
            }
            else if (skinID < 0)
            {
                // The custom skin index is -skinID - 1, so -1 maps to 0 and -3 maps to 2.
                rowMeshRenderers[i].material = CustomSkins.CustomSkin(-skinID - 1);
                // The hover material is a new copy, so darkening it to half color leaves the
                // material on the renderer unchanged.
                rowButtons[i].MaterialHover = new Material(rowMeshRenderers[i].material);
                rowButtons[i].MaterialHover.color = rowButtons[i].MaterialHover.color * 0.5f;
                rowButtons[i].MaterialNormal = rowMeshRenderers[i].material;
            }
            else
            {
                // Skins not owned, or out of catalog range, get the locked look.
                rowMeshRenderers[i].material = Skins.Inst.skinLockedMaterial;
                rowButtons[i].MaterialHover = Skins.Inst.skinLockedMaterialHover;
                rowButtons[i].MaterialNormal = Skins.Inst.skinLockedMaterial;
            }
        }
    }

    /// <summary>
    /// Only rebuild that specific skin
    /// </summary>
    public void Refresh(int specificSkinID)
    {
        // Updates materials only for slots showing specificSkinID. This overload leaves spawned
        // meshes as they are; only the full Refresh creates or removes them.
        for (int i = 0; i < Math.Min(rowMeshRenderers.Length, ElementsPerRow); i++)
        {
            int skinID = DisplayedSkinIDs[i];
            if (skinID == specificSkinID)
            {
                if (skinID >= 0 && Inventory.OwnsSkin(skinID) && skinID < Skins.Inst.skins.Length)
                {
                    rowMeshRenderers[i].material = Skins.Inst.skins[skinID].skinMaterial;
                    rowButtons[i].MaterialHover = Skins.Inst.skins[skinID].skinMaterialHover;
                    rowButtons[i].MaterialNormal = Skins.Inst.skins[skinID].skinMaterial;
                }
                else if (skinID < 0)
                {
                    rowMeshRenderers[i].material = CustomSkins.CustomSkin(-skinID - 1);
                    rowButtons[i].MaterialHover = new Material(rowMeshRenderers[i].material);
                    rowButtons[i].MaterialHover.color = rowButtons[i].MaterialHover.color * 0.5f;
                    rowButtons[i].MaterialNormal = rowMeshRenderers[i].material;
                }
                else
                {
                    rowMeshRenderers[i].material = Skins.Inst.skinLockedMaterial;
                    rowButtons[i].MaterialHover = Skins.Inst.skinLockedMaterialHover;
                    rowButtons[i].MaterialNormal = Skins.Inst.skinLockedMaterial;
                }
            }
        }
    }
    #endregion
}
#endregion

#region Main Menu Experience
public class MainMenuExpDisplay : MonoBehaviour
{
    [Header("References")]
    [SerializeField]
    private Transform expBarScale;
    [SerializeField]
    private TextMeshPro textMeshLevel;
    [SerializeField]
    private TextMeshPro textMeshCurExp;
    [SerializeField]
    private Transform eloRankSpawn;

    /// <summary>
    /// Runs checkGiveBackStuff first, which may start a scene load; the display below is still
    /// filled in.
    /// </summary>
    void init()
    {
        checkGiveBackStuff();

        int exp = Inventory.Experience;
        int curLevel = PlayerExperience.GetExpLevel(exp);
        textMeshLevel.text = GenLanguage.Translate("Level") + " " + curLevel.ToString();

        // The x scale comes straight from the progress value, so 0.5 draws the bar at half width.
        expBarScale.localScale = new Vector3(PlayerExperience.GetProgress(exp), 1f, 1f);
        textMeshCurExp.text = GenLanguage.Translate("Exp") + ": " + exp.ToString();

        dropExtraObstaclesIfNeeded(curLevel);

        // render elo rank icon
        int elorank = Ranks.Inst.GetRank(Inventory.EloPoints);
        // Each call adds a new icon under eloRankSpawn, and RefreshExp runs init again.
        GameObject eloRankIcon = Instantiate(Ranks.Inst.ranks[elorank].rankIconPrefab, this.eloRankSpawn);
        eloRankIcon.transform.localPosition = Vector3.zero;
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
    /// Brings the number of owned obstacles beyond the starter set up to level - 1 by dropping
    /// obstacles for the gap.
    /// </summary>
    void dropExtraObstaclesIfNeeded(int curLevel)
    {
        int totalCanCount = 0, totalAvailableCount = 0;

        // Obstacles
        int obsCatCount = ObstacleCategories.Inst.categories.Length;
        for(int i = 0; i < obsCatCount; i++)
        {
            ObstacleCategory curObstCat = ObstacleCategories.Inst.categories[i];
            for (int l = 0; l < curObstCat.obstacles.Length; l++)
            {
                EvolvableObstacle ob = curObstCat.obstacles[l];
                if (ob.isUnlockedFromBeginning)
                {
                    totalCanCount++;
                }
                if (Inventory.OwnsObstacle(ob.basicObstacle))
                {
                    totalAvailableCount++;
                }
            }
        }

        // diff is the number of owned obstacles beyond the starters. Example: with 10 starters, 11
        // owned and level 4, diff is 1 and shouldBe is 3, so the loop runs for i 1 and 2 and drops
        // two obstacles. If diff already reaches shouldBe, nothing drops.
        int diff = totalAvailableCount - totalCanCount;
        int shouldBe = curLevel - 1;
        for (int i = diff; i < shouldBe; i++)
        {
            int obstacleIndex = GameEndNewObstacleUnlocked.DropObstacle();
            if (obstacleIndex == -1)
            {
                break; // there was an error. Exit
            }
            // Each dropped index is saved as owned, so the next count includes it and it is not
            // dropped again.
            Inventory.SetOwnObstacle(obstacleIndex);
        }
    }

    public void RefreshExp()
    {
        init();
    }

    /// <summary>
    /// For a fixed set of Steam IDs, grants experience, the season pass and lootboxes, and for some
    /// also skins and horns, then reloads through the loading scene. Each experience grant checks
    /// for Experience below the same amount it adds, so after one grant the check no longer passes.
    /// </summary>
    void checkGiveBackStuff()
    {
        if (SteamManager.Initialized && Steamworks.SteamUser.GetSteamID().m_SteamID == 76561197990380152ul && Inventory.Experience < 11100)
        {
            Inventory.Experience += 11100;
            Inventory.HasSeasonPass = true;
            Inventory.Lootboxes = 20;
            // Sets the target scene first, then loads the Loading scene.
            LoadingScene.SceneToLoad = "MainMenuArrangement";
            UnityEngine.SceneManagement.SceneManager.LoadScene("Loading");
        }
        if (SteamManager.Initialized && Steamworks.SteamUser.GetSteamID().m_SteamID == 76561198064065081ul && Inventory.Experience < 8200)
        {
            Inventory.Experience += 8200;
            Inventory.HasSeasonPass = true;
            Inventory.Lootboxes = 20;
            Inventory.SetSkinOwned(57);
            LoadingScene.SceneToLoad = "MainMenuArrangement";
            UnityEngine.SceneManagement.SceneManager.LoadScene("Loading");
        }
        if (SteamManager.Initialized && Steamworks.SteamUser.GetSteamID().m_SteamID == 76561198150180253ul && Inventory.Experience < 12100)
        {
            Inventory.Experience += 12100;
            Inventory.HasSeasonPass = true;
            Inventory.Lootboxes = 20;
            Inventory.SetSkinOwned(134);
            Inventory.SetSkinOwned(202);
            Inventory.SetSkinOwned(157);
            Inventory.SetSkinOwned(111);
            Inventory.SetSkinOwned(197);
            Inventory.SetSkinOwned(115);
            Inventory.SetSkinOwned(158);
            Inventory.SetHornOwned(60);
            Inventory.SetHornOwned(61);
            LoadingScene.SceneToLoad = "MainMenuArrangement";
            UnityEngine.SceneManagement.SceneManager.LoadScene("Loading");
        }
        if (SteamManager.Initialized && Steamworks.SteamUser.GetSteamID().m_SteamID == 76561198422678577ul && Inventory.Experience < 12100)
        {
            Inventory.Experience += 12100;
            Inventory.HasSeasonPass = true;
            Inventory.Lootboxes = 20;
            Inventory.SetSkinOwned(134);
            Inventory.SetSkinOwned(202);
            Inventory.SetSkinOwned(157);
            Inventory.SetSkinOwned(111);
            Inventory.SetSkinOwned(197);
            Inventory.SetSkinOwned(115);
            Inventory.SetSkinOwned(158);
            Inventory.SetHornOwned(60);
            Inventory.SetHornOwned(61);
            LoadingScene.SceneToLoad = "MainMenuArrangement";
            UnityEngine.SceneManagement.SceneManager.LoadScene("Loading");
        }
        if (SteamManager.Initialized && Steamworks.SteamUser.GetSteamID().m_SteamID == 76561197960287930ul && Inventory.Experience < 8700)
        {
            Inventory.Experience += 8700;
            Inventory.HasSeasonPass = true;
            Inventory.Lootboxes = 20;
            LoadingScene.SceneToLoad = "MainMenuArrangement";
            UnityEngine.SceneManagement.SceneManager.LoadScene("Loading");
        }
        if (SteamManager.Initialized && Steamworks.SteamUser.GetSteamID().m_SteamID == 76561199212705061ul && Inventory.Experience < 8200)
        {
            Inventory.Experience += 8200;
            Inventory.HasSeasonPass = true;
            Inventory.Lootboxes = 20;
            LoadingScene.SceneToLoad = "MainMenuArrangement";
            UnityEngine.SceneManagement.SceneManager.LoadScene("Loading");
        }

        // This case only sets the season pass, and only while it is missing.
        if (SteamManager.Initialized && Steamworks.SteamUser.GetSteamID().m_SteamID == 76561198800361665ul && !Inventory.HasSeasonPass)
        {
            if (DateTime.Now.Month == 11) // if it is November
            {
                Inventory.HasSeasonPass = true;
                LoadingScene.SceneToLoad = "MainMenuArrangement";
                UnityEngine.SceneManagement.SceneManager.LoadScene("Loading");
            }
        }
    }
}
#endregion

#region Stats Panel
public class MainMenuStatsPanel : MonoBehaviour
{
    [Header("References")]
    [SerializeField]
    private TextMeshPro textStatGamesWon;
    [SerializeField]
    private TextMeshPro textStatsPlayedGames;
    [SerializeField]
    private TextMeshPro textStatRoundsWon;
    [SerializeField]
    private TextMeshPro textStatRoundsPlayed;
    [SerializeField]
    private TextMeshPro textDrivenMeters;
    [SerializeField]
    private TextMeshPro textJumpsDone;
    [SerializeField]
    private GameObject allTexts;
    [SerializeField]
    private GameObject itchIOComingSoon;

    // Start is called before the first frame update
    void Start()
    {
        // The coming-soon object is hidden and the stat texts are shown in every case; without
        // Steam the texts keep whatever they already show.
        itchIOComingSoon.SetActive(false);
        allTexts.SetActive(true);
        if (SteamManager.Initialized)
        {
            // games won
            int statGamesWon, statGamesWon2;
            Steamworks.SteamUserStats.GetStat("stat_games_won", out statGamesWon);
            Steamworks.SteamUserStats.GetStat("stat_games_won_team", out statGamesWon2);
            // The games-won text shows the sum of the solo and team won-game stats.
            statGamesWon += statGamesWon2;
            this.textStatGamesWon.text = statGamesWon.ToString();

            // games played
            int statGamesPlayed;
            Steamworks.SteamUserStats.GetStat("stat_played_games", out statGamesPlayed);
            this.textStatsPlayedGames.text = statGamesPlayed.ToString();

            // rounds won
            int statRoundsWon;
            Steamworks.SteamUserStats.GetStat("stat_won_rounds", out statRoundsWon);
            this.textStatRoundsWon.text = statRoundsWon.ToString();

            // rounds played
            int statRoundsPlayed;
            Steamworks.SteamUserStats.GetStat("stat_played_rounds", out statRoundsPlayed);
            this.textStatRoundsPlayed.text = statRoundsPlayed.ToString();

            // driven meters
            int statDrivenMeters;
            Steamworks.SteamUserStats.GetStat("stat_driven_meters", out statDrivenMeters);
            string specialString = "";
            if (statDrivenMeters < 1000) {
                specialString = statDrivenMeters.ToString()+" m";
            }
            else if(statDrivenMeters >= 1000)
            {
                // Kilometers are truncated, not rounded: 1999 m shows as 1 km.
                specialString = ((int)(statDrivenMeters / 1000f)).ToString();
                // Inserts a dot every three digits from the right. The step is 4 because each
                // inserted dot makes the string one longer. Example: 1234567 becomes "1234.567" at
                // i 3, then "1.234.567" at i 7.
                for (int i = 3; i < specialString.Length; i += 4)
                {
                    string digit = specialString;
                    specialString = digit.Substring(0, digit.Length - i) + "." + digit.Substring(digit.Length - i);
                }
                specialString += " km";
            }
            this.textDrivenMeters.text = specialString;

            // Jumps
            int statJumpsDone;
            Steamworks.SteamUserStats.GetStat("stat_jumps_amount", out statJumpsDone);
            this.textJumpsDone.text = statJumpsDone.ToString();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
#endregion
