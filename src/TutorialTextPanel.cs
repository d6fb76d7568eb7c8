/*
 * Slides a text panel up, then types out DisplayText in translated form, playing a tick sound at
 * fixed spacing while the characters appear. It sets IsTextFullyShown once the typing time has
 * passed. HidePanel slides the panel back down, and the object destroys itself at the bottom.
 */
using UnityEngine;

public class TutorialTextPanel : MonoBehaviour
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
    private float s;
    private float ciffersPerSecond;

    private float textCifferSoundCooldown;
    private float playCifferSoundFor;

    // Start is called before the first frame update
    void Start()
    {
        // Both the text mesh and the animator start empty, so nothing shows while the panel rises.
        textAnim.GetComponent<TMPro.TextMeshPro>().text = "";
        textAnim.Text = "";
        ciffersPerSecond = textAnim.GetComponent<ElvizoAnimTextCifferer>().ciffersPerSecond;
        moveTransform.localPosition = posDown.localPosition;
    }

    // Update is called once per frame
    void Update()
    {
        if(isMovingUp)
        {
            float oldS = s;
            s += Time.deltaTime / animationTime;
            // DisplayText is read only at this crossing, so it must be set within animationTime of
            // the panel starting. Because oldS stays at 1 after clamping, this block runs once.
            if(oldS < 1f && s >= 1f)
            {
                string translatedText = GenLanguage.Translate(DisplayText);
                textAnim.Text = translatedText;
                playCifferSoundFor = translatedText.Length / ciffersPerSecond;
                textCifferSoundCooldown = 0f;
                // Invoke calls setTextShownFully by name after the typing time: 30 characters at
                // 15 per second flag the text as fully shown 2 seconds later.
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

    public string DisplayText { get; set; }
    public bool IsTextFullyShown { get; set; }

    public void HidePanel()
    {
        isMovingUp = false;
    }

    private void setTextShownFully()
    {
        IsTextFullyShown = true;
    }
}
