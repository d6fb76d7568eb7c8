/*
 * Runs the gameplay options panel for auto camera turn, in-game hints, mouse sensitivity, kill
 * elements and language. RefreshElements fills the controls from saved FileManager values, and
 * nothing is stored until ButtonApplyClick. Each frame, Update keeps the 0–1 sensitivity slider
 * and its whole-number text field in step, working out which one changed from the last values it
 * saw. Applying a different language reloads the main menu through the loading scene.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuOptionsGameplay : MonoBehaviour {
   [Header( "References" )]
   [SerializeField] private ElvizoAnim animPanel;
   
   [SerializeField] private Transform posVisible;
   [SerializeField] private Transform posInvisible;
   
   [SerializeField] private ElvizoMenuCheckbox checkboxAutoCamTurn;
   [SerializeField] private ElvizoMenuCheckbox checkboxIngameHints;
   [SerializeField] private ElvizoMenuSlider sliderMouseSensitivity;
   [SerializeField] private ElvizoMenuInputField inputMouseSensitivity;
   [SerializeField] private TMPro.TextMeshPro textCurrentLanguage;
   [SerializeField] private ElvizoMenuInputField inputPlayernameItch;
   /// <summary>
   /// Start shows nonItchElements and hides itchElements.
   /// </summary>
   [SerializeField] private GameObject itchElements;
   [SerializeField] private GameObject nonItchElements;
   [SerializeField] private ElvizoMenuCheckbox checkboxKillElements;

   /// <summary>
   /// Scale between slider and text: slider 0.55 shows as "55" and text "73" sets the slider to
   /// 0.73.
   /// </summary>
   public static float mouseSensitivityFactor = 100.0f;
   
   //Properties
   public bool IsPanelVisible { get; protected set; }
   
   //Internal variables
   private string[] possibleLanguages;
   /// <summary>
   /// Index into possibleLanguages; the language buttons wrap it around at both ends.
   /// </summary>
   private int curLanguageIndex = 0;
   
   /// <summary>
   /// Last values Update saw, used to tell which of the two controls the user moved.
   /// </summary>
   private int oldMouseSensInputField;
   private float oldMouseSensSlider;
   
   //Private functions
   
   // Start is called before the first frame update
   private void Start() {
      itchElements.SetActive( false );
      nonItchElements.SetActive( true );
      
      animPanel.transform.position = posInvisible.position;
      animPanel.Position = posInvisible.position;

      // Copies language names and selects the one matching Inventory.SelectedLanguage; with no
      // match the index stays 0.
      possibleLanguages = new string[ GenLanguage.AllLanguages.Length ];
      for ( int i = 0 ; i < possibleLanguages.Length ; i++ ) {
         possibleLanguages[ i ] = GenLanguage.AllLanguages[ i ].LanguageName;
         if ( possibleLanguages[ i ] == Inventory.SelectedLanguage ) {
            curLanguageIndex = i;
         }
      }
      
      RefreshElements();
   }

   private void RefreshElements() {
      // Every control is reloaded from saved values, so calling this after a language step also
      // resets unsaved checkbox and slider edits.
      bool isTurnOn = (bool)FileManager.GetValue( "options-gameplay-autocamturn" , true );
      checkboxAutoCamTurn.IsChecked = isTurnOn;
      bool isHintsOn = (bool)FileManager.GetValue( "options-gameplay-hints" , true );
      checkboxIngameHints.IsChecked = isHintsOn;
      // Default 0.55 when nothing is saved; the (int) cast truncates, so 0.557 shows as "55".
      float mouseSens = (float)FileManager.GetValue( "options-gameplay-mouse-sensitivity" , 0.55f );
      sliderMouseSensitivity.SliderValue = Mathf.Clamp( mouseSens , 0.0f , 1.0f );
      inputMouseSensitivity.Text = ( (int)( mouseSens * mouseSensitivityFactor ) ).ToString();
      textCurrentLanguage.text = possibleLanguages[ curLanguageIndex ];
      
      bool isKillElementsOn = (bool)FileManager.GetValue( "options-gameplay-killelements" , true );
      checkboxKillElements.IsChecked = isKillElementsOn;
   }
   
   // Update is called once per frame
   private void Update() {
      //Make sure the slider and the input field correspond to each other
      try {
         // Convert.ToInt32 throws on non-numeric or empty text; the catch leaves the slider
         // unchanged until the text parses.
         int curMouseSensFromInputField = Convert.ToInt32( inputMouseSensitivity.Text );
         if ( curMouseSensFromInputField != oldMouseSensInputField ) {
            oldMouseSensInputField = curMouseSensFromInputField;
            //Apply change to slider as well
            sliderMouseSensitivity.SliderValue = Mathf.Clamp( (float)curMouseSensFromInputField / mouseSensitivityFactor , 0.0f , 1.0f );
            oldMouseSensSlider = sliderMouseSensitivity.SliderValue;
         }
      } catch ( Exception ) {
         //failed to convert = not treat input
      }
      
      //------------
      if ( sliderMouseSensitivity.SliderValue != oldMouseSensSlider ) {
         // A moved slider rewrites the text, e.g. 0.734 becomes "73".
         oldMouseSensSlider = sliderMouseSensitivity.SliderValue;
         //Apply change to input field as well
         inputMouseSensitivity.Text = ( (int)( oldMouseSensSlider * mouseSensitivityFactor ) ).ToString();
         // The parsed text is recorded so the input-field check on the next frame sees no change.
         oldMouseSensInputField = Convert.ToInt32( inputMouseSensitivity.Text );
      }
   }

   //Public functions

   public void ShowPanel() {
      IsPanelVisible = true;
      
      animPanel.Position = posVisible.position;

      // Selection is recomputed in case the selected language changed since Start.
      for ( int i = 0 ; i < possibleLanguages.Length ; i++ ) {
         if ( possibleLanguages[ i ] == Inventory.SelectedLanguage ) {
            curLanguageIndex = i;
         }
      }
      
      RefreshElements();
   }
   
   public void HidePanel() {
      IsPanelVisible = false;
      animPanel.Position = posInvisible.position;
   }

   public void ButtonApplyClick() {
      if ( IsPanelVisible ) {
         //Confirm all values and apply all settings
         FileManager.SetValue( "options-gameplay-autocamturn" , checkboxAutoCamTurn.IsChecked );
         FileManager.SetValue( "options-gameplay-hints" , checkboxIngameHints.IsChecked );
         
         try {
            int curMouseSensFromInputField = Convert.ToInt32( inputMouseSensitivity.Text );
            // Saved from the text, divided but not clamped, so "150" is stored as 1.5; if the text
            // does not parse, the slider value is saved instead.
            FileManager.SetValue( "options-gameplay-mouse-sensitivity" , curMouseSensFromInputField / mouseSensitivityFactor );
         } catch ( Exception ) {
            FileManager.SetValue( "options-gameplay-mouse-sensitivity" , sliderMouseSensitivity.SliderValue );
         }
         
         FileManager.SetValue( "options-gameplay-killelements" , checkboxKillElements.IsChecked );
         
         string oldLang = Inventory.SelectedLanguage;
         Inventory.SelectedLanguage = possibleLanguages[ curLanguageIndex ];
         // Only a real language change reloads: the loading scene is told to come back to
         // "MainMenuArrangement".
         if ( oldLang != Inventory.SelectedLanguage ) {
            LoadingScene.SceneToLoad = "MainMenuArrangement";
            SceneManager.LoadScene( "Loading" );
         }
      }
      
      // Hides even when not visible, which lets other buttons call this just to close the panel.
      HidePanel();
   }

   public void ButtonCloseCancelClick() {
      HidePanel();
   }

   public void ButtonChangeLanguageClick( bool up ) { 
      if ( up ) {
         curLanguageIndex++;
         // Wraps forward with modulo: with 3 languages, index 2 goes to 0; the else branch sends 0
         // to 2.
         curLanguageIndex %= possibleLanguages.Length;
      }
      else {
         curLanguageIndex--;
         if ( curLanguageIndex < 0 ) {
            curLanguageIndex = possibleLanguages.Length - 1;
         }
      }

      RefreshElements();
   }
}
