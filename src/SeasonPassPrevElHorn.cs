using TMPro;
using UnityEngine;

public class SeasonPassPrevElHorn : SeasonPassPrevEl
{
    AudioClip hornClip;
    private string bottomText = "";
    private string hornName = "";
    private float hornVolume = 1;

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

        hornName = Horns.Inst.horns[dropElement.id].hornName;
        if (!Horns.Inst.horns[dropElement.id].copyrightDeactivated) {
            hornClip = Horns.Inst.horns[dropElement.id].clip;
        }
        hornVolume = Horns.Inst.horns[dropElement.id].volume;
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

    public override void PanelClick() {
        base.PanelClick();

        if (hornClip != null) {
            // A new GameObject per click lets plays overlap. Each one is destroyed 0.1 s after the
            // clip ends; a 1.5 s clip is removed at 1.6 s.
            GameObject go = new GameObject("Horn Audio Source");
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = hornClip;
            source.volume = hornVolume;
            source.Play();

            Destroy(go, hornClip.length + 0.1f);
        }
    }
}
