/*
 * Shows a one-time prompt that offers the tutorial, and removes itself at start if the player has
 * already played the tutorial or dismissed this prompt. A yes answer hides the buttons and shows
 * translated text. Two seconds later it reveals a smiley with a sound, and after five it starts
 * the tutorial through the lobby. A no answer records the dismissal and shrinks the panel away.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class HopInTutorial : MonoBehaviour
{
    [SerializeField]
    string textYesClick = "";
    [SerializeField]
    string textNoClick = "";

    [SerializeField]
    ElvizoAnim animTextCifferer;
    [SerializeField]
    ElvizoAnim buttonsAnim;
    [SerializeField]
    Transform buttonsInvisible;
    [SerializeField]
    ElvizoAnim selfAnim;
    [SerializeField]
    MatchmakingLobby matchmakingLobby;
    [SerializeField]
    GameObject smiley;

    void Start()
    {
		smiley.SetActive(false);
        if(Inventory.HasPlayedTutorialOnce || Inventory.HasSeenTutorialPanel)
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {
        
    }

    public void ButtonYesClick()
    {
        buttonsAnim.LocalPosition = buttonsInvisible.localPosition;
        animTextCifferer.Text = GenLanguage.Translate(textYesClick);
        // Invoke finds the method by its name, so renaming goToTutorial or activateSmiley silently
        // stops these delayed calls.
        Invoke("goToTutorial", 5f);
        Invoke("activateSmiley", 2f);
    }

    public void ButtonNoClick()
    {
        buttonsAnim.LocalPosition = buttonsInvisible.localPosition;
        animTextCifferer.Text = GenLanguage.Translate(textNoClick);
        Inventory.HasSeenTutorialPanel = true;
        Invoke("scaleDownSelf", 5f);
    }

    void scaleDownSelf()
    {
        selfAnim.Scale = Vector3.zero;
        Destroy(gameObject, 1f);
    }

    void activateSmiley()
    {
        AudioManager.Play("Smiley_Appear");
        smiley.SetActive(true);
    }

    void goToTutorial()
    {
        matchmakingLobby.ButtonPlayTutorialClick();
    }
}
