/*
 * Preview tile for an emote reward. It spawns the emote's prefab under emoteParent when the
 * element is applied and again on each click. Hovering shows a hint only while
 * Inventory.HasSeasonPass is false.
 */
using TMPro;
using UnityEngine;

public class SeasonPassPrevElEmote : SeasonPassPrevEl
{
    [SerializeField] private Transform emoteParent;

    private GameObject instEmote;
    private string bottomText = "";
    private string emoteName = "";

    /// <summary>
    /// This Start, and Update below, hide the base methods rather than overriding them; calling
    /// base keeps the text reset and the hover zoom working.
    /// </summary>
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

        spawnEmoteDemo();
    }

    /// <summary>
    /// The hint depends only on HasSeasonPass, not on the unlocked value passed in.
    /// </summary>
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

    public override void PanelClick() {
        base.PanelClick();

        spawnEmoteDemo();
    }

    private void spawnEmoteDemo() {
        if (element != null) {
            // element.id indexes EmotesContainer.Inst.emotes directly.
            var emoteObj = EmotesContainer.Inst.emotes[element.id];
            emoteName = emoteObj.GetComponent<Emote>().emoteName;

            // Any previous demo is destroyed first, so repeated clicks show only one emote.
            if (instEmote != null) {
                Destroy(instEmote);
            }
            instEmote = Instantiate(emoteObj, emoteParent);
            instEmote.transform.localPosition = Vector3.zero;
            instEmote.transform.localScale = new Vector3(1, 1, 1);
            // Sets the ElvizoMenuUI layer on the spawned object and all its children.
            Utils.SetLayerRecursively(instEmote, LayerMask.NameToLayer("ElvizoMenuUI"));

            // The demo removes itself 0.1 s after the emote's duration; a 2 s emote is removed at
            // 2.1 s.
            Destroy(instEmote, emoteObj.GetComponent<Emote>().duration + 0.1f);
        }
    }
}
