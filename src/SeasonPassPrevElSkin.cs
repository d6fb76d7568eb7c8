/*
 * Preview tile for a skin reward. ApplyElement puts the skin's material on the preview mesh and,
 * when the skin defines them, spawns a hat and a replacement mesh under that mesh on the
 * ElvizoMenuUI layer. The hover hint follows the same season-pass rule as the other tiles.
 */
using TMPro;
using UnityEngine;

public class SeasonPassPrevElSkin : SeasonPassPrevEl
{
    [Header("References")]
    [SerializeField] private MeshRenderer skinMeshRenderer;

    private string bottomText = "";

    private Transform instHat;
    private Transform instSkinMesh;

    private void Start() {
        base.Start();

        if (!Inventory.HasSeasonPass) {
            bottomText = GenLanguage.Translate("Cube Pass needed to unlock");
        }
    }

    private void Update() {
        base.Update();

        // Pins the hat to its parent's origin every frame, undoing any local movement.
        if (instHat != null) {
            instHat.localPosition = Vector3.zero;
        }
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

        // The material is set even when a replacement mesh later hides this renderer.
        skinMeshRenderer.sharedMaterial = Skins.Inst.skins[dropElement.id].skinMaterial;

        if (Skins.Inst.skins[dropElement.id].prefabHat != null) {
            // Parented to the preview mesh so it follows the tile's zoom; its scale and position
            // are reset to match the parent.
            var hat = Instantiate(Skins.Inst.skins[dropElement.id].prefabHat, skinMeshRenderer.transform);
            instHat = hat.transform;
            instHat.transform.localScale = new Vector3(1, 1, 1);
            instHat.transform.localPosition = Vector3.zero;
            Utils.SetLayerRecursively(hat, LayerMask.NameToLayer("ElvizoMenuUI"));
        }

        if (Skins.Inst.skins[dropElement.id].skinMeshPrefab != null) {
            // The plain mesh is hidden so that only the skin's own mesh shows.
            skinMeshRenderer.enabled = false;

            var skinMesh = Instantiate(Skins.Inst.skins[dropElement.id].skinMeshPrefab, skinMeshRenderer.transform);
            instSkinMesh = skinMesh.transform;
            instSkinMesh.transform.localScale = new Vector3(1, 1, 1);
            instSkinMesh.transform.localPosition = Vector3.zero;
            Utils.SetLayerRecursively(skinMesh, LayerMask.NameToLayer("ElvizoMenuUI"));
        }
    }

    public override bool IsUnlocked {
        get { return base.IsUnlocked; }
        set {
            base.IsUnlocked = value;

            if (Inventory.HasSeasonPass) {
                bottomText = "";
            } else {
                bottomText = GenLanguage.Translate("Cube Pass needed to unlock");
            }
        }
    }
}
