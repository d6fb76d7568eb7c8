/*
 * Shows a timed overlay for one highlight with the round number, the joined player names and the
 * highlight type, and fades two groups of images and texts in and out. Round, Playernames and
 * HighlightType are read once in Start, so they must be set before the first frame. Update runs
 * two independent fades, and the corner-panel fade destroys the whole object once it has faded
 * back out.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HighlightsInfoPanel : MonoBehaviour {
    [SerializeField]
    private ElvizoAnim roundFlyer;
    [SerializeField]
    private AnimationCurve animCurveRoundFlyer;
    [SerializeField]
    private Transform roundPos0;
    [SerializeField]
    private Transform roundPos1;
    [SerializeField]
    private ElvizoAnim playernamesFlyer;
    [SerializeField]
    private AnimationCurve animCurvePlayernamesFlyer;
    [SerializeField]
    private Transform playernamesPos0;
    [SerializeField]
    private Transform playernamesPos1;
    [SerializeField]
    private TextMeshProUGUI textMeshRound;
    [SerializeField]
    private TextMeshProUGUI textMeshPlayernames;
    [SerializeField]
    private TextMeshProUGUI textMeshHighlightType;

    [Space]
    [SerializeField]
    private Image[] imagesBlackFade;
    [SerializeField]
    private TextMeshProUGUI[] textsBlackFade;
    [SerializeField]
    private Image[] imagesBlackFadeCornerPanels;
    [SerializeField]
    private TextMeshProUGUI[] textsBlackFadeCornerPanels;
    [SerializeField]
    private AnimationCurve fadeAnim;
    [SerializeField]
    private Color[] destColors;
    [SerializeField]
    private Color[] textDestColors;

    [SerializeField]
    private Color[] destColorsCornerPanels;
    [SerializeField]
    private Color[] textDestColorsCornerPanels;

    [SerializeField]
    private float roundFlyerTime = 1;
    [SerializeField]
    private float playernamesFlyerTime = 1;

    [SerializeField]
    private float animTime = 1;
    [SerializeField]
    private float totalShowTime = 1;
    [SerializeField]
    private float totalShowTimeCornerPanel = 1;

    public int Round { get; set; }
    public string[] Playernames { get; set; } = new string[0];

    public string HighlightType { get; set; }

    /// <summary>
    /// Each fade switches to fading out once its own timer passes its show time, and it never
    /// switches back.
    /// </summary>
    private bool fadingIn = true;
    private bool fadingInCornerPanel = true;

    private float animS;
    private float animCornerPanelS;

    private float totalTimeS = 0;
    private float totalTimeCornerPanelS = 0;

    /// <summary>
    /// Maps a HighlightInstance.type byte to its label. 2 is the type set by the low-light
    /// heuristic, and any value other than 1 or 2 gets the generic label.
    /// </summary>
    public static string HighlightName(byte highlightType) {
        if (highlightType == 2) {
            return "Low-Light";
        } else if (highlightType == 1) {
            return "Close-Light";
        }
        return "Highlight";
    }

    // Start is called before the first frame update
    void Start() {
        textMeshRound.text = GenLanguage.Translate("Round") + " " + Round;
        textMeshHighlightType.text = HighlightType;
        // Names are joined with the translated "and", e.g. three names give "A and B and C"; with
        // no names the text is left unchanged.
        if (Playernames.Length != 0) {
            textMeshPlayernames.text = Playernames[0];
            for (int i = 1; i < Playernames.Length; i++) {
                textMeshPlayernames.text += " " + GenLanguage.Translate("and") + " " + Playernames[i];
            }
        }
        // The transform is placed at the start point, then Position is given the start point and
        // after that the end point.
        roundFlyer.transform.position = roundPos0.position;
        roundFlyer.Position = roundPos0.position;
        roundFlyer.Position = roundPos1.position;

        playernamesFlyer.transform.position = playernamesPos0.position;
        playernamesFlyer.Position = playernamesPos0.position;
        playernamesFlyer.Position = playernamesPos1.position;
    }

    // Update is called once per frame
    void Update() {
        totalTimeS += Time.deltaTime;
        if (totalTimeS >= totalShowTime) {
            fadingIn = false;
        }

        if (fadingIn) {
            // Progress moves by 1/animTime per second, so a full fade takes animTime seconds.
            animS += Time.deltaTime / animTime;
        } else {
            animS -= Time.deltaTime / animTime;
            if (animS <= 0) {
                animS = 0;
            }
        }

        // Keeps progress within 0..1, so fadeAnim is only evaluated on that range and fading out
        // starts from at most 1 however long the panel was held.
        animS = Mathf.Clamp(animS, 0, 1);

        for (int i = 0; i < imagesBlackFade.Length; i++) {
            // Colours go from transparent black to destColors[i], so destColors needs at least as
            // many entries as imagesBlackFade; the same holds for each colour array and its image
            // or text array below.
            imagesBlackFade[i].color = Color.Lerp(new Color(0, 0, 0, 0), destColors[i], fadeAnim.Evaluate(animS));
        }

        for (int i = 0; i < textsBlackFade.Length; i++) {
            textsBlackFade[i].color = Color.Lerp(new Color(0, 0, 0, 0), textDestColors[i], fadeAnim.Evaluate(animS));
        }

        totalTimeCornerPanelS += Time.deltaTime;
        // Timing example: with animTime 1 and totalShowTimeCornerPanel 3, the panel fades in
        // during the first second, holds, starts fading out at 3 s and is destroyed at about 4 s.
        if (totalTimeCornerPanelS >= totalShowTimeCornerPanel) {
            fadingInCornerPanel = false;
        }

        if (fadingInCornerPanel) {
            animCornerPanelS += Time.deltaTime / animTime;
        } else {
            animCornerPanelS -= Time.deltaTime / animTime;
            if (animCornerPanelS <= 0) {
                // Destroying the object ends both fades, so the panel's lifetime is set by the
                // corner-panel timer alone.
                Destroy(gameObject);
            }
        }

        animCornerPanelS = Mathf.Clamp(animCornerPanelS, 0, 1);

        for (int i = 0; i < imagesBlackFadeCornerPanels.Length; i++) {
            imagesBlackFadeCornerPanels[i].color = Color.Lerp(new Color(0, 0, 0, 0), destColorsCornerPanels[i], fadeAnim.Evaluate(animCornerPanelS));
        }

        for (int i = 0; i < textsBlackFadeCornerPanels.Length; i++) {
            textsBlackFadeCornerPanels[i].color = Color.Lerp(new Color(0, 0, 0, 0), textDestColorsCornerPanels[i], fadeAnim.Evaluate(animCornerPanelS));
        }
    }
}
