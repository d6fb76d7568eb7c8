using UnityEngine;

/// <summary>
/// Coordinates the options screen. It shows up to four player profile slots and opens one of the
/// display, sound, gameplay, workshop or input panels at a time. Whenever another panel opens, the
/// open panels are applied or closed first.
/// </summary>
public class MainMenuOptions : MonoBehaviour {
   [Header( "References" )]
   [SerializeField] private MainMenuProfilesSelector profilesSelector;
   
   [SerializeField] private ElvizoAnim[] playerProfileElements;
   [SerializeField] private Transform[] playerProfileElementPossesInvisible;
   [SerializeField] private Transform[] playerProfileElementPossesVisible;
   [SerializeField] private ElvizoMenuButton[] playerProfileElementButtons;
   
   [SerializeField] private TMPro.TextMeshPro[] playerProfileTexts;
   [SerializeField] private TMPro.TextMeshPro[] playerProfileElementsDeviceNames;

   [SerializeField] private Transform inputSettingsPosVisible;
   [SerializeField] private Transform inputSettingsPosInvisible;
   
   [SerializeField] private MainMenuOptionsDisplay mainMenuOptionsDisplay;
   [SerializeField] private MainMenuOptionsSound mainMenuOptionsSound;
   [SerializeField] private MainMenuOptionsGameplay mainMenuOptionsGameplay;
   [SerializeField] private MainMenuWorkshop mainMenuWorkshop;
   
   [SerializeField] private MainMenuProfilesSelector mainMenuProfilesSelector;
   
   [Space]
   [Header( "Prefabs" )]
   [SerializeField] private GameObject prefabInputSettings;
   [SerializeField] private GameObject prefabProfileButtonBlink;
   
   //Properties
   public int AmountOfDevicesAvailable { get; protected set; }

   //Internal variables
   private bool isFirstPlayerKeyboard = true;
   private bool wasInstInputSettingsNull = true;
   private GameObject instInputSettings;
   private GamepadDetectorMainMenu gamepadDetector;
   
   //Private Functions
   
   // Start is called before the first frame update
   private void Start() {
      gamepadDetector = FindObjectOfType<GamepadDetectorMainMenu>();
      
      //At first, only display one profile selection for the "main player"
      playerProfileElements[0].Position = playerProfileElementPossesVisible[0].position;
      playerProfileElementButtons[0].IsDisabled = false;
      for ( int i = 1 ; i < playerProfileElements.Length ; i++ ) {
         playerProfileElementButtons[i].IsDisabled = true;
         playerProfileElements[i].transform.position = playerProfileElementPossesInvisible[i].position;
         playerProfileElements[i].Position = playerProfileElementPossesInvisible[i].position;
      }
      AmountOfDevicesAvailable = 1;

      RefreshSelectedProfiles( true, true );
   }   
   
   // Update is called once per frame
   private void Update() {
      //Code for choosing profiles
      bool instInputSettingsIsNull = instInputSettings == null;
      // Edge detection on the spawned input settings panel. The frame it appears only records the
      // state, and the frame after it is destroyed, by itself or by CancelAndClose, the device
      // override is released exactly once.
      if ( ( wasInstInputSettingsNull ) && ( !instInputSettingsIsNull ) ) {
         wasInstInputSettingsNull = false;
         return;
      }

      if ( ( !wasInstInputSettingsNull ) && instInputSettingsIsNull) {
         gamepadDetector.FinishUseOverrideDevice();
         wasInstInputSettingsNull = true;
      }
   }

   //Public Functions

   public void RefreshSelectedProfiles( bool onlyUpdateTexts, bool isFirstPlayerKeyboard ) {
      //Refresh the texts
      for ( int i = 0 ; i < 4 ; i++ ) {
         SplitscreenProfile profile = SplitscreenProfilesManager.GetProfileById( SplitscreenProfilesManager.GetCurrentSelectedProfile( i ) );
         if ( profile != null ) {
            playerProfileTexts[i].text = profile.profileName;
            // Write the mappings to an input file
            if ( !onlyUpdateTexts ) {
               string fileName = ElvizoInputManager.filePathPre + i + ".inp";
               profile.AssociatedInputMapping.WriteToFile( fileName , isFirstPlayerKeyboard ? i - 1 : i );
            }
         }
      }

      if ( !onlyUpdateTexts ) {
         ElvizoInputManager inputManagerInReal = FindObjectOfType<ElvizoInputManager>();
         if ( inputManagerInReal != null ) {
            inputManagerInReal.RefreshMappingsFromFiles();
         }
      }
   }

