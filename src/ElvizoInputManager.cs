/*
 * Keeps four per-player input mappings, loads each from "./data/input_<index>.inp" when the
 * component wakes (creating "./data" first if needed), and ticks them every frame with the frame's
 * delta time. Two force flags override the first mapping's Device, and RefreshMappingsFromFiles
 * reloads every file and then re-applies that override.
 */
using System.IO;
using UnityEngine;

public class ElvizoInputManager : MonoBehaviour
{
    public const string filePathPre = "./data/input_";

    private ElvizoInputMapping[] inputMappings = new ElvizoInputMapping[4];

    private bool forceFirstPlayerKeyboard;

    private bool forceFirstPlayerGamepad;

    private void Awake()
    {
        if (!Directory.Exists("./data"))
        {
            Directory.CreateDirectory("./data");
        }
        for (int i = 0; i < inputMappings.Length; i++)
        {
            inputMappings[i] = new ElvizoInputMapping();
            // The file name comes from the slot index, so slot 2 reads "./data/input_2.inp".
            inputMappings[i].LoadFromFile(filePathPre + i + ".inp");
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    public bool ForceFirstPlayerKeyboard
    {
        get
        {
            return forceFirstPlayerKeyboard;
        }
        set
        {
            forceFirstPlayerKeyboard = value;
            // Clearing the flag leaves Device untouched; the loaded value only comes back on the
            // next RefreshMappingsFromFiles.
            if (forceFirstPlayerKeyboard)
            {
                inputMappings[0].Device = -1;
            }
        }
    }

    public bool ForceFirstPlayerGamepad
    {
        get
        {
            return forceFirstPlayerGamepad;
        }
        set
        {
            forceFirstPlayerGamepad = value;
            if (forceFirstPlayerGamepad)
            {
                inputMappings[0].Device = 0;
            }
        }
    }

    public void RefreshMappingsFromFiles()
    {
        for (int i = 0; i < inputMappings.Length; i++)
        {
            inputMappings[i].LoadFromFile(filePathPre + i + ".inp");
        }
        // The reload can overwrite Device, so the override is applied again afterwards; if both
        // flags are set, keyboard wins.
        if (forceFirstPlayerKeyboard)
        {
            inputMappings[0].Device = -1;
        }
        else if (forceFirstPlayerGamepad)
        {
            inputMappings[0].Device = 0;
        }
    }

    private void Update()
    {
        for (int i = 0; i < inputMappings.Length; i++)
        {
            inputMappings[i].Tick(Time.deltaTime);
        }
    }

    /// <summary>
    /// Callers get the same array instance that this manager reloads and ticks.
    /// </summary>
    public ElvizoInputMapping[] PlayerInputs => inputMappings;
}
