using System;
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
    /// The main menu's shops: the obstacle shop, the horn list, the loot machine and the workshop
    /// upload.
    /// </summary>
    public class ShopTests
    {
        static string[] ShownObstacleNames()
        {
            return UnityEngine.Object.FindObjectsOfType<ObstacleShopObstacleButton>().Select(b => TestGame.Field<TextMeshPro>(b, "textObstacleName").text).OrderBy(n => n).ToArray();
        }

        static string[] CatalogueNames(int category)
        {
            return ObstacleCategories.Inst.categories[category].obstacles.Select(o => GenLanguage.Translate(o.obstacleName)).OrderBy(n => n).ToArray();
        }

        /// <summary>
        /// The shop lists the catalogue's categories, and each category's obstacles as its
        /// category button is clicked.
        /// </summary>
        [Fact]
        public void ObstacleShopListsCatalogueByCategory()
        {
            TestGame.StartToMainMenu();
            var categories = UnityEngine.Object.FindObjectsOfType<ObstacleShopCategoryButton>();
            Assert.Equal(ObstacleCategories.Inst.categories.Length, categories.Length);
            Assert.Equal(CatalogueNames(0), ShownObstacleNames());
            categories.Single(c => c.CategoryIndex == 1).ButtonSelfClick();
            TestGame.Frames(0.1f);

            Assert.Equal(CatalogueNames(1), ShownObstacleNames());
            Assert.NotEqual(CatalogueNames(0), CatalogueNames(1));
            TestGame.AssertNoExceptions();
        }

        /// <summary>
        /// In a game: the upgrade button opens the shop with a category, its obstacles and
        /// their tiers; buying a tier the player can't afford is refused with the shop's notice and
        /// nothing is bought; Back closes the shop.
        /// </summary>
        [Fact]
        public void InGameShopRefusesUnaffordableTierAndCloses()
        {
            TestGame.StartLocalGame();
            TestGame.Input("click GUIIngame.ButtonUpgradeObstaclesClick");
            TestGame.Input("click ObstacleShopCategoryButton.ButtonSelfClick");
            TestGame.Input("click ObstacleShopObstacleButton.SelfClick");
            TestGame.Frames(0.5f);

            // The centre hexa is the owned base, the next the first tier of its first rod.
            TestGame.Input("click ObstacleShopHexaButton[1].SelfClick");
            ObstacleShopHexaButton tier = UnityEngine.Object.FindObjectsOfType<ObstacleShopHexaButton>()[1];
            Assert.False(tier.IsOwned || tier.IsAffordable);
            TestGame.Input("click ObstacleShopDisplayedObstacle.ButtonBuyClick");
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<ObstacleShopTextNotEnoughMoney>());
            Assert.False(Inventory.OwnsObstacle(tier.ObstacleID));

            TestGame.Input("click ObstacleShopBackButton.BackButtonClicked");
            Assert.True(TestGame.RunUntil(() => UnityEngine.Object.FindObjectOfType<ObstacleShopUI>() == null, 5));
            TestGame.AssertNoExceptions();
        }

        /// <summary>
        /// The horn list shows the horns; ticking an owned horn's row saves it as selected and
        /// sets the achievement, while the row of a horn not owned takes no click.
        /// </summary>
        [Fact]
        public void HornListShowsHornsAndSavesSelectedHorn()
        {
            FileManager.SetValue("horn-owned-1", false);
            FileManager.SetValue("horn-owned-2", true);
            FileManager.SetValue("selected-horn-1", false);
            FileManager.SetValue("selected-horn-2", false);
            TestGame.StartToMainMenu();
            var elements = UnityEngine.Object.FindObjectsOfType<MainMenuHornUIElement>();
            Assert.Equal(Horns.Inst.horns.Select(h => h.hornName), elements.Select(e => TestGame.Field<TextMeshPro>(e, "textMeshHornName").text));

            TestGame.Input("click MainMenuHornUIElement[1].CheckedChanged");
            TestGame.Input("click MainMenuHornUIElement[2].CheckedChanged");

            Assert.False((bool)FileManager.GetValue("selected-horn-1", false));
            Assert.True((bool)FileManager.GetValue("selected-horn-2", false));
            bool achieved;
            Assert.True(SteamUserStats.GetAchievement("Horn_equip", out achieved) && achieved);
            TestGame.AssertNoExceptions();
        }

        /// <summary>
        /// A box pack in the Steam inventory is credited; turning the loot machine's handle
        /// spends the box and drops a skin or horn the player did not own.
        /// </summary>
        [Fact]
        public void LootMachineOpensOwnedBoxAndDropsNewItem()
        {
            // Horns 1 and 2 are not owned yet, so the machine has something left to drop.
            FileManager.SetValue("horn-owned-1", false);
            FileManager.SetValue("horn-owned-2", false);
            TestGame.StartToMainMenu();
            Func<bool[]> owned = () => Enumerable.Range(0, Skins.Inst.skins.Length).Select(Inventory.OwnsSkin).Concat(Enumerable.Range(0, Horns.Inst.horns.Length).Select(Inventory.OwnsHorn)).ToArray();
            bool[] before = owned();
            int boxes = Inventory.Lootboxes;
            SteamInventory.StandInGrantItemForTest(SteamInventoryLoader.k_Lootboxes_1);
            Assert.True(TestGame.RunUntil(() => Inventory.Lootboxes == boxes + 1, 5));

            TestGame.Input("click MainMenuLootapparat.ZoomIn True");
            TestGame.Input("click MainMenuLootapparat.ButtonNumberClick");
            TestGame.Input("click MainMenuLootapparat.ButtonHandleClick");
            Assert.True(TestGame.RunUntil(() => Inventory.Lootboxes == boxes, 5));

            bool[] after = owned();
            Assert.Single(Enumerable.Range(0, after.Length).Where(i => after[i] != before[i]));
            Assert.DoesNotContain(Enumerable.Range(0, after.Length), i => before[i] && !after[i]);
            Assert.True(UnityEngine.Object.FindObjectOfType<LootapparatBallSkin>() != null || UnityEngine.Object.FindObjectOfType<LootapparatBallHorn>() != null);
            TestGame.AssertNoExceptions();
        }

        /// <summary>
        /// The reward bundle grants the skin, horn and box it holds and shows their unlock;
        /// once all its skins and horns are owned it grants nothing more.
        /// </summary>
        [Fact]
        public void RewardBundleGrantsItsItemsOnce()
        {
            FileManager.SetValue("skin-owned-9", false);
            FileManager.SetValue("horn-owned-2", false);
            TestGame.StartToMainMenu();
            int boxes = Inventory.Lootboxes;

            TestGame.Input("click StroppoWeekRewards.ButtonOpenRewardsClick");
            Assert.True(Inventory.OwnsSkin(9) && Inventory.OwnsHorn(2));
            Assert.Equal(boxes + 1, Inventory.Lootboxes);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<SeasonPassUnlockAnim>());

            TestGame.Input("click StroppoWeekRewards.ButtonOpenRewardsClick");
            Assert.Equal(boxes + 1, Inventory.Lootboxes);
            TestGame.AssertNoExceptions();
        }

        /// <summary>
        /// A chosen .crm is created on the workshop, and uploading it with a preview image
        /// succeeds and writes the new published id into the map file.
        /// </summary>
        [Fact]
        public void WorkshopUploadPublishesMapWithNewId()
        {
            string folder = Path.Combine(TestGame.DataPath, "workshop");
            Directory.CreateDirectory(folder);
            string map = Path.Combine(folder, "track.crm");
            string image = Path.Combine(folder, "preview.png");
            CustomMapParser.WriteToFile(new CustomMap(map) { ImageFilepath = "" }, map);
            File.WriteAllBytes(image, new Texture2D(8, 8).EncodeToPNG());
            TextReader input = Console.In;
            Console.SetIn(new StringReader(map + "\n" + image + "\n"));
            TestGame.StartToMainMenu();
            var workshop = UnityEngine.Object.FindObjectOfType<MainMenuWorkshop>();
            TestGame.Input("click MainMenuWorkshop.ShowPanel");
            TestGame.Input("click MainMenuWorkshop.ButtonSelectMapFileClick");
            Assert.True(TestGame.RunUntil(() => TestGame.Field<ElvizoAnim>(workshop, "textError").Text == GenLanguage.Translate("Success"), 5));
            TestGame.Input("click MainMenuWorkshop.ButtonSelectImageClick");
            TestGame.Input("click MainMenuWorkshop.UploadToWorkshopClick");
            Assert.True(TestGame.RunUntil(() => TestGame.Field<ElvizoAnim>(workshop, "textSuccess").Text == GenLanguage.Translate("Success"), 5));
            Console.SetIn(input);

            CustomMap published = CustomMapParser.Parse(map);
            Assert.True(published.IsAlreadyPublished);
            Assert.NotEqual(0UL, published.PublishFieldID);
            Assert.Equal(published.PublishFieldID, CustomMapParser.Parse("./workshop_upload/cm.crm").PublishFieldID);
            TestGame.AssertNoExceptions();
        }
    }
}
