/*
 * Runs the sound options panel with main, music and sound-effect volume sliders. While the panel
 * is visible, Update pushes the slider values live to AudioListener.volume, to every registered
 * music setter and listener, and to AudioManager.SoundEffectsVolume as a preview. Apply saves the
 * sliders to FileManager; cancel reloads the saved values and pushes them out again, undoing the
 * preview. Start loads saved values into the sliders and applies them one second later.
 */
using System.Collections.Generic;
using UnityEngine;

public class MainMenuOptionsSound : MonoBehaviour {
   [Header( "References" )]
   [SerializeField] private ElvizoAnim animPanel;
   
   [SerializeField] private Transform posVisible;
   [SerializeField] private Transform posInvisible;

   [SerializeField] private ElvizoMenuSlider sliderMainVolume;
   [SerializeField] private ElvizoMenuSlider sliderMusicVolume;
   [SerializeField] private ElvizoMenuSlider sliderSoundeffectsVolume;

   /// <summary>
   /// Filled from outside this class; each entry gets RefreshVolume with the music slider value
   /// whenever volumes are pushed.
   /// </summary>
   public List<MusicVolumeSetter> MusicVolumeSetters { get; set; } = new List<MusicVolumeSetter>();
   
   /// <summary>
   /// Receives the same music volume calls as MusicVolumeSetters.
   /// </summary>
   public List<IMusicVolumeSettingChange> MusicVolumeSettingChanges { get; set; } = new List<IMusicVolumeSettingChange>();
   
   //Properties
   public bool IsPanelVisible { get; protected set; }

   //Private functions

   // Start is called before the first frame update
   private void Start() {
      animPanel.transform.position = posInvisible.position;
      animPanel.Position = posInvisible.position;

      RefreshSliders();
      
      // Saved volumes take effect one second after Start, and only entries already in the two
      // lists by then receive them.
      Invoke( nameof( delayedRefreshManagers ) , 1 );
   }

   private void delayedRefreshManagers() {
      AudioListener.volume = sliderMainVolume.SliderValue;
      for ( int i = 0 ; i < MusicVolumeSetters.Count ; i++ ) {
         MusicVolumeSetters[ i ].RefreshVolume( sliderMusicVolume.SliderValue );
      }
      for ( int i = 0 ; i < MusicVolumeSettingChanges.Count ; i++ ) {
         MusicVolumeSettingChanges[ i ].RefreshVolume( sliderMusicVolume.SliderValue );
      }
      AudioManager.SoundEffectsVolume = sliderSoundeffectsVolume.SliderValue;
   }

   private void RefreshSliders() {
      // Each volume defaults to 1.0 when nothing is saved.
      float mainVolume = (float)FileManager.GetValue( "options-sound-volumemain" , 1.0f );
      float musicVolume = (float)FileManager.GetValue( "options-sound-volumemusic" , 1.0f );
      float soundEffectsVolume = (float)FileManager.GetValue( "options-sound-volumeeffects" , 1.0f );
      sliderMainVolume.SliderValue = mainVolume;
      sliderMusicVolume.SliderValue = musicVolume;
      sliderSoundeffectsVolume.SliderValue = soundEffectsVolume;
   }

   // Update is called once per frame
   private void Update() {
      // Live preview only while visible, so slider values are not pushed while the panel is
      // hidden.
      if ( IsPanelVisible ) {
         AudioListener.volume = sliderMainVolume.SliderValue;
         for ( int i = 0 ; i < MusicVolumeSetters.Count ; i++ ) {
            MusicVolumeSetters[ i ].RefreshVolume( sliderMusicVolume.SliderValue );
         }
         for ( int i = 0 ; i < MusicVolumeSettingChanges.Count ; i++ ) {
            MusicVolumeSettingChanges[ i ].RefreshVolume( sliderMusicVolume.SliderValue );
         }
         AudioManager.SoundEffectsVolume = sliderSoundeffectsVolume.SliderValue;
      }
   }

   //Public functions

   public void ShowPanel() {
      IsPanelVisible = true;
      
      animPanel.Position = posVisible.position;
      
      RefreshSliders();
   }

   public void HidePanel() {
      IsPanelVisible = false;
      animPanel.Position = posInvisible.position;
   }

   public void ButtonApplyClick() {
      // Only writes to the file here, since the values were already pushed live by Update while
      // visible; it hides either way.
      if ( IsPanelVisible ) {
         //Confirm all values and apply all settings
         FileManager.SetValue( "options-sound-volumemain" , sliderMainVolume.SliderValue );
         FileManager.SetValue( "options-sound-volumemusic" , sliderMusicVolume.SliderValue );
         FileManager.SetValue( "options-sound-volumeeffects" , sliderSoundeffectsVolume.SliderValue );
      }
      
      HidePanel();
   }

   public void ButtonCloseCancelClick() {
      //When closing, apply the settings from savefile
      float mainVolume = (float)FileManager.GetValue( "options-sound-volumemain" , 1.0f );
      float musicVolume = (float)FileManager.GetValue( "options-sound-volumemusic" , 1.0f );
      float soundEffectsVolume = (float)FileManager.GetValue( "options-sound-volumeeffects" , 1.0f );
      AudioListener.volume = mainVolume;
      for ( int i = 0 ; i < MusicVolumeSetters.Count ; i++ ) {
         MusicVolumeSetters[ i ].RefreshVolume( musicVolume );
      }
      for ( int i = 0 ; i < MusicVolumeSettingChanges.Count ; i++ ) {
         MusicVolumeSettingChanges[ i ].RefreshVolume( musicVolume );
      }
      AudioManager.SoundEffectsVolume = soundEffectsVolume;
      HidePanel();
   }
}
