/*
 * Acts as one entry in the profile list. A normal entry shows a profile name and reports its ID
 * when clicked; when flagged as the add-new button, it instead asks the selector to open the
 * new-profile panel.
 */
using TMPro;
using UnityEngine;

public class MainMenuSelectableProfile : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private TextMeshPro textProfileName;

    void Start() {
        
    }

    void Update() {
        
    }

    /// <summary>
    /// Both the flag and MainMenuProfilesSelector are assigned by the selector right after it
    /// instantiates the entry.
    /// </summary>
    public void ButtonSelfClick() {
        if (IsAddNewProfileButton) {
            MainMenuProfilesSelector.ButtonAddNewProfileClick();
        } else {
            MainMenuProfilesSelector.ButtonSpecificProfileClicked(UniqueProfileID);
        }
    }

    private string profileName = "";
    public string ProfileName {
        get { return profileName; }
        set {
            profileName = value;
            // The setter pushes the name straight to the label.
            textProfileName.text = profileName;
        }
    }
    public int UniqueProfileID { get; set; }
    public MainMenuProfilesSelector MainMenuProfilesSelector { get; set; }
    public bool IsAddNewProfileButton { get; set; } = false;
}
