/*
 * Slides a hints panel and its show-hints button between pairs of marker transforms, and switches
 * a glowing cube on and off. Start reads a Steam stat to decide whether hints open by default on
 * entering a building, then hides the panel. EnterBuilding, LeaveBuilding and the two button
 * handlers all go through HintsVisible, which copies marker position and scale onto both objects.
 */
using UnityEngine;

public class BuildingHintsPanel : MonoBehaviour
{
    [SerializeField]
    private ElvizoAnim panelHints;

    [SerializeField]
    private ElvizoAnim hintsButton;

    [SerializeField]
    private Transform posVisiblePanel;

    [SerializeField]
    private Transform posInvisiblePanel;

    [SerializeField]
    private Transform posVisibleButton;

    [SerializeField]
    private Transform posInvisibleButton;

    [SerializeField]
    private HintsPanelGlowCube glowingCube;

    private bool hintsVisible;

    private bool hintsGlowing;
    /// <summary>
    /// Stays false when Steam is not initialized, so hints then never open by default.
    /// </summary>
    private bool shouldBeShownDefault;

    // Start is called before the first frame update
    void Start()
    {
        if (SteamManager.Initialized)
        {
            // When A Match Has Been Played, Get Stats
            int launches = 0;
            Steamworks.SteamUserStats.GetStat("stat_played_games", out launches);

            // A count of 4 or fewer turns default hints on: 3 played games gives true, 5 gives
            // false.
            shouldBeShownDefault = launches <= 4;
        }

        glowingCube.IsVisible = HintsGlowing;
        HintsVisible = false;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public bool HintsVisible
    {
        get
        {
            return hintsVisible;
        }
        set
        {
            hintsVisible = value;

            // Panel and button take opposite markers. When visible the panel uses its visible
            // marker and the button its invisible one, and the reverse when hidden.
            panelHints.LocalPosition = hintsVisible ? posVisiblePanel.localPosition : posInvisiblePanel.localPosition;
            hintsButton.LocalPosition = hintsVisible ? posInvisibleButton.localPosition : posVisibleButton.localPosition;

            panelHints.Scale = hintsVisible ? posVisiblePanel.localScale : posInvisiblePanel.localScale;
            hintsButton.Scale = hintsVisible ? posInvisibleButton.localScale : posVisibleButton.localScale;
        }
    }

    public void EnterBuilding()
    {
        HintsVisible = shouldBeShownDefault;
    }

    public void LeaveBuilding()
    {
        HintsVisible = false;
    }

    public void ButtonShowHintsClick()
    {
        HintsVisible = true;
    }

    public void ButtonHideHintsClick()
    {
        HintsVisible = false;
    }

    public bool HintsGlowing
    {
        get
        {
            return hintsGlowing;
        }
        set
        {
            hintsGlowing = value;

            glowingCube.IsVisible = hintsGlowing;
        }
    }
}
