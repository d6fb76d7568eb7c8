/*
 * Drives a per-player pause menu. Escape slides it between hidden and shown poses; while it is
 * open the volume sliders apply live, and closing it saves them. It also hosts the surrender,
 * back-to-menu confirmation, controls and voting sub-panels. SplitscreenPlayerIndex selects whose
 * input, player object and controls panel it serves. SetIsShown is the single visibility switch,
 * used by Escape, by surrender, and when the network returns to BEFORE_GAME.
 */
using UnityEngine;
using TMPro;

public class GUIEscapeMenu : MonoBehaviour
{
    [Space]
    [Header("Settings")]
    [SerializeField] private float inputSettingsPanelScale = 0.8f;
	[Space]
	[Header("Prefabs")]
	[SerializeField] private GameObject prefabPlayerControls;
	[Header("References")]
	[SerializeField] private ElvizoAnim selfAnim;
	[SerializeField] private Transform posVisible;
	[SerializeField] private Transform posInvisible;
	[SerializeField] private Transform posVisible180;
	[SerializeField] private ElvizoMenuRaycaster menuRaycaster;
	[SerializeField] private GameObject buttonSurrender;
	[SerializeField] private GameObject buttonSurrendorBlinkingBorder;
	[SerializeField] private ElvizoMenuSlider sliderMusicVolume;
    [SerializeField] private ElvizoMenuSlider sliderMainVolume;
    [SerializeField] private GUIIngame guiIngame;
	[SerializeField] private Transform uiCameraTransform;
	[SerializeField] private GUIEscapeMenuDullyCheck dullyCheck;
	[SerializeField] private GameObject votingMenuObject;
	[SerializeField] private GUIIngameVotingMenu votingMenu;
	[SerializeField] private GameObject votingButton;

	public int SplitscreenPlayerIndex{ get; set; }

    private Network network;
    private ElvizoInputManager inputManager;
	private SplitscreenManager splitscreenManager;
    private PlayerStatsCollector playerStatsCollector;
    private MusicManager musicManager;
	/// <summary>
	/// Seconds left during which Escape is ignored. It is held at 0.2 while building and counts
	/// down afterwards.
	/// </summary>
	private float leftBuildingCooldown = 0f;
	private GameObject instInputSettings;
	private bool isShown = false;

    void Start()
    {
        this.musicManager = FindObjectOfType<MusicManager>();
        this.playerStatsCollector = FindObjectOfType<PlayerStatsCollector>();
        this.inputManager = FindObjectOfType<ElvizoInputManager>();
        this.network = GameObject.FindObjectOfType<Network>();
		this.splitscreenManager = FindObjectOfType<SplitscreenManager>();
        this.network.GameStateChange += Network_GameStateChange;

		this.buttonSurrender.SetActive(false);
        this.buttonSurrendorBlinkingBorder.SetActive(false);

		// Setting both the transform and the animation target to the hidden pose makes the menu
		// start hidden rather than animate away from where the scene placed it.
		this.selfAnim.transform.position = posInvisible.position;
        this.selfAnim.Position = posInvisible.position;

        // A stored volume defaults to 1 when nothing has been saved.
        this.sliderMusicVolume.SliderValue = (float)FileManager.GetValue("options-sound-volumemusic", 1f);
        this.sliderMainVolume.SliderValue = (float)FileManager.GetValue("options-sound-volumemain", 1f);
        this.votingMenuObject.SetActive(false);
    }

	private void Network_GameStateChange(GameState newState, GameState oldState)
	{
		if (newState == GameState.BEFORE_GAME)
		{
			this.SetIsShown(false);
		}
	}

	void Update ()
	{
		if(guiIngame.IsInBuilding)
			this.leftBuildingCooldown = 0.2f;
		else
		{
			// For example, after leaving building mode at 60 fps, Escape stays ignored for about
			// 12 frames.
			leftBuildingCooldown -= Time.deltaTime;
			if(leftBuildingCooldown < 0f)
				leftBuildingCooldown = 0f;
		}

		if (inputManager.PlayerInputs[SplitscreenPlayerIndex].GetEscapeDown() && leftBuildingCooldown <= 0f)
		{
			this.SetIsShown(!isShown);
		}
		if (isShown)
		{
            // Slider changes only reach the audio while the menu is open. They are written to
            // storage in SetIsShown(false).
            AudioListener.volume = this.sliderMainVolume.SliderValue;
            musicManager.RefreshVolume(this.sliderMusicVolume.SliderValue);
		}
	}

