/*
 * Displays a skill's charges as a row of bars, plus a partial refill bar and a cooldown overlay,
 * and slides itself in and out. setNumCharges rebuilds the bars. useCharge moves a bar 10 units
 * down and starts the cooldown, refillPartial stretches one shared refill bar across the slot
 * being refilled, and refill hides that bar and moves the charge back up. A SkillMeterCooldown
 * wired up in Start drives the overlay and is ticked by Update. Start must therefore run before
 * setCooldown or setNumCharges.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;


public class SkillMeter : MonoBehaviour
{
    [SerializeField] private GameObject pointPrefab;
    [SerializeField] private Transform pointTransform;
    [SerializeField] private Transform posVisible;
    [SerializeField] private Transform posInvisible;
    [SerializeField] private ElvizoAnim selfAnim;
    [SerializeField] private SpriteRenderer iconSprite;
    [SerializeField] private SpriteRenderer cooldownSprite;
    [SerializeField] private TextMeshPro cooldownCounterText;
    [SerializeField] private Material refillMaterial;

    private List<GameObject> instElem = new List<GameObject>();
    private MeshRenderer instRefillElem;
    /// <summary>
    /// The gap between bars, as a fraction of the row's total width of 1.
    /// </summary>
    float margin = 0.01f;

    private float cooldown;
    private int charges;
    SkillMeterCooldown skillMeterCooldown = new SkillMeterCooldown();

    void Start()
    {
        selfAnim.transform.position = posInvisible.position;
        selfAnim.Position = posInvisible.position;

        skillMeterCooldown.SpriteRenderer = cooldownSprite;
        skillMeterCooldown.CooldownCounterText = cooldownCounterText;

        instRefillElem = Instantiate(pointPrefab, pointTransform).GetComponent<MeshRenderer>();
        instRefillElem.sharedMaterial = refillMaterial;
        instRefillElem.enabled = false;
    }

    public void Show()
    {
        selfAnim.Position = posVisible.position;
    }

    public void Hide()
    {
        selfAnim.Position = posInvisible.position;
    }

    void Update()
    {
        skillMeterCooldown.Update();
    }

    public void setCooldown(float cooldown)
    {
        this.cooldown = cooldown;
        skillMeterCooldown.Cooldown = cooldown;
    }

    public void setSprite(Sprite sprite)
    {
        iconSprite.sprite = sprite;
    }

    private float chargeWidth()
    {
        // Bars plus gaps fill a width of 1. For example, 3 charges give (1 - 0.02) / 3 ≈ 0.327
        // each.
        return (1f - margin * (charges - 1)) / charges;
    }
    private float chargePos(int charge)
    {
        float sw = chargeWidth();
        // Returns a bar's centre on a row spanning -0.5 to 0.5. With 3 charges, bar 0 sits at
        // about -0.337 and bar 2 at about 0.337.
        return charge * (sw + margin) - 0.5f + 0.5f * sw;
    }

    public void setNumCharges(int charges)
    {
        // Old bars are destroyed before rebuilding, so repeated calls do not stack bars.
        foreach (GameObject elem in instElem)
        {
            Destroy(elem);
        }
        instElem.Clear();
        instRefillElem.enabled = false;

        this.charges = charges;

        float sw = chargeWidth();

        for (int i = 0; i < charges; i++)
        {
            GameObject elem = Instantiate(pointPrefab, pointTransform);
            elem.transform.localScale = new Vector3(sw, 1f, 1f);
            elem.transform.localPosition = new Vector3(chargePos(i), 0f, 0f);
            instElem.Add(elem);
        }
    }

    public void useCharge(int index)
    {
        // Use and refill are opposite 10-unit moves, so a bar returns to its place only when each
        // use is matched by one refill.
        instElem[index].transform.Translate(0f, -10f, 0f, Space.Self);
        if (cooldown > 0f)
        {
            skillMeterCooldown.StartCooldown();
        }
    }

    public void toggleActive(bool active)
    {
        
    }

    public void refillPartial(int charge, float value)
    {
        float wholeWidth = chargeWidth();
        float sw = wholeWidth * value;
        instRefillElem.enabled = true;
        // The left edge stays on the slot's left edge while the width grows with value. For
        // example, 0.5 of a 0.327 slot gives a 0.163 bar starting where that charge begins.
        instRefillElem.transform.localPosition = new Vector3(charge * (wholeWidth + margin) - 0.5f + 0.5f * sw, 0f, 0f);
        instRefillElem.transform.localScale = new Vector3(sw, 1f, 1f);
    }
    public void refill(int charge)
    {
        instRefillElem.enabled = false;
        instElem[charge].transform.Translate(0f, 10f, 0f, Space.Self);
    }
}
