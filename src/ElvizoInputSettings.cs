/*
 * Runs the input settings menu. On Start it loads one player's mapping file, builds a row for each
 * enabled action in the scroll view and fills the mouse steering and sensitivity controls from
 * saved options. Update keeps the sensitivity text field and slider in step, and the device arrows
 * cycle the mapping's device through -1..3. Saving writes the mapping back, asks the input manager
 * to reload, stores the options, reloads the player's input settings and closes the menu.
 * OverrideInputMappingFile, OverrideOpenInputDevice and OpenPlayer are read in Start, so they must
 * be set before it runs.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ElvizoInputSettings : MonoBehaviour
{
    [SerializeField]
    [Header("Space")]
    private string[] inputDevicesNames;

    [SerializeField]
    [Space]
    [Header("References")]
    private TextMeshPro textMeshInputDevice;
    [SerializeField]
    private TextMeshPro textMeshPlayerSetting;
    [SerializeField]
    private ElvizoMenuScrollview scrollView;
    [SerializeField]
    private ElvizoMenuCheckbox checkboxMouseSteering;
    [SerializeField]
    private ElvizoMenuSlider sliderMouseSensitivity;
    [SerializeField]
    private ElvizoMenuInputField inputMouseSensitivity;

    [SerializeField]
    [Space]
    [Header("Prefabs")]
    private GameObject prefabInputElement;

    private ElvizoInputMapping curMapping;
    private GameObject disabledMenu = null;
    private PlayerMovement playerMovement = null;

    private int currentInputDevice = -1;

    private List<ElvizoInputSettingsElement> instElements = new List<ElvizoInputSettingsElement>();

    /// <summary>
    /// When not -1, Start uses it in place of OpenPlayer and logs an error.
    /// </summary>
    public int overridePlayerSelecting = -1;

    /// <summary>
    /// Last values seen in the text field and slider; Update compares against them to tell which
    /// control the user changed.
    /// </summary>
    private int oldMouseSensInputField;
    private float oldMouseSensSlider;

    /// <summary>
    /// When not -1, Start forces this device onto the loaded mapping instead of the one in the
    /// file.
    /// </summary>
    private int overrideOpenInputDevice = -1;

    private int openPlayer = 0;

    public string OverrideInputMappingFile { get; set; } = "";

    // Start is called before the first frame update
    void Start()
    {
        if (overridePlayerSelecting != -1) //debugging only
        {
            Debug.LogError("PlayerSelectingOverride is set");
            OpenPlayer = overridePlayerSelecting;
        }

        if (this.OverrideInputMappingFile.Length == 0)
        {
            // Without an override, the player's own file is used: filePathPre + 0 + .inp for the
            // first player.
            this.OverrideInputMappingFile = ElvizoInputManager.filePathPre + this.OpenPlayer + ".inp";
        }

        this.curMapping = new ElvizoInputMapping();
        this.curMapping.LoadFromFile(this.OverrideInputMappingFile);

        if (this.overrideOpenInputDevice == -1)
            this.setCurrentDevice(this.curMapping.Device);
        else
        {
            this.curMapping.Device = this.overrideOpenInputDevice;
            this.setCurrentDevice(this.overrideOpenInputDevice);
        }

        // One row per enabled mapping; each row keeps its index into mappings and edits the shared
        // curMapping directly.
        for (int i = 0; i < this.curMapping.mappings.Length; i++)
        {
            if (this.curMapping.mappings[i].isDisabled == false)
            {
                GameObject newInputElement = Instantiate(this.prefabInputElement, this.scrollView.transform);
                newInputElement.GetComponent<ElvizoInputSettingsElement>().ElvizoInputMapping = this.curMapping;
                newInputElement.GetComponent<ElvizoInputSettingsElement>().InputMappingIndex = i;
                this.scrollView.AddElement(newInputElement.transform);
                this.instElements.Add(newInputElement.GetComponent<ElvizoInputSettingsElement>());
            }
        }

        // Each row gets the renderers and buttons of every other row, so with n rows each holds
        // those of n-1 rows.
        for (int i = 0; i < this.instElements.Count; i++)
        {
            List<MeshRenderer> re = new List<MeshRenderer>();
            List<ElvizoMenuButton> re2 = new List<ElvizoMenuButton>();

            for (int p = 0; p < this.instElements.Count; p++)
            {
                if (i != p)
                {
                    re.AddRange(this.instElements[p].SelfMeshRenderers);
                    re2.Add(this.instElements[p].SelfButton);
                }
            }

            this.instElements[i].OtherMeshRenderers = re.ToArray();
            this.instElements[i].OtherButtons = re2.ToArray();
        }

        bool autoCamTurn = (bool)FileManager.GetValue("options-gameplay-autocamturn", true);
        this.checkboxMouseSteering.IsChecked = autoCamTurn;

        float mouseSensitivityValue = (float)FileManager.GetValue("options-gameplay-mouse-sensitivity", 0.55f);
        this.sliderMouseSensitivity.SliderValue = Mathf.Clamp(mouseSensitivityValue, 0, 1);
        // The field shows the sensitivity scaled by mouseSensitivityFactor and truncated to an
        // integer; the slider holds the unscaled value clamped to 0..1.
        this.inputMouseSensitivity.Text = ((int)(mouseSensitivityValue * MainMenuOptionsGameplay.mouseSensitivityFactor)).ToString();
    }

    // Update is called once per frame
    void Update()
    {
        // Non-numeric text, such as an empty field while typing, throws and is ignored. After the
        // slider is set from the text, oldMouseSensSlider is updated so the block below does not
        // rewrite the text in the same frame.
        try
        {
            int val = Convert.ToInt32(this.inputMouseSensitivity.Text);
            if (val != this.oldMouseSensInputField)
            {
                this.oldMouseSensInputField = val;
                this.sliderMouseSensitivity.SliderValue = Mathf.Clamp(val / MainMenuOptionsGameplay.mouseSensitivityFactor, 0, 1);
                this.oldMouseSensSlider = this.sliderMouseSensitivity.SliderValue;
            }
        }
        catch (Exception) { }

        // A slider move rewrites the text and records the new text value, so the block above does
        // not push it back.
        if (this.sliderMouseSensitivity.SliderValue != this.oldMouseSensSlider)
        {
            this.oldMouseSensSlider = this.sliderMouseSensitivity.SliderValue;
            this.inputMouseSensitivity.Text = ((int)(this.oldMouseSensSlider * MainMenuOptionsGameplay.mouseSensitivityFactor)).ToString();
            this.oldMouseSensInputField = Convert.ToInt32(this.inputMouseSensitivity.Text);
        }
    }

    public void SetDisabledMenu(GameObject menu)
    {
        this.disabledMenu = menu;
    }

    public void SetPlayer(PlayerMovement player)
    {
        this.playerMovement = player;
    }

    public void ButtonSaveAndBackClick()
    {
        // Saved to the override file and to the player's own file; without an override both are
        // the same path.
        this.curMapping.WriteToFile(this.OverrideInputMappingFile);
        this.curMapping.WriteToFile(ElvizoInputManager.filePathPre + this.OpenPlayer + ".inp");

        ElvizoInputManager SIM = FindObjectOfType<ElvizoInputManager>();
        if (SIM != null)
        {
            SIM.RefreshMappingsFromFiles();
        }

        FileManager.SetValue("options-gameplay-autocamturn", this.checkboxMouseSteering.IsChecked);
        try
        {
            int val = Convert.ToInt32(this.inputMouseSensitivity.Text);
            FileManager.SetValue("options-gameplay-mouse-sensitivity", (float)val / MainMenuOptionsGameplay.mouseSensitivityFactor);
        }
        catch (Exception)
        {
            // Reached when the text does not parse, so the slider value is stored instead.
            FileManager.SetValue("options-gameplay-mouse-sensitivity", this.sliderMouseSensitivity.SliderValue);
        }

        if (this.playerMovement)
        {
            playerMovement.CurrentStrategy.ReloadInputSettings();
        }

        this.CancelAndClose();
    }

    public void CancelAndClose()
    {
        // With an off-screen target set, the menu animates there and is destroyed after 0.7 s;
        // otherwise it is destroyed at once. Either way, the menu passed to SetDisabledMenu is
        // shown again.
        if (this.InvisiblePosTransform != null)
        {
            this.GetComponent<ElvizoAnim>().Position = InvisiblePosTransform.position;
            Destroy(this.gameObject, 0.7f);
        }
        else Destroy(this.gameObject);

        if (this.disabledMenu != null)
        {
            this.disabledMenu.SetActive(true);
        }
    }

    public void CheckBoxMouseSteeringChanged()
    {

    }

    private void setCurrentDevice(int device)
    {
        this.currentInputDevice = device;
        // Goes through the Device setter, so Confirm and Back get gamepad defaults if they are
        // still unbound.
        this.curMapping.Device = this.currentInputDevice;
        this.textMeshInputDevice.text = this.inputDevicesNames[this.currentInputDevice + 1]; //default to total offset +1 - [-1,0,1,2,3] => [0,1,2,3,4]
    }

    /// <summary>
    /// Steps through -1 to 3 and wraps at both ends: forward from 3 goes to -1, and back from -1
    /// goes to 3.
    /// </summary>
    public void ButtonInputDeviceChangeClick(bool forward)
    {
        this.currentInputDevice += (forward == true) ? 1 : -1;

        if (this.currentInputDevice < -1)
        {
            this.currentInputDevice = 3;
        }
        else if (this.currentInputDevice > 3)
        {
            this.currentInputDevice = -1;
        }

        this.setCurrentDevice(this.currentInputDevice);
    }

    public int OpenPlayer
    {
        get
        {
            return this.openPlayer;
        }

        set
        {
            this.openPlayer = value;
            // Shown one-based, so player 0 appears as 1.
            this.textMeshPlayerSetting.text = (this.openPlayer + 1).ToString();
        }
    }

    public Transform InvisiblePosTransform { get; set; }

    public int OverrideOpenInputDevice
    {
        get
        {
            return this.overrideOpenInputDevice;
        }

        set
        {
            this.overrideOpenInputDevice = value;
        }
    }
}
