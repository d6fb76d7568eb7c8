/*
 * Runs the display options panel for resolution, fullscreen, quality level and frame-rate cap.
 * Start translates the quality level names, hides the panel, builds the resolution list from a
 * fixed table, then loads the saved quality and FPS-cap indices and applies them at once. The
 * arrow buttons only move an index and refresh its text. ButtonApplyClick saves and applies
 * quality and FPS cap, sets the screen resolution only when the panel is visible, then hides the
 * panel. Resolution is not stored through FileManager; ShowPanel recomputes its index from the
 * current screen.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class MainMenuOptionsDisplay : MonoBehaviour {
   [Header( "References" )]
   [SerializeField] private ElvizoAnim animPanel;
   
   [SerializeField] private Transform posVisible;
   [SerializeField] private Transform posInvisible;
   
   [SerializeField] private TMPro.TextMeshPro textCurrentResolution;
   [SerializeField] private ElvizoMenuCheckbox checkboxFullscreen;
   [SerializeField] private TMPro.TextMeshPro textCurrentQuality;
   [SerializeField] private TMPro.TextMeshPro textCurrentFPSCap;
   
   //Properties
   public bool IsPanelVisible { get; protected set; }

   //Settings private variables
   private int resolutionIndex = 0;
   
   private int qualityIndex = 0;
   private int fpsCapIndex = 0;
   
   //Internal variables
   private Resolution[] resolutions;

   /// <summary>
   /// Resolution choices come from this fixed table and not from what the display reports;
   /// CalculatePossibleResolutions copies each entry into a Resolution.
   /// </summary>
   private Vector2Int[] supportedResolutions = new Vector2Int[] {
      new Vector2Int( 640  , 360  ), //Device based Resolution where 16:9 is the target aspect
      new Vector2Int( 800  , 600  ), //Device based Resolution where 4:3 is the target aspect
      new Vector2Int( 1280 , 720  ), //HD720
      new Vector2Int( 1360 , 768  ),
      new Vector2Int( 1366 , 768  ),
      new Vector2Int( 1600 , 900  ),
      new Vector2Int( 1920 , 1080 ), //FHD1080
      new Vector2Int( 1920 , 1200 ),
      new Vector2Int( 2560 , 1080 ),
      new Vector2Int( 2560 , 1440 ), //QHD1440
      new Vector2Int( 3440 , 1440 ),
      new Vector2Int( 3840 , 2160 ), //4K UHD
   };

   /// <summary>
   /// Filled in Start with translated names, one per QualitySettings level, so an index here is
   /// also a quality level.
   /// </summary>
   private string[] qualityNames = new string[] {};
   
   /// <summary>
   /// Order matches ApplyFPSCap: index 0 gives -1, 1 gives 60 and 2 gives 140.
   /// </summary>
   private string[] fpsCapNames = { "Unlimited", "60 FPS" , "140 FPS" };
   
   //Private functions
   
   // Start is called before the first frame update
   private void Start() {
      // Names are translated in place in the array returned by QualitySettings.names.
      qualityNames = QualitySettings.names;
      for ( var i = 0 ; i < qualityNames.Length ; i++ ) {
         qualityNames[ i ] = GenLanguage.Translate( qualityNames[ i ] );
      }
      
      animPanel.transform.position = posInvisible.position;
      animPanel.Position = posInvisible.position;
      
      CalculatePossibleResolutions();
      //Initial setup
      checkboxFullscreen.IsChecked = Screen.fullScreen;
      // Shows the current screen size until ShowPanel replaces it with the entry picked from the
      // table.
      textCurrentResolution.text = Screen.currentResolution.width.ToString() + " x " + Screen.currentResolution.height.ToString();
      //Visually populate texts
      qualityIndex = (int)FileManager.GetValue( "quality-index" , 2 );
      // Clamped to the cap list, so a saved 5 becomes 2 and a saved -1 becomes 0.
      fpsCapIndex  = Mathf.Clamp( (int)FileManager.GetValue( "fps-cap-index", 0 ) , 0 , fpsCapNames.Length - 1 );

      RefreshQualityText();
      ApplyQualityIndex();
      RefreshFPSCapText();
      ApplyFPSCap();
   }   
   
   // Update is called once per frame
   private void Update() {
   }

   private void RefreshResolutionText() {
      // Keeps the index within the table before it is used, e.g. 20 becomes the last entry.
      resolutionIndex = Mathf.Clamp( resolutionIndex , 0 , resolutions.Length - 1 );
      textCurrentResolution.text = resolutions[ resolutionIndex ].width.ToString() + " x " + resolutions[ resolutionIndex ].height.ToString();
   }

   private void RefreshQualityText() {
      textCurrentQuality.text = qualityNames[ qualityIndex ];
   }
   
   private void RefreshFPSCapText() {
      textCurrentFPSCap.text = fpsCapNames[ fpsCapIndex ];
   }

   private void ApplyQualityIndex() {
      //Apply the setting by directly applying
      QualitySettings.SetQualityLevel( qualityIndex );
   }

   private void ApplyFPSCap() {
      //Apply the setting by directly applying
      if ( fpsCapIndex == 0 ) {
         // -1 removes the explicit frame-rate target and leaves the platform default.
         Application.targetFrameRate = -1;
      }
      else if ( fpsCapIndex == 1 ) {
         Application.targetFrameRate = 60;
      }
      else if ( fpsCapIndex == 2 ) {
         Application.targetFrameRate = 140;
      }
   }

   //Public functions

   public void ShowPanel() {
      IsPanelVisible = true;
      
      // ShowPanel reloads the saved quality index, dropping unapplied arrow changes, but it does
      // not reload fpsCapIndex, which keeps its last value.
      animPanel.Position = posVisible.position;
      
      //Repopulate elements
      checkboxFullscreen.IsChecked = Screen.fullScreen;
      qualityIndex = (int)FileManager.GetValue( "quality-index" , 2 );
      RefreshQualityText();
      RefreshFPSCapText();
      
      Debug.Log( "ResolutionIndexWas: " + resolutionIndex );
      // Resets resolutionIndex to the entry matching the current screen, so a previous unapplied
      // choice is dropped; with no match the first entry (640 x 360) is shown.
      CalculatePossibleResolutions();
      RefreshResolutionText();
   }
   
   public void HidePanel() {
      IsPanelVisible = false;
      animPanel.Position = posInvisible.position;
   }

   public void ButtonResolutionUpClick() {
      // Stops at the ends of the list instead of wrapping around.
      resolutionIndex++;
      if ( resolutionIndex >= resolutions.Length ) {
         resolutionIndex = resolutions.Length - 1;
      }
      RefreshResolutionText();
   }
   public void ButtonResolutionDownClick() {
      resolutionIndex--;
      if ( resolutionIndex < 0 ) {
         resolutionIndex = 0;
      }
      RefreshResolutionText();
   }
   
   public void ButtonQualityDownClick() {
      qualityIndex--;
      if ( qualityIndex < 0 ) {
         qualityIndex = 0;
      }
      RefreshQualityText();
   }
   
   public void ButtonQualityUpClick() {
      qualityIndex++;
      if ( qualityIndex >= qualityNames.Length ) {
         qualityIndex = qualityNames.Length - 1;
      }
      RefreshQualityText();
   }
   
   public void ButtonFPSCapDownClick() {
      fpsCapIndex--;
      if ( fpsCapIndex < 0 ) {
         fpsCapIndex = 0;
      }
      RefreshFPSCapText();
   }
   
   public void ButtonFPSCapUpClick() {
      fpsCapIndex++;
      if ( fpsCapIndex >= fpsCapNames.Length ) {
         fpsCapIndex = fpsCapNames.Length - 1;
      }
      RefreshFPSCapText();
   }

   public void ButtonApplyClick() {
      // Resolution is applied only when visible because other option buttons call ButtonApplyClick
      // on hidden panels; quality and FPS cap are saved and applied in both cases.
      if ( IsPanelVisible ) {
         //Set Resolution
         Screen.SetResolution( resolutions[ resolutionIndex ].width , resolutions[ resolutionIndex ].height , checkboxFullscreen.IsChecked );
      }
      //Quality
      FileManager.SetValue( "quality-index" , qualityIndex );
      FileManager.SetValue( "fps-cap-index" , fpsCapIndex );
      ApplyQualityIndex();
      ApplyFPSCap();
      HidePanel();
   }

   public void ButtonCloseCancelClick() {
      HidePanel();
   }

   private void CalculatePossibleResolutions() {
      //Get all possible resolutions from the predefined supportedResolutions list.
      List<Resolution> possibleResolutions = new List<Resolution>();
      resolutions = Screen.resolutions.ToArray();
      
      //All supported resolutions
      for ( int i = 0 ; i < supportedResolutions.Length ; i++ ) {
         Resolution possible;
         possible = new Resolution();
         possible.width = supportedResolutions[ i ].x;
         possible.height = supportedResolutions[ i ].y;
         // Every entry uses the current screen's refresh rate.
         possible.refreshRate = Screen.currentResolution.refreshRate;
         possibleResolutions.Add( possible );
      }

      resolutions = possibleResolutions.ToArray();
      
      //Find current resolution index
      resolutionIndex = 0;
      // Takes the first entry whose width and height both match; if none matches, the index stays
      // 0.
      for ( int i = 0 ; i < resolutions.Length ; i++ ) {
         if ( resolutions[ i ].width == Screen.currentResolution.width ) {
            if ( resolutions[ i ].height == Screen.currentResolution.height ) {
               resolutionIndex = i;
               return;
            }
         }
      }
   }
}
