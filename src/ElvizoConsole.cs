/*
 * Runs an in-game command console drawn in a single TMP input field. The field text is split into
 * minText, the read-only history ending with the prompt prefix, and curEditText, the line being
 * typed; TextChanged and Update keep the caret and any edits after minText. Pressing Return echoes
 * the line, splits it on spaces and calls every listener registered under the first word, compared
 * case-insensitively. Output from Write is queued and appended one line per frame, and a single
 * instance is found lazily through static members.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ElvizoConsole : MonoBehaviour, ICommandListener
{
    [SerializeField] private KeyCode openConsoleKey = KeyCode.F2;
    [SerializeField] private GameObject panelGameobject;

    [SerializeField] private TMP_InputField inputField;

    [SerializeField] private string prefix = "> ";
    
    private string logFilePath = "./log.txt";

    private List<string> registeredCommands = new List<string>();
    private List<ICommandListener> registeredListeners = new List<ICommandListener>();
    private List<string> registeredInfos = new List<string>();
    
    private static ElvizoConsole inst;

    private bool panelVisible = false;
    private string minText = "> ";
    private string curEditText = "";

    private List<string> queuedWriteLines = new List<string>();
    
    // Start is called before the first frame update
    void Start()
    {
        init();
    }

    /// <summary>
    /// Every static member calls this first. It finds the scene's ElvizoConsole once, resets the
    /// field to the prompt, hides the panel and registers the built-in commands. inst is set before
    /// PanelVisible and RegisterCommand run, so their own init calls return at once.
    /// </summary>
    private static void init()
    {
        if (inst == null)
        {
            inst = FindObjectOfType<ElvizoConsole>();
            
            inst.minText = inst.prefix;
            inst.inputField.text = inst.minText;
            PanelVisible = false;

            RegisterCommand(inst, "info", "Shows all commands and their information");
            RegisterCommand(inst, "clear", "Clears the console");
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(openConsoleKey))
        {
            PanelVisible = !PanelVisible;
        }

        if (PanelVisible)
        {
            if (inputField.caretPosition < minText.Length)
            {
                inputField.caretPosition = minText.Length;
            }
        }

        if (Input.GetKeyDown(KeyCode.F3))
        {
            Write("This is a test line");
        }
        
        if (Input.GetKeyDown(KeyCode.Return))
        {
            // Splitting an empty line gives one empty part and no arguments; repeated spaces give
            // empty arguments.
            string[] parts = curEditText.Split(' ');
            string[] args = new string[parts.Length - 1];
            for (int i = 0; i < args.Length; i++)
            {
                args[i] = parts[i + 1];
            }
            
            Debug.Log("Executed Command:\n\"" + curEditText + "\"");

            // The typed line becomes part of the history before dispatch, so any lines a command
            // writes appear below it.
            minText = inputField.text + "\n" + prefix;
            curEditText = "";
            inputField.text = minText;
            inputField.caretPosition = inputField.text.Length;

            // If a name was registered more than once, each registration runs, in registration
            // order.
            for (int i = 0; i < registeredCommands.Count; i++)
            {
                if (parts[0].ToLower() == registeredCommands[i].ToLower())
                {
                    registeredListeners[i].CommandExecute(parts[0], args);
                }
            }
            
            inputField.Select();
            inputField.ActivateInputField();
        }

        // Lines are written one per frame, so a burst of Write calls appears over several frames.
        if (queuedWriteLines.Count > 0)
        {
            writeLine(queuedWriteLines[0]);
            queuedWriteLines.RemoveAt(0);
        }
    }

    public static bool PanelVisible
    {
        get
        {
            init();
            if (inst != null)
            {
                return inst.panelVisible;
            }

            return false;
        }

        set
        {
            init();
            if (inst != null)
            {
                inst.panelVisible = value;
                inst.setVisible(inst.panelVisible);

                if (inst.panelVisible)
                {
                    inst.inputField.Select();
                    inst.inputField.ActivateInputField();
                    inst.inputField.caretPosition = inst.inputField.text.Length;
                }
            }
        }
    }

    public static void RegisterCommand(ICommandListener commandListener, string command, string info = "")
    {
        init();
        inst.registeredListeners.Add(commandListener);
        inst.registeredCommands.Add(command);
        inst.registeredInfos.Add(info);
    }

    public static void Write(string line)
    {
        init();
        // Lines are queued rather than written immediately, and each is also sent to the Unity
        // log.
        inst?.queuedWriteLines.Add(line);
        Debug.Log(line);
    }

    private void setVisible(bool visible)
    {
        panelGameobject.SetActive(visible);
    }

    private void writeLine(string line)
    {
        // Removes the last two characters of minText, the length of the default prefix "> ", then
        // inserts the line and a fresh prompt. The partly typed command is put back after it.
        minText = minText.Substring(0, minText.Length - 2) + line + "\n" + prefix;
        
        inputField.text = minText + curEditText;
        inputField.caretPosition = inputField.text.Length;
    }

    public void TextChanged()
    {
        // An edit that reaches into the history, such as backspacing over the prompt, is undone by
        // restoring the field to minText.
        if (!inputField.text.StartsWith(minText))
        {
            inputField.text = minText;
            inputField.caretPosition = inputField.text.Length;
        }
        else
        {
            curEditText = inputField.text.Substring(minText.Length);
        }
        
        inputField.caretPosition = inputField.text.Length;
    }

    public void CommandExecute(string command, string[] args)
    {
        if (command == "info")
        {
            // Names are padded to 16 columns with at least one space: "info" gets 12 spaces, and a
            // 20-character name gets 1.
            int space = 16;
            
            Write("Displaying all registered commands");
            List<string> registeredCommandsLower = new List<string>();
            for (int i = 0; i < registeredCommands.Count; i++)
            {
                // Each name is listed once regardless of case, with the info from its first
                // registration.
                if (!registeredCommandsLower.Contains(registeredCommands[i].ToLower()))
                {
                    int spaceAmount = space - registeredCommands[i].Length;
                    string spaceString = "";

                    if (spaceAmount < 1)
                    {
                        spaceAmount = 1;
                    }
                    for (int j = 0; j < spaceAmount; j++)
                    {
                        spaceString += " ";
                    }
                    Write("  "+registeredCommands[i].ToLower() +spaceString+ registeredInfos[i]);
                }
                registeredCommandsLower.Add(registeredCommands[i].ToLower());
            }
        }else if (command == "clear")
        {
            // Drops lines not yet written and clears the text already in the field.
            queuedWriteLines.Clear();
            queuedWriteLines = new List<string>();
            minText = prefix;
            curEditText = "";
            inputField.text = minText;
            inputField.caretPosition = inputField.text.Length;
        }
    }
}
