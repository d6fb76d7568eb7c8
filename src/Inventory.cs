/*
 * Static access point to FileManager's key-value save data: unlocks, currencies, settings,
 * tutorial flags and season progress. Flags and per-id ownership are read from storage on every
 * access. Numeric totals, language and season text are cached in static fields after the first
 * read, with a marker value (-1, -2 or an empty string) meaning not loaded yet. Setters for cached
 * values write to storage only when the value changes. Ownership checks consult the item catalogs
 * first, so items owned from the start never need a stored flag.
 */
using UnityEngine;

public class Inventory {

    /// <summary>
    /// When true, OwnsObstacle reports every obstacle as owned without reading storage; it is not
    /// saved, so it lasts only for the current run.
    /// </summary>
    public static bool CompleteUnlockCheatActivated { get; set; } = false;

    public static bool OwnsObstacle(int obstacleId) {
        if (CompleteUnlockCheatActivated) { return true; }
        return (bool)FileManager.GetValue("obstacle-owned-" + obstacleId.ToString(), false);
    }

    public static void SetOwnObstacle(int obstacleId) {
        FileManager.SetValue("obstacle-owned-" + obstacleId.ToString(), true);
    }

    /// <summary>
    /// EP is keyed by the base obstacle id and is 0 when never set.
    /// </summary>
    public static int GetObstacleEP(int baseObstacleID) {
        return (int)FileManager.GetValue("obstacle-ep-" + baseObstacleID.ToString(), 0);
    }

    public static void SetObstacleEP(int baseObstacleID, int epPoints) {
        FileManager.SetValue("obstacle-ep-" + baseObstacleID.ToString(), epPoints);
    }

    public static bool HasPlayedTutorialOnce {
        get {
            return (bool)FileManager.GetValue("has-played-tutorial", false);
        }
        set {
            FileManager.SetValue("has-played-tutorial", value);
        }
    }

    public static bool HasSeenTutorialPanel {
        get {
			return (bool)FileManager.GetValue("has-seen-tutorial-panel", false);
		}
		set {
            FileManager.SetValue("has-seen-tutorial-panel", value);
		}
    }

    /// <summary>
    /// Scans each obstacle of each category and returns at the first whose upgrade-available flag
    /// is stored true, keyed by its basicObstacle; returns false when none has it.
    /// </summary>
    public static bool HasAnyObstacleNewUpgradeAvailable {
        get {
            for (int i = 0; i < ObstacleCategories.Inst.categories.Length; i++) {
                ObstacleCategory currentObstacleCategory = ObstacleCategories.Inst.categories[i];
                for (int j = 0; j < currentObstacleCategory.obstacles.Length; j++) {
                    EvolvableObstacle currentObstacle = currentObstacleCategory.obstacles[j];
                    if ((bool)FileManager.GetValue("obstacle-upgrade-available-" + currentObstacle.basicObstacle.ToString(), false)) {
                        return true;
                    }
                }
            }
            return false;
        }
    }

    /// <summary>
    /// -1 means not loaded yet; a getter replaces it with the stored value on its first read, and a
    /// real value of -1 would simply trigger a reload on each read.
    /// </summary>
    private static int money = -1;
    private static int eloPoints = -1;
    private static int experience = -1;

    /// <summary>
    /// Empty until loaded, because the getter treats length 0 as not loaded.
    /// </summary>
    private static string selectedLanguage = "";

    private static int amountCustomSkins = 0;

    private static int amountLootboxes = -1;

    private static float seasonPassPoints = -1f;
    private static float seasonPassPointsOld = -1f;

    /// <summary>
    /// -2 means not loaded yet, since -1 is the stored default for these indices.
    /// </summary>
    private static int seasonPassDroppedUntilIndex = -2;
    private static int seasonPassLootboxesDroppedUntilIndex = -2;

    private static string currentSeason = "";
    private static bool hasSeasonPass = false;

    private static bool receivedTutorialLootboxes = false;


    // weekly
    private static string lastAttemptedWeeklyChallenge = "none";
    private static int lastAttemptedWeeklyChallengeMedal = -1; // -1 = none, id of medal

	// money that has not gone to elo yet
	public static int Money {
        get {
            if (money == -1) {
                money = (int)FileManager.GetValue("money", 0);
            }
            return money;
        }
        set {
            // Storage is written only on a change, so setting the same amount again does not save.
            int oldValue = money;
            money = value;
            if (oldValue != money) {
                FileManager.SetValue("money", money);
            }
        }
    }

