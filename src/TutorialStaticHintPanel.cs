/*
 * Slides a hint panel up as soon as it starts and keeps it there until HidePanel slides it back
 * down and destroys it. Callers set the hint text, which is shown translated, and an optional key
 * sprite chosen by the enum's numeric value.
 */
using UnityEngine;

public class TutorialStaticHintPanel : MonoBehaviour
{
    [SerializeField]
    private AnimationCurve animationCurveMove;
    [SerializeField]
    private Transform posDown;
    [SerializeField]
    private Transform posUp;
    [SerializeField]
    private Transform moveTransform;
    [SerializeField]
    private float animationTime = 0.4f;

    private bool isShown = true;
    private float s;
    private string displayedText = "";
    private float ciffersPerSecond;
    [SerializeField]
    private TMPro.TextMeshPro textMeshHint;
    [SerializeField]
    private SpriteRenderer spriteRendererHint;
    [SerializeField]
    private Sprite[] keyHintSprites;
    private KeyHintSprite keySpriteHint = KeyHintSprite.NONE;

    // Start is called before the first frame update
    void Start()
    {
        moveTransform.localPosition = posDown.localPosition;
    }

    // Update is called once per frame
    void Update()
    {
        if (isShown)
        {
            s += Time.deltaTime / animationTime;
        }
        else
        {
            s -= Time.deltaTime / animationTime;
            if (s <= 0)
            {
                Destroy(gameObject);
            }
        }
        // Clamping keeps s between 0 and 1, so the curve is sampled in range and a later hide
        // slides down over at most animationTime.
        s = Mathf.Clamp(s, 0, 1f);
        moveTransform.localPosition = Vector3.Lerp(posDown.localPosition, posUp.localPosition, animationCurveMove.Evaluate(s));
    }

    public string DisplayText
    {
        get => displayedText;
        set
        {
            // The untranslated value is kept, so the getter returns what was set rather than the
            // translated text.
            displayedText = value;
            textMeshHint.text = GenLanguage.Translate(displayedText);
        }
    }
    public KeyHintSprite DisplayedKeySpriteHint {
        get => keySpriteHint;
        set
        {
            keySpriteHint = value;
            if(keySpriteHint == KeyHintSprite.NONE)
            {
                spriteRendererHint.sprite = null;
            } else
            {
                int intVal = (int)keySpriteHint;
                // The enum value doubles as the index into the sprite array; a value outside the
                // array leaves the previous sprite in place.
                if (intVal >= 0 && intVal < keyHintSprites.Length)
                    spriteRendererHint.sprite = keyHintSprites[intVal];
            }
        } }

    public void HidePanel()
    {
        isShown = false;
    }
}
