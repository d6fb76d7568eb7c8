/*
 * Validates a name typed into a menu input field and stores it in SteamSelfInfo.SelfName and under
 * the "itch-playername" key through FileManager. It then collapses the panel and destroys it,
 * while invalid names get a translated error message instead.
 */
using UnityEngine;

public class AskPlayername : MonoBehaviour
{
    [Header("References")]
    [SerializeField]
    private ElvizoAnim selfAnim;
    [SerializeField]
    private ElvizoMenuInputField inputFieldName;
    [SerializeField]
    private ElvizoAnim textErrorAnim;

    // Start is called before the first frame update
    void Start()
    {
        Destroy(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ButtonOKClick()
    {
        // Accepted names are 1 to 19 characters without '_'. A 20-character name fails even if it
        // contains an underscore and gets "Faulty name".
        if (inputFieldName.Text.Length > 0 && inputFieldName.Text.Length < 20 && !inputFieldName.Text.Contains("_"))
        {
            SteamSelfInfo.SelfName = inputFieldName.Text;
            FileManager.SetValue("itch-playername", inputFieldName.Text);
            // Collapsing Y to zero gives the 0.7 s destroy delay below an animation to play out
            // before removal.
            selfAnim.Scale = new Vector3(1f, 0f, 1f);
            textErrorAnim.Text = "";
            Destroy(gameObject, 0.7f);
        }
        else if(inputFieldName.Text.Length > 0 && inputFieldName.Text.Length < 20 && inputFieldName.Text.Contains("_"))
        {
            textErrorAnim.Text = GenLanguage.Translate("Name cannot contain '_'");
        }
        else
        {
            textErrorAnim.Text = GenLanguage.Translate("Faulty name");
        }
    }
}
