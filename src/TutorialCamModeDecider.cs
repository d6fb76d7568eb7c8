/*
 * Slides a panel up, then types out a translated question asking the player to choose a camera
 * mode, ticking a sound at fixed spacing while the text appears. A button choice stores the auto
 * camera turn option and sets IsDecided. HidePanel hands cursor visibility back and slides the
 * panel down until it destroys itself. The menu raycaster is found in Start and forced to show the
 * cursor while the panel is up.
 */
using UnityEngine;

public class TutorialCamModeDecider : MonoBehaviour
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
    private ElvizoAnim textAnim;
    [SerializeField]
    private float animationTime = 0.4f;
    [SerializeField]
    private float textCifferSoundSpacing = 0.3f;

    private bool isMovingUp = true;
    private ElvizoMenuRaycaster menuRaycaster;
    private float s;
    private float ciffersPerSecond;

    private float textCifferSoundCooldown;
    private float playCifferSoundFor;

    // Start is called before the first frame update
    void Start()
    {
        menuRaycaster = FindObjectOfType<ElvizoMenuRaycaster>();
        textAnim.GetComponent<TMPro.TextMeshPro>().text = "";
        textAnim.Text = "";
        ciffersPerSecond = textAnim.GetComponent<ElvizoAnimTextCifferer>().ciffersPerSecond;
        menuRaycaster.OverrideCursorVisible = true;
        moveTransform.localPosition = posDown.localPosition;
    }

    // Update is called once per frame
    void Update()
    {
        if(isMovingUp)
        {
            float oldS = s;
            s += Time.deltaTime / animationTime;
            // The crossing is tested before clamping. Once s is clamped to 1, the next frame has
            // oldS equal to 1, so the text is set only once; hiding before the top is reached
            // skips it entirely.
            if(oldS < 1f && s >= 1f)
            {
                string translatedText = GenLanguage.Translate("Which do you prefer? (Can be changed in options later)");
                textAnim.Text = translatedText;
                // This is the typing time in seconds: 40 characters at 20 per second give 2
                // seconds, and during that time the sound below plays about every
                // textCifferSoundSpacing, roughly seven times at 0.3.
                playCifferSoundFor = translatedText.Length / ciffersPerSecond;
                textCifferSoundCooldown = 0f;
                Invoke("setTextShownFully", translatedText.Length / (ciffersPerSecond));
            }
        } else
        {
            s -= Time.deltaTime / animationTime;
            if (s <= 0)
            {
                Destroy(gameObject);
            }
        }
        s = Mathf.Clamp(s, 0, 1f);
        moveTransform.localPosition = Vector3.Lerp(posDown.localPosition, posUp.localPosition, animationCurveMove.Evaluate(s));
        
        if(playCifferSoundFor > 0f)
        {
            playCifferSoundFor -= Time.deltaTime;
            textCifferSoundCooldown -= Time.deltaTime;
            if(textCifferSoundCooldown <= 0f)
            {
                textCifferSoundCooldown = textCifferSoundSpacing;
                AudioManager.Play("Text_Ciffer");
            }
        }
    }

    public bool IsDecided { get; protected set; }
    public void ButtonCamModeClicked(int mode)
    {
        // Mode 1 turns automatic camera turning on; any other value stores false.
        FileManager.SetValue("options-gameplay-autocamturn", mode == 1);
        IsDecided = true;
    }
    public PlayerMovement PlayerMovement { get; set; }
    public string DisplayText { get; set; }
    public bool IsTextFullyShown { get; set; }

    public void HidePanel()
    {
        menuRaycaster.OverrideCursorVisible = false;
        isMovingUp = false;
    }

    private void setTextShownFully()
    {
    }
}