    public static int EloPoints {
        get {
            // The first read loads the stored value, defaulting to 120000. Later reads reset a
            // cached value at or below 50000, or at or above 300000, to 120000 in memory only. The
            // first read is not range-checked: a stored 40000 is returned once and becomes 120000
            // on the next read.
            if (eloPoints == -1) {
                eloPoints = (int)FileManager.GetValue("elopoints", 120000);
            } else if (eloPoints <= 50000) {
                eloPoints = 120000;
            } else if (eloPoints >= 300000) {
                eloPoints = 120000;
            }
            return eloPoints;
        }
        set {
            // A change of more than 1000 either way updates the cache for this session but is
            // neither saved nor uploaded, so 120000 to 121500 stays local. If EloPoints has not
            // been read yet, the cache is -1, so the first set also stays local.
            int oldValue = eloPoints;
            eloPoints = value;
            if (oldValue != eloPoints) {
                if (Mathf.Abs(oldValue - eloPoints) <= 1000) { // dont upload elo if the gain was too high (e.g. malicious 100k change)
                    FileManager.SetValue("elopoints", eloPoints);
                    LeaderboardsManager.Inst.UploadElo(eloPoints);
                }
            }
        }
    }

    public static int Experience {
        get {
            if (experience == -1) {
                experience = (int)FileManager.GetValue("experience", 0);
            }
            return experience;
        }
        set {
            int oldValue = experience;
            experience = value;
            if (oldValue != experience) {
                FileManager.SetValue("experience", experience);
            }
        }
    }

    public static string SelectedLanguage {
        get {
            // With nothing stored, it saves and returns the first entry of
            // GenLanguage.AllLanguages whose SystemLanguage matches the device's. If none matches,
            // it returns the first entry without saving, so detection runs again on the next
            // launch.
            if (selectedLanguage.Length == 0) {
                selectedLanguage = (string)FileManager.GetValue("selected-language", "None");
                if (selectedLanguage == "None") {
                    for (int i = 0; i < GenLanguage.AllLanguages.Length; i++) {
                        if (GenLanguage.AllLanguages[i].SystemLanguage == Application.systemLanguage) {
                            FileManager.SetValue("selected-language", GenLanguage.AllLanguages[i].LanguageName);
                            selectedLanguage = GenLanguage.AllLanguages[i].LanguageName;
                            return selectedLanguage;
                        }
                    }
                    selectedLanguage = GenLanguage.AllLanguages[0].LanguageName;
                    return selectedLanguage;
                } else {
                    return selectedLanguage;
                }
            } else {
                return selectedLanguage;
            }
        }
        set {
            string oldValue = selectedLanguage;
            selectedLanguage = value;
            if (oldValue != selectedLanguage) {
                FileManager.SetValue("selected-language", selectedLanguage);
            }
        }
    }

    /// <summary>
    /// The getter always returns 0 and ignores both the field and the stored amountCustomSkins; the
    /// setter still saves changes.
    /// </summary>
    public static int CustomSkinsAmount {
        get {
            return 0; // no custom skins in this version
        }
        set {
            int oldValue = amountCustomSkins;
            amountCustomSkins = value;
            if (oldValue != amountCustomSkins) {
                FileManager.SetValue("amountCustomSkins", amountCustomSkins);
            }
        }
    }

	public static int Lootboxes {
		get {
            if (amountLootboxes == -1) {
                amountLootboxes = (int)FileManager.GetValue("amountLootboxes", 0);
            }
            return amountLootboxes;
		}
		set {
            int oldValue = amountLootboxes;
            amountLootboxes = value;
            if (oldValue != amountLootboxes) {
                FileManager.SetValue("amountLootboxes", amountLootboxes);
			}
		}
	}


    /// <summary>
    /// A catalog flag that deactivates the horn overrides even ownedFromBeginning; otherwise
    /// starter horns are owned and the rest need the stored horn-owned flag.
    /// </summary>
    public static bool OwnsHorn(int id) {
        // Some versions of te game (Denuvo Version) have some items copyrighted.
        if (Horns.Inst.horns[id].copyrightDeactivated) {
            return false;
        }
        if (Horns.Inst.horns[id].ownedFromBeginning) {
            return true;
        } else {
            return (bool)FileManager.GetValue("horn-owned-"+id.ToString(), false);
        }
    }

    /// <summary>
    /// Checks ownedFromStart on the catalog entry's Emote component before falling back to the
    /// stored flag.
    /// </summary>
    public static bool OwnsEmote(int id) {
        if (EmotesContainer.Inst.emotes[id].GetComponent<Emote>().ownedFromStart) {
            return true;
        } else {
            return (bool)FileManager.GetValue("emote-owned-" + id.ToString(), false);
        }
    }

    public static void SetEmoteOwned(int id) {
        FileManager.SetValue("emote-owned-" + id.ToString(), true);
    }

    public static void SetHornOwned(int id) {
        FileManager.SetValue("horn-owned-" + id.ToString(), true);
    }

    public static bool OwnsSkin(int id) {
        // Ids past the end of the skins catalog count as not owned instead of indexing out of
        // range.
        if (id >= Skins.Inst.skins.Length) {
            // Some versions of the game (Denuvo Version) dont have the txt and rock texture.
            return false;
        }
        if (Skins.Inst.skins[id].ownedFromBeginning) {
            return true;
        } else {
            return (bool)FileManager.GetValue("skin-owned-" + id.ToString(), false);
        }
    }

    public static void SetSkinOwned(int id) {
        FileManager.SetValue("skin-owned-" + id.ToString(), true);
    }

