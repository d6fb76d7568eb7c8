/*
 * Preview tile for a lootbox reward. A click zooms into the lootbox view, but only if the player
 * owns at least one lootbox, this tile is unlocked and a MainMenuLootboxes exists in the scene.
 */
using TMPro;
using UnityEngine;

public class SeasonPassPrevElLootbox : SeasonPassPrevEl
{
    private MainMenuLootboxes mainMenuLootboxes;

    private void Start() {
        base.Start();

        // Looked up once; it may be null, which PanelClick checks for.
        mainMenuLootboxes = FindObjectOfType<MainMenuLootboxes>();
    }

    private void Update() {
        base.Update();
    }

    public override void ApplyElement(SeasonPassDropElement dropElement, int elementIndex) {
        base.ApplyElement(dropElement, elementIndex);
    }

    public override void PanelClick() {
        base.PanelClick();

        if (Inventory.Lootboxes > 0 && IsUnlocked && mainMenuLootboxes != null) {
            mainMenuLootboxes.ZoomInFast();
        }
    }
}
