/*
 * Preview tile for an obstacle credit reward. It shows the credit amount. Once the tile is
 * unlocked with a season pass, its hover text names the obstacle saved for this tile.
 */
using TMPro;
using UnityEngine;

public class SeasonPassPrevElObstacleExp : SeasonPassPrevEl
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

        // The amount is followed by the translated unit; in English, amount 50 shows "50 obstacle
        // credits".
        textMeshExpAmount.text = dropElement.amount.ToString() + GenLanguage.Translate(" obstacle credits");
    }

    public override bool IsUnlocked {
        get { return base.IsUnlocked; }
        set {
            base.IsUnlocked = value;

            // The obstacle type comes from a saved value keyed by elementIndex, defaulting to -1;
            // index 3 reads "season-pass-obs-exp-drop-3". ApplyElement must therefore run before
            // IsUnlocked is set.
            if (isUnlocked && Inventory.HasSeasonPass) {
                var obstacleType = (int)FileManager.GetValue("season-pass-obs-exp-drop-" + elementIndex, -1);
                bottomText = ObstacleCategories.Inst.GetBaseEvolvableObstacle(obstacleType).obstacleName;
            }
            else if (!Inventory.HasSeasonPass) {
                bottomText = GenLanguage.Translate("Cube Pass needed to unlock");
            }
            else {
                bottomText = "";
            }
        }
    }
}
