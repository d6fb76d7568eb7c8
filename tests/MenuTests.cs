using System.IO;
using System.Linq;
using System.Reflection;
using Steamworks;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The main menu's jobs: profiles, input remapping, options, language, cosmetics, purchases,
    /// stats, experience and the weekly challenge.
    /// </summary>
    public class MenuTests
    {
        /// <summary>
        /// A new profile typed in the panel is written to ./profiles, selected and listed.
        /// </summary>
        [Fact]
        public void NewProfileIsWrittenAndListed()
        {
            TestGame.StartToMainMenu();
            TestGame.Input("click MainMenuProfilesSelector.ButtonSelectProfileClick 0 1");
            TestGame.Input("click MainMenuProfilesSelector.ButtonAddNewProfileClick");
            foreach (string key in new[] { "a", "b", "c" })
            {
                TestGame.Input("click MainMenuNewProfilePanel.ButtonGamepadKeyClick " + key);
            }
            TestGame.Input("click MainMenuNewProfilePanel.ButtonConfirmClick");

            SplitscreenProfile added = SplitscreenProfilesManager.Profiles.Last();
            Assert.Equal("abc", added.profileName);
            Assert.Contains("2=abc", File.ReadAllLines("./profiles/" + added.uniqueID + ".prf"));
            Assert.Equal(added.uniqueID, SplitscreenProfilesManager.GetCurrentSelectedProfile(1));
            TestGame.Input("click MainMenuProfilesSelector.ButtonSelectProfileClick 0 1");
            Assert.Contains(Object.FindObjectsOfType<MainMenuSelectableProfile>(), p => p.ProfileName == "abc");
            TestGame.AssertNoExceptions();
        }

        /// <summary>
        /// The options open the input remapping; assigning a key to an input and saving writes
        /// it to the player's mapping file.
        /// </summary>
        [Fact]
        public void RemappedKeyIsWrittenToMappingFile()
        {
            File.Delete("./data/input_0.inp");
            TestGame.StartToMainMenu();
            TestGame.Input("click MainMenuOptions.ButtonChangeInputsClick 0");
            ElvizoInputSettingsElement element = Object.FindObjectOfType<ElvizoInputSettingsElement>();
            string description = element.ElvizoInputMapping.mappings[element.InputMappingIndex].description;
            TestGame.Input("click ElvizoInputSettingsElement.ButtonAssignClick");
            TestGame.Input("key Q");
            TestGame.Input("click ElvizoInputSettings.ButtonSaveAndBackClick");

            Assert.Contains(File.ReadAllLines("./data/input_0.inp"), line => line.StartsWith(description + "|kc_q|"));
            TestGame.AssertNoExceptions();
        }

        /// <summary>
        /// A quality level chosen in the display options is saved.
        /// </summary>
        [Fact]
        public void DisplayQualityIsSaved()
        {
            TestGame.StartToMainMenu();
            TestGame.Input("click MainMenuOptions.ButtonDisplayClick");
            for (int i = 0; i < 5; i++)
            {
                TestGame.Input("click MainMenuOptionsDisplay.ButtonQualityDownClick");
            }
            TestGame.Input("click MainMenuOptionsDisplay.ButtonQualityUpClick");
            TestGame.Input("click MainMenuOptionsDisplay.ButtonApplyClick");

            Assert.Equal(1, (int)FileManager.GetValue("quality-index", -1));
            TestGame.AssertNoExceptions();
        }

        /// <summary>
        /// Changing the language in the gameplay options saves it, reloads the menu and the
        /// translations follow.
        /// </summary>
        [Fact]
        public void LanguageChangeReloadsMenuTranslated()
        {
            TestGame.StartToMainMenu();
            string before = Inventory.SelectedLanguage;
            string translatedBefore = GenLanguage.Translate("Games Played");
            TestGame.Input("click MainMenuOptions.ButtonGameplayClick");
            TestGame.Input("click MainMenuOptionsGameplay.ButtonChangeLanguageClick True");
            TestGame.Input("click MainMenuOptionsGameplay.ButtonApplyClick");
            Assert.True(TestGame.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MainMenuArrangement" && Time.frameCount > 3, 10));

            // The next language of the list, after the one selected before.
            var languages = GenLanguage.AllLanguages.Select(language => language.LanguageName).ToList();
            string after = languages[(languages.IndexOf(before) + 1) % languages.Count];
            Assert.Equal(after, Inventory.SelectedLanguage);
            Assert.Equal(after, (string)FileManager.GetValue("selected-language", ""));
            Assert.Equal(after, GenLanguage.CurrentLanguage.LanguageName);
            Assert.NotEqual(translatedBefore, GenLanguage.Translate("Games Played"));
            TestGame.AssertNoExceptions();
        }

        /// <summary>
        /// Selecting an owned skin saves it and its achievement reads back from Steam;
        /// the stats panel shows the Steam stats.
        /// </summary>
        [Fact]
        public void SkinSelectionSavesAndSetsAchievement()
        {
            TestGame.StartToMainMenu();
            int owned = Enumerable.Range(0, Skins.Inst.skins.Length).First(Inventory.OwnsSkin);
            TestGame.Input("click MainMenuSkinList.SkinClicked " + owned);

            Assert.Equal(owned, (int)FileManager.GetValue("selected-skin", -1));
            bool achieved;
            Assert.True(SteamUserStats.GetAchievement("Skin_equip", out achieved) && achieved);
            int played;
            SteamUserStats.GetStat("stat_played_games", out played);
            Assert.Equal(played.ToString(), TestGame.Field<TextMeshPro>(Object.FindObjectOfType<MainMenuStatsPanel>(), "textStatsPlayedGames").text);
            TestGame.AssertNoExceptions();
        }

        /// <summary>
        /// A custom skin opens the paint shop; fill and save write the skin's image, and back
        /// closes the shop with the custom skin selected.
        /// </summary>
        [Fact]
        public void PaintShopSavesCustomSkinAndGoesBack()
        {
            File.Delete("./data/customSkin0.png");
            TestGame.StartToMainMenu();
            TestGame.Input("click MainMenuSkinList.SkinClicked -1");
            TestGame.Input("click MainMenuSkinList.ButtonCustomizeSkinClick");
            TestGame.Input("click PaintShopCanvas.ButtonFillClick");
            TestGame.Input("click PaintShopCanvas.ButtonSaveClick");
            Assert.True(File.Exists("./data/customSkin0.png"));

            TestGame.Input("click PaintShopCanvas.ButtonBackClick");
            Assert.True(TestGame.RunUntil(() => Object.FindObjectOfType<PaintShopCanvas>() == null, 5));
            Assert.Equal(-1, (int)FileManager.GetValue("selected-skin", 0));
            TestGame.AssertNoExceptions();
        }

        /// <summary>
        /// Buying a box pack opens the store, which closes unpaid: the code reports the purchase
        /// aborted and no box is added; the season pass panel goes back.
        /// </summary>
        [Fact]
        public void UnpaidLootboxPurchaseIsAborted()
        {
            TestGame.StartToMainMenu();
            int boxes = Inventory.Lootboxes;
            TestGame.Input("click SteamInventoryLoader.ButtonMakePurchaseClick 1");

            var loader = Object.FindObjectOfType<SteamInventoryLoader>();
            Assert.True(TestGame.RunUntil(() => TestGame.Field<ElvizoAnim>(loader, "textResult").Text == "Purchase aborted", 15));
            Assert.Equal(boxes, Inventory.Lootboxes);

            // The season pass panel's back button turns the menu camera back to the main view.
            TestGame.Input("click SeasonPassPanel.ButtonBackClick");
            Assert.Equal(1, TestGame.Field<int>(Object.FindObjectOfType<MenuCameraMovement>(), "destIndex"));
            TestGame.AssertNoExceptions();
        }

        /// <summary>
        /// The experience bar and level come from the experience data; the weekly challenge
        /// panel shows the current challenge.
        /// </summary>
        [Fact]
        public void ExperienceBarAndWeeklyChallengeShow()
        {
            TestGame.StartToMainMenu();
            TestGame.Frames(0.3f);

            var exp = Object.FindObjectOfType<MainMenuExpDisplay>();
            Assert.Equal(GenLanguage.Translate("Level") + " " + PlayerExperience.GetExpLevel(Inventory.Experience), TestGame.Field<TextMeshPro>(exp, "textMeshLevel").text);
            Assert.Equal(PlayerExperience.GetProgress(Inventory.Experience), TestGame.Field<Transform>(exp, "expBarScale").localScale.x);
            var weekly = Object.FindObjectOfType<WeeklyChallengeMenuPanel>();
            Assert.Equal(WeeklyChallengesData.Inst.GetCurrentChallenge().challengeName, TestGame.Field<TextMeshPro>(weekly, "textMeshChallengeTitle").text);
            TestGame.AssertNoExceptions();
        }
    }
}