   /// <summary>
   /// devices is indexed by slot and an empty string means no device. A keyboard in slot 0 shifts
   /// every device index down by one. AmountOfDevicesAvailable only grows here, to the highest slot
   /// that was newly enabled.
   /// </summary>
   public void SetActiveDevices( string[] devices ) {
      isFirstPlayerKeyboard = ( devices[ 0 ] == "Keyboard" );

      for ( int i = 0 ; i < devices.Length ; i++ ) {
         playerProfileElementsDeviceNames[ i ].text = devices[ i ];
         if ( ( devices[ i ].Length > 0 ) && ( playerProfileElementButtons[ i ].IsDisabled ) ) {
            //IF device has string and was disabled before 
            //Enable this device to be selectable
            playerProfileElementButtons[ i ].IsDisabled = false;
            playerProfileElements[ i ].Position = playerProfileElementPossesVisible[ i ].position;
            
            AmountOfDevicesAvailable = i + 1;
         }
         else if ( ( devices[ i ].Length == 0 ) && ( !playerProfileElementButtons[ i ].IsDisabled ) ) {
            //IF device has no string and was enabled before 
            //Disable this device to be selectable
            playerProfileElementButtons[ i ].IsDisabled = true;
            playerProfileElements[ i ].Position = playerProfileElementPossesInvisible[ i ].position;
         }
      }
      
      //Refresh the profiles for each input device with new amount of devices
      RefreshSelectedProfiles( true , isFirstPlayerKeyboard );
   }

   public void ButtonSelectProfileClick( int buttonIndex ) {
      // Slot index and device index differ by one when the keyboard takes slot 0. Both are passed
      // on so the receivers can tell them apart.
      int buttonIndexActual = buttonIndex;
      if ( isFirstPlayerKeyboard ) {
         buttonIndexActual--;
      }

      
      //if the other panels are open, close them
      if ( instInputSettings != null ) {
         instInputSettings.GetComponent<ElvizoInputSettings>().CancelAndClose();
         instInputSettings = null;
         gamepadDetector.FinishUseOverrideDevice();
         wasInstInputSettingsNull = true;
      }
      // Opening the profile list applies the other panels and so saves their current values. It
      // does not discard them.
      mainMenuOptionsDisplay.ButtonApplyClick();
      mainMenuOptionsSound.ButtonApplyClick();
      mainMenuOptionsGameplay.ButtonApplyClick();
      mainMenuWorkshop.HidePanel();
      
      gamepadDetector.OverrideUseDevice( buttonIndexActual , buttonIndex );
      
      //Forward the delegate to the other component that handles this input
      profilesSelector.ButtonSelectProfileClick( buttonIndexActual , buttonIndex );
   }

   public void ButtonChangeInputsClick( int buttonIndex ) {
      //if the other panels are open, close them
      mainMenuOptionsDisplay.ButtonApplyClick();
      mainMenuOptionsSound.ButtonApplyClick();
      mainMenuOptionsGameplay.ButtonApplyClick();
      mainMenuWorkshop.HidePanel();
      
      //if NOT currently making a new profile
      if ( !profilesSelector.IsCurrentlyCreatingNewProfile ) {
         //close the list with profiles
         profilesSelector.ClosePanel();
         // The button toggles. A second press while input settings are open closes them.
         if ( instInputSettings == null ) {
            //Open the input settings for the profile selected

            //If your own profile is the default one
            if ( SplitscreenProfilesManager.GetProfileById( SplitscreenProfilesManager.GetCurrentSelectedProfile( buttonIndex ) ).GetType() == typeof( SplitscreenProfileDefault ) ) {
               //Select that profile
               int buttonIndexActual = buttonIndex;
               if ( isFirstPlayerKeyboard ) {
                  buttonIndexActual--;
               }
               profilesSelector.ButtonSelectProfileClick( buttonIndexActual , buttonIndex );

               //And immediately create a new profile
               mainMenuProfilesSelector.ButtonAddNewProfileClick();
            }
            else {
               //Open the panel, granted, that there is already a profile (one that is not default)
               
               //create the input settings panel          
               gamepadDetector.OverrideUseDevice( isFirstPlayerKeyboard ? buttonIndex - 1 : buttonIndex , buttonIndex );
               instInputSettings = Instantiate( prefabInputSettings , transform );
               instInputSettings.transform.position = inputSettingsPosInvisible.position;
               instInputSettings.transform.localScale = inputSettingsPosInvisible.localScale;
               instInputSettings.transform.rotation = inputSettingsPosInvisible.rotation;
               // The animation target is set to the hidden position and then to the visible one,
               // so the panel slides in from the hidden anchor.
               instInputSettings.GetComponent<ElvizoAnim>().Position = inputSettingsPosInvisible.position;
               instInputSettings.GetComponent<ElvizoAnim>().Position = inputSettingsPosVisible.position;
               ElvizoInputSettings inputSettings = instInputSettings.GetComponent<ElvizoInputSettings>();
               int profileIndex = SplitscreenProfilesManager.GetProfileById( SplitscreenProfilesManager.GetCurrentSelectedProfile( buttonIndex ) ).uniqueID;
               // Edits go to the profile's own file under its unique id, not to the per-slot file
               // written by RefreshSelectedProfiles.
               inputSettings.OverrideInputMappingFile = "./profiles/" + profileIndex +"/inputs.inp";
               inputSettings.OpenPlayer = buttonIndex;
               inputSettings.OverrideOpenInputDevice = isFirstPlayerKeyboard ? buttonIndex - 1 : buttonIndex;
               inputSettings.InvisiblePosTransform = inputSettingsPosInvisible;
            }
         }
         else {
            //Close the panel
            gamepadDetector.FinishUseOverrideDevice();
            instInputSettings.GetComponent<ElvizoInputSettings>().CancelAndClose();
            instInputSettings = null;
         }
      }
   }
   
