/*
 * Shows a slide-in list of the saved splitscreen profiles so one player can pick one, with an
 * extra entry at the end that opens the new-profile panel. ButtonSelectProfileClick rebuilds the
 * list from SplitscreenProfilesManager.Profiles, remembers which device and player asked, and
 * slides the list to posVisible. Each list entry calls back into ButtonSpecificProfileClicked or
 * ButtonAddNewProfileClick. Picking a profile stores it for the remembered player, hides the list,
 * ends the gamepad detector's device override and asks MainMenuOptions to refresh. While
 * isCurrentlySelecting is set, further open requests are ignored until a pick, ClosePanel or the
 * add-new button clears it.
 */
using System.Collections.Generic;
using UnityEngine;

public class MainMenuProfilesSelector : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private ElvizoAnim profilesListAnim;
    [SerializeField] private Transform posInvisible;
    [SerializeField] private Transform posVisible;
    [SerializeField] private ElvizoMenuScrollview scrollViewElements;
    [SerializeField] private MainMenuOptions mainMenuOptions;
    [SerializeField] private MainMenuNewProfilePanel newProfilePanel;

    [Space]
    [Header("Prefabs")]
    [SerializeField] private GameObject profileElementPrefab;
    [SerializeField] private GameObject newProfileElementPrefab;

    /// <summary>
    /// Profile entries built by the last refresh; they are destroyed and replaced on every refresh.
    /// </summary>
    List<MainMenuSelectableProfile> instProfiles = new List<MainMenuSelectableProfile>();
    /// <summary>
    /// Created once and kept across refreshes, so each refresh only re-adds it to the scroll view.
    /// </summary>
    private GameObject instAddNewProfileButton;

    /// <summary>
    /// Set while the list is open for one player; it stops ButtonSelectProfileClick from rebuilding
    /// the list or changing the target player mid-selection.
    /// </summary>
    private bool isCurrentlySelecting;
    /// <summary>
    /// Device and player index captured when the list opens. The player index decides whose profile
    /// is set; the device is only compared with -1 when the new-profile panel opens.
    /// </summary>
    private int currentSelectingDevice;
    private int currentSelectingPlayer;

    private GamepadDetectorMainMenu gamepadDetector;

    void Start() {
        // Looked up once; later profile picks use this cached reference.
        gamepadDetector = FindObjectOfType<GamepadDetectorMainMenu>();

        refreshScrollView();

        // Both the transform and the animation target are set to the hidden spot, so the list
        // starts hidden instead of sliding there from its scene position.
        profilesListAnim.transform.position = posInvisible.position;
        profilesListAnim.Position = posInvisible.position;
    }

    /// <summary>
    /// Show all profiles in a scroll view and the button to add a new profile
    /// </summary>
    private void refreshScrollView() {
        // Old entries are destroyed and the scroll view is cleared before rebuilding, so repeated
        // opens don't pile up duplicate entries.
        foreach (var profile in instProfiles) {
            Destroy(profile.gameObject);
        }
        instProfiles = new List<MainMenuSelectableProfile>();
        scrollViewElements.ClearElements();
        // One entry per stored profile, in array order; an empty array leaves only the add-new
        // button.
        for (int i = 0; i < SplitscreenProfilesManager.Profiles.Length; i++) {
            GameObject instProfile = Instantiate(profileElementPrefab, scrollViewElements.transform);
            MainMenuSelectableProfile mainMenuSelectableProfile = instProfile.GetComponent<MainMenuSelectableProfile>();
            mainMenuSelectableProfile.ProfileName = SplitscreenProfilesManager.Profiles[i].profileName;
            mainMenuSelectableProfile.UniqueProfileID = SplitscreenProfilesManager.Profiles[i].uniqueID;
            mainMenuSelectableProfile.MainMenuProfilesSelector = this;
            instProfiles.Add(mainMenuSelectableProfile);
            scrollViewElements.AddElement(instProfile.transform);
        }

        // Add button to add a new profile to the end os scrollview
        if (instAddNewProfileButton == null) {
            instAddNewProfileButton = Instantiate(newProfileElementPrefab, scrollViewElements.transform);
            instAddNewProfileButton.GetComponent<MainMenuSelectableProfile>().IsAddNewProfileButton = true;
            instAddNewProfileButton.GetComponent<MainMenuSelectableProfile>().MainMenuProfilesSelector = this;
        }
        // Re-added after the profile entries so it always sits last.
        scrollViewElements.AddElement(instAddNewProfileButton.transform);
    }

    void Update() {
        
    }

    public bool IsCurrentlyCreatingNewProfile {
        get { return newProfilePanel.IsPanelOpen; }
    }

    public void ClosePanel() {
        profilesListAnim.Position = posInvisible.position;
        isCurrentlySelecting = false;
    }

    public void ButtonAddNewProfileClick() {
        Debug.Log("Showing add new profile panel");
        // The panel is told whether a real device (anything but -1) opened the selection.
        newProfilePanel.ShowPanel(currentSelectingDevice != -1);
        profilesListAnim.Position = posInvisible.position;
        isCurrentlySelecting = false;
    }

    /// <summary>
    /// A freshly created profile is selected for the waiting player exactly as if its entry had
    /// been clicked.
    /// </summary>
    public void NewProfileAdded(int uniqueID) {
        ButtonSpecificProfileClicked(uniqueID);
    }

    public void ButtonSpecificProfileClicked(int profileUniqueID) {
        // Uses the player index captured in ButtonSelectProfileClick.
        SplitscreenProfilesManager.SetCurrentSelectedProfile(currentSelectingPlayer, profileUniqueID);
        isCurrentlySelecting = false;
        profilesListAnim.Position = posInvisible.position;

        gamepadDetector.FinishUseOverrideDevice();
        mainMenuOptions.RefreshSelectedProfiles(false, gamepadDetector.IsKeyboardActive);
    }

    /// <summary>
    /// Only slides the list back into view; isCurrentlySelecting stays false, as
    /// ButtonAddNewProfileClick left it.
    /// </summary>
    public void NewProfileAddedCanceled() {
        profilesListAnim.Position = posVisible.position;
    }
    
    public void ButtonSelectProfileClick(int device, int playerIndex) {
        // Ignored while a selection is in progress, so another player can't take over the open
        // list.
        if (!isCurrentlySelecting) {
            refreshScrollView();
            isCurrentlySelecting = true;
            currentSelectingDevice = device;
            currentSelectingPlayer = playerIndex;
            profilesListAnim.Position = posVisible.position;
        }
    }
}
