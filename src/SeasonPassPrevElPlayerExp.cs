/*
 * Preview tile for a player XP reward. It shows the amount with an XP suffix, and on hover shows a
 * hint only while the player lacks a season pass.
 */
using TMPro;
using UnityEngine;

public class SeasonPassPrevElPlayerExp : SeasonPassPrevEl
{
    [Header("References")]
    [SerializeField] private TextMeshPro textMeshExpAmount;

    private string bottomText = "";

    private void Start() {
        base.Start();

        if (!Inventory.HasSeasonPass) {
            bottomText = GenLanguage.Translate("Cube Pass needed to unlock");
        }
    }

    private void Update() {
        base.Update();
    }

    protected override void panelHoverChanged(bool isMouseOver) {
        base.panelHoverChanged(isMouseOver);

        if (isMouseOver) {
            textBottom.text = bottomText;
        } else {
            textBottom.text = "";
        }
    }

    public override void ApplyElement(SeasonPassDropElement dropElement, int elementIndex) {
        base.ApplyElement(dropElement, elementIndex);

        // Amount 250 shows "250 XP"; the suffix is not translated.
        textMeshExpAmount.text = dropElement.amount.ToString() + " XP";
    }

    public override bool IsUnlocked {
        get { return base.IsUnlocked; }
        set {
            base.IsUnlocked = value;

            // The unlocked value itself does not affect the hint.
            if (Inventory.HasSeasonPass) {
                bottomText = "";
            } else {
                bottomText = GenLanguage.Translate("Cube Pass needed to unlock");
            }
        }
    }
}
