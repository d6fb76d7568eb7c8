using UnityEngine;

/// <summary>
/// Trigger that shows its text and hint once, on the first player contact.
/// </summary>
public class TutorialTextTrigger : MonoBehaviour
{
    [SerializeField]
    private string text = "";
    [SerializeField]
    private string textStaticHint = "";
    [SerializeField]
    private KeyHintSprite keyHintSprite;

    private bool shown;
    private TutorialManager tutorialManager;

    // Start is called before the first frame update
    void Start()
    {
        tutorialManager = FindObjectOfType<TutorialManager>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player" && !shown)
        {
            // The flag is set before the call so the text is never queued twice for this trigger.
            shown = true;
            tutorialManager.ShowText(text, textStaticHint, keyHintSprite);
        }
    }
}