    public static int SelectedAssosiatedObstacle(int rootObstacleID) {
        // Defaults to the root id itself when no variant was stored for it.
        int assObstacle = (int)FileManager.GetValue("evolvable-selected-" + rootObstacleID.ToString(), rootObstacleID);
        return assObstacle;
    }

    public static float SeasonPassPoints {
        get {
            // Float values use the same -1 marker, compared exactly.
            if (seasonPassPoints == -1f) {
                seasonPassPoints = (float)FileManager.GetValue("season-pass-points", 0f);
            }
            return seasonPassPoints;
        }
        set {
            float oldValue = seasonPassPoints;
            seasonPassPoints = value;
            if (oldValue != seasonPassPoints) {
                FileManager.SetValue("season-pass-points", seasonPassPoints);
            }
        }
    }

    public static float SeasonPassPointsOld {
        get {
            if (seasonPassPointsOld == -1f) {
                seasonPassPointsOld = (float)FileManager.GetValue("season-pass-points-old", 0f);
            }
            return seasonPassPointsOld;
        }
        set {
            float oldValue = seasonPassPointsOld;
            seasonPassPointsOld = value;
            if (oldValue != seasonPassPointsOld) {
                FileManager.SetValue("season-pass-points-old", seasonPassPointsOld);
            }
        }
    }

    public static int SeasonPassDroppedUntilIndex {
        get {
            if (seasonPassDroppedUntilIndex == -2) {
                seasonPassDroppedUntilIndex = (int)FileManager.GetValue("season-pass-dropped-until", -1);
            }
            return seasonPassDroppedUntilIndex;
        }
        set {
            int oldValue = seasonPassDroppedUntilIndex;
            seasonPassDroppedUntilIndex = value;
            if (oldValue != seasonPassDroppedUntilIndex) {
                FileManager.SetValue("season-pass-dropped-until", seasonPassDroppedUntilIndex);
            }
        }
    }

    public static int SeasonPassLootboxesDroppedUntilIndex {
        get {
            if (seasonPassLootboxesDroppedUntilIndex == -2) {
                seasonPassLootboxesDroppedUntilIndex = (int)FileManager.GetValue("season-pass-lootboxes-dropped-until", -1);
            }
            return seasonPassLootboxesDroppedUntilIndex;
        }
        set {
            int oldValue = seasonPassLootboxesDroppedUntilIndex;
            seasonPassLootboxesDroppedUntilIndex = value;
            if (oldValue != seasonPassLootboxesDroppedUntilIndex) {
                FileManager.SetValue("season-pass-lootboxes-dropped-until", seasonPassLootboxesDroppedUntilIndex);
            }
        }
    }

    public static string CurrentSeason {
        get {
            // An empty stored season also counts as not loaded, so storage is read again on each
            // access until a non-empty season is set.
            if (currentSeason.Length == 0) {
                currentSeason = (string)FileManager.GetValue("season-pass-current-season", "");
            }
            return currentSeason;
        }
        set {
            string oldValue = currentSeason;
            currentSeason = value;
            if (oldValue != currentSeason) {
                FileManager.SetValue("season-pass-current-season", currentSeason);
            }
        }
    }

    public static bool HasSeasonPass {
        get {
            // Unlike the cached values, this reads storage on every get and saves on every set,
            // even when unchanged; the field only holds the last value.
            hasSeasonPass = (bool)FileManager.GetValue("season-pass-current-owned", false);
            return hasSeasonPass;
        }
        set {
            hasSeasonPass = value;
            FileManager.SetValue("season-pass-current-owned", hasSeasonPass);
        }
    }

    public static bool ReceivedTutorialLootboxes {
        get {
            // Read and saved on every access, like HasSeasonPass.
            receivedTutorialLootboxes = (bool)FileManager.GetValue("received-tutorial-onetime-lootboxes", false);
            return receivedTutorialLootboxes;
        }
        set {
            receivedTutorialLootboxes = value;
            FileManager.SetValue("received-tutorial-onetime-lootboxes", receivedTutorialLootboxes);
        }
    }

    public static string LastAttemptedWeeklyChallenge {
        get {
            lastAttemptedWeeklyChallenge = (string)FileManager.GetValue("last-attempted-weekly", "none");
            // Underscores are stored as A and each A is read back as an underscore, so CW_12 is
            // saved as CWA12 and returned as CW_12; the default none contains no A and is returned
            // unchanged.
            return lastAttemptedWeeklyChallenge.Replace("A","_");
        }
        set {
            lastAttemptedWeeklyChallenge = value.Replace("_","A");
            FileManager.SetValue("last-attempted-weekly", lastAttemptedWeeklyChallenge);
        }
    }

    public static int LastAttemptedWeeklyChallengeMedal {
        get {
            // Read from storage on every access; -1 when no medal is stored.
            lastAttemptedWeeklyChallengeMedal = (int)FileManager.GetValue("last-attempted-weekly-medal", -1);
            return lastAttemptedWeeklyChallengeMedal;
        }
        set {
            lastAttemptedWeeklyChallengeMedal = value;
            FileManager.SetValue("last-attempted-weekly-medal", lastAttemptedWeeklyChallengeMedal);
        }
    }

}