    public void SetIsShown(bool isShown)
    {
        this.isShown = isShown;
		// The voting page and the confirmation dialog are closed on both show and hide, so each
		// opening starts at the main page.
		votingMenuObject.SetActive(false);
		dullyCheck.SetIsShown(false);
        this.selfAnim.Position = (isShown) ? posVisible.position : posInvisible.position;
		this.selfAnim.LocalRotation = (isShown) ? posVisible.localRotation.eulerAngles : posInvisible.localRotation.eulerAngles;

        this.menuRaycaster.OverrideCursorVisible = isShown;
		if (isShown)
		{
			// Surrender is offered only in a running game, and not when
			// IsSurrenderButtonAlwaysInvis is set.
			if (network.State == GameState.GAME && !IsSurrenderButtonAlwaysInvis)
				buttonSurrender.SetActive(true);
			else
				buttonSurrender.SetActive(false);
		}
		else
		{
            FileManager.SetValue("options-sound-volumemusic", this.sliderMusicVolume.SliderValue);
            FileManager.SetValue("options-sound-volumemain", this.sliderMainVolume.SliderValue);
            buttonSurrendorBlinkingBorder.SetActive(false);
        }
    }

    public void SetSurrenderButtonBlinking(bool isBlinking)
    {
        buttonSurrendorBlinkingBorder.SetActive(isBlinking);
    }

	public void ChangeSurrenderButtonText(string text)
	{
		// The true argument includes inactive children, so the text can change while the button is
		// hidden.
		this.buttonSurrender.GetComponentInChildren<TextMeshPro>(true).text = text;
	}

    public bool IsSurrenderButtonAlwaysInvis { get; set; }

    //VOTING-MENU

	public void ShowVotingMenu()
	{
		votingMenuObject.SetActive(true);
		// Turning to the posVisible180 pose brings the voting page into view.
		selfAnim.LocalRotation = posVisible180.localRotation.eulerAngles;
		selfAnim.Position = posVisible180.position;
		votingMenu.ShowPanel ();
	}

	public void HideVotingMenu()
	{
		// The voting object stays active for 0.3 s while the menu turns back. Invoke finds the
		// method by its string name, so renaming setVotingMenuInactive requires this string to
		// change too.
		this.Invoke("setVotingMenuInactive", 0.3f);
		selfAnim.LocalRotation = posVisible.localRotation.eulerAngles;
		selfAnim.Position = posVisible.position;
	}

	private void setVotingMenuInactive()
	{
		this.votingMenuObject.SetActive(false);
	}

	public void DisableVotingButton()
	{
		this.votingButton.SetActive(false);
	}

	//BUTTON CLICKS
    public void ButtonBackToMenuClick()
    {
        if(isShown)
		dullyCheck.SetIsShown(true);
    }

    public void ButtonControlsClick()
    {
		// Only one controls panel exists at a time. Once it is destroyed, Unity's null comparison
		// becomes true and a new one can open.
		if(instInputSettings == null)
		{
			GameObject instPlayerControls = Instantiate(prefabPlayerControls, uiCameraTransform);
			instInputSettings = instPlayerControls;
			instPlayerControls.transform.localPosition = Vector3.zero;
            
			instPlayerControls.transform.localScale = new Vector3(inputSettingsPanelScale, inputSettingsPanelScale, inputSettingsPanelScale);
			instPlayerControls.GetComponent<ElvizoInputSettings>().OpenPlayer = SplitscreenPlayerIndex;
			// The panel receives this menu object, which is then deactivated. Update and Escape
			// handling pause until the object is active again.
			instPlayerControls.GetComponent<ElvizoInputSettings>().SetDisabledMenu(this.gameObject);
            PlayerMovement player = splitscreenManager.GetPlayerByIndex(SplitscreenPlayerIndex);
            if(player != null)
            {
                instPlayerControls.GetComponent<ElvizoInputSettings>().SetPlayer(player);
            }

			this.gameObject.SetActive(false);
		}
    }

	public void ButtonSurrenderClick()
	{
		if (isShown)
		{
            PlayerMovement player = splitscreenManager.GetPlayerByIndex(SplitscreenPlayerIndex);
            if(player != null)
            {
                PlayerCheckpointManager playerCheckpointManager = player.GetComponent<PlayerCheckpointManager>();
                if(playerCheckpointManager != null)
                {
                    // Surrendering counts as reaching the goal with the flag set to true. If the
                    // player or its checkpoint manager is missing, the goal call is skipped but
                    // the menu still closes.
                    playerCheckpointManager.ReachGoal(true);
                }
            }
			this.SetIsShown(false);
		}
	}
}
