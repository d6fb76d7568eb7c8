/*
 * Slides a profile-name entry panel in and out, builds the name from typed text or on-screen
 * gamepad key buttons, and creates a splitscreen profile on confirm. ShowPanel clears the text,
 * optionally shows the gamepad keyboard and moves the animated element to its visible spot. Each
 * frame, Update caps the name length and counts down a delayed keyboard hide. Cancel and confirm
 * both end the gamepad detector's device override, slide the element back to its hidden spot,
 * schedule the keyboard to hide 0.5 s later and report to the profiles selector, while IsPanelOpen
 * mirrors the open state.
 */
using UnityEngine;

public class MainMenuNewProfilePanel : MonoBehaviour {
   
   [Space]
   [Header( "References" )]
   [SerializeField] private ElvizoAnim profilesListAnim;
   
   /// <summary>
   /// Target spots written into profilesListAnim.Position to hide or show the entry element.
   /// </summary>
   [SerializeField] private Transform posInvisible;
   [SerializeField] private Transform posVisible;

   [SerializeField] private ElvizoMenuInputField inputProfileName;

   /// <summary>
   /// Holds the on-screen key buttons that feed ButtonGamepadKeyClick; ShowPanel decides whether it
   /// appears.
   /// </summary>
   [SerializeField] private GameObject gamepadKeyboard;
   
   [Header( "Settings" )]
   [SerializeField] private int maxLengthProfileName = 8;
   
   [SerializeField]
   public MainMenuProfilesSelector mainMenuProfilesSelector;
   
   //Properties
   public bool IsPanelOpen { get; protected set; }
   
   //Internal Variables
   private float hideKeyboardDelayed = 0;
   /// <summary>
   /// Found once in Start and used by cancel and confirm to end its device override.
   /// </summary>
   private GamepadDetectorMainMenu gamepadDetector;

   //Private Functions
   
   // Start is called before the first frame update
   private void Start() {
      gamepadDetector = FindObjectOfType<GamepadDetectorMainMenu>();
      // Both the transform and the anim target are set, so the element starts at the hidden spot
      // and also targets it.
      profilesListAnim.transform.position = posInvisible.position;
      profilesListAnim.Position           = posInvisible.position;
      //hide keyboard
      gamepadKeyboard.SetActive(false);
   }   
   
   // Update is called once per frame
   private void Update() {
      // Overflow is cut here rather than in the input methods, so a name may exceed the limit for
      // at most one frame. With a limit of 8, "abcdefghij" becomes "abcdefgh". "=" is only
      // stripped in this branch and after the cut, so the result can be shorter than the limit.
      if ( inputProfileName.Text.Length > maxLengthProfileName ) {
         inputProfileName.Text = inputProfileName.Text.Substring( 0 , maxLengthProfileName );
         inputProfileName.Text = inputProfileName.Text.Replace( "=" , "" );
      }
      
      //Stuff to delay
      if ( hideKeyboardDelayed > 0 ) {
         // Counts down the 0.5 s set by cancel or confirm; on reaching zero it is pinned at 0 so
         // the keyboard is hidden exactly once.
         hideKeyboardDelayed -= Time.deltaTime;
         if ( hideKeyboardDelayed <= 0 ) {
            hideKeyboardDelayed = 0;
            gamepadKeyboard.SetActive(false);
         }
      }
   }

   //Public functions

   public void ButtonGamepadKeyClick( string key ) {
      // No length check here, because Update trims anything past the limit on the next frame.
      inputProfileName.Text += key;
   }

   public void ButtonBackspaceClick() {
      // Skips an empty name so Substring never gets a negative length.
      if ( inputProfileName.Text.Length > 0 ) {
         inputProfileName.Text = inputProfileName.Text.Substring( 0 , inputProfileName.Text.Length - 1 );
      }
   }
   
   public void ButtonCancelClick() {
      gamepadDetector.FinishUseOverrideDevice();
      profilesListAnim.Position = posInvisible.position;
      // The keyboard stays active while the element slides away and Update hides it after 0.5 s.
      hideKeyboardDelayed = 0.5f;
      mainMenuProfilesSelector.NewProfileAddedCanceled();
      IsPanelOpen = false;
   }

   public void ButtonConfirmClick() {
      // The override ends before the name is checked, so a rejected name still ends it while the
      // panel stays open.
      gamepadDetector.FinishUseOverrideDevice();
      string newName = inputProfileName.Text;
      // Length is counted after removing "=", so "a=b=" becomes "ab" (2 characters) and nothing is
      // created.
      newName = newName.Replace( "=" , "" );
      if ( newName.Length >= 3 ) {
         SplitscreenProfile newProfile = SplitscreenProfilesManager.AddNewProfile( newName );
         // The selector is given the uniqueID that SplitscreenProfilesManager assigned to the new
         // profile.
         mainMenuProfilesSelector.NewProfileAdded( newProfile.uniqueID );

         profilesListAnim.Position = posInvisible.position;
         hideKeyboardDelayed = 0.5f;
         IsPanelOpen = false;
      }
   }

   public void ShowPanel( bool showGamepadKeyboard ) {
      // Cleared on every show so a previous entry never carries over.
      inputProfileName.Text = "";
      gamepadKeyboard.SetActive( showGamepadKeyboard );
      profilesListAnim.Position = posVisible.position;
      IsPanelOpen = true;
   }
}