   //display
   public void ButtonDisplayClick() {
      //if the other panels are open, close them
      mainMenuOptionsSound.ButtonApplyClick();
      mainMenuOptionsGameplay.ButtonApplyClick();
      mainMenuWorkshop.HidePanel();

      // Hiding does not apply, so unapplied display choices stay in memory until the next apply.
      if ( mainMenuOptionsDisplay.IsPanelVisible ) {
         mainMenuOptionsDisplay.HidePanel();
      }
      else {
         //if NOT currently making a new profile
         if ( !profilesSelector.IsCurrentlyCreatingNewProfile ) {
            //close the profile panel
            if ( instInputSettings != null ) {
               instInputSettings.GetComponent<ElvizoInputSettings>().CancelAndClose();
               instInputSettings = null;
            }
            
            profilesSelector.ClosePanel();
            //open this panel
            mainMenuOptionsDisplay.ShowPanel();
         }
      }
   }
   
   //sound
   public void ButtonSoundClick() {
      //if the other panels are open, close them
      mainMenuOptionsDisplay.ButtonApplyClick();
      mainMenuOptionsGameplay.ButtonApplyClick();
      mainMenuWorkshop.HidePanel();
      
      if ( mainMenuOptionsSound.IsPanelVisible ) {
         mainMenuOptionsSound.HidePanel();
      }
      else {
      
         //if NOT currently making a new profile
         if ( !profilesSelector.IsCurrentlyCreatingNewProfile ) {
            //close the profile panel
            if ( instInputSettings != null ) {
               instInputSettings.GetComponent<ElvizoInputSettings>().CancelAndClose();
               instInputSettings = null;
            }
            
            profilesSelector.ClosePanel();
            //open this panel
            mainMenuOptionsSound.ShowPanel();
         }
      }
   }
   
   //gameplay
   public void ButtonGameplayClick() {
      //if the other panels are open, close them
      mainMenuOptionsSound.ButtonApplyClick();
      mainMenuOptionsDisplay.ButtonApplyClick();
      mainMenuWorkshop.HidePanel();
      
      if ( mainMenuOptionsGameplay.IsPanelVisible ) {
         mainMenuOptionsGameplay.HidePanel();
      }
      else {
      
         //if NOT currently making a new profile
         if ( !profilesSelector.IsCurrentlyCreatingNewProfile ) {
            //close the profile panel
            if ( instInputSettings != null ) {
               instInputSettings.GetComponent<ElvizoInputSettings>().CancelAndClose();
               instInputSettings = null;
            }
            
            profilesSelector.ClosePanel();
            //open this panel
            mainMenuOptionsGameplay.ShowPanel();
         }
      }
   }
   
   public void ButtonWorkshopClick() {
      //if the other panels are open, close them
      mainMenuOptionsSound.ButtonApplyClick();
      mainMenuOptionsDisplay.ButtonApplyClick();
      mainMenuOptionsGameplay.ButtonApplyClick();
      
      if ( mainMenuWorkshop.IsPanelVisible ) {
         mainMenuWorkshop.HidePanel();
      }
      else {
      
         //if NOT currently making a new profile
         if ( !profilesSelector.IsCurrentlyCreatingNewProfile ) {
            //close the profile panel
            if ( instInputSettings != null ) {
               instInputSettings.GetComponent<ElvizoInputSettings>().CancelAndClose();
               instInputSettings = null;
            }
            
            profilesSelector.ClosePanel();
            //open this panel
            mainMenuWorkshop.ShowPanel();
         }
      }
   }
}
