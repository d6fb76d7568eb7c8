/*
 * Holds the game's named input actions and turns them into per-frame button and axis readings from
 * Unity's legacy Input API. Each binding lives in an InputMap. It is loaded from and saved to a
 * pipe-separated text file, and on assignment it is classified as a key code, an axis or a plain
 * button name. The private get helpers branch on that class, and the index-based public getters
 * read fixed positions in mappings. The device value (-1 mouse and keyboard, 0-3 gamepads) picks
 * which raw names the scroll and click getters query, and their cooldowns only run out through
 * Tick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Unity;

public class ElvizoInputMapping
{
    /// <summary>
    /// Order matters. The index getters and the Device setter address entries by position (the
    /// trailing numbers), and getAxisDouble treats each entry and the one after it as a
    /// positive/negative pair, so inserting or moving an entry shifts them all. File lines find
    /// their entry by description, and the first match wins.
    /// </summary>
    public InputMap[] mappings = new InputMap[]
    {
        new InputMap("Scroll Up", true),                //0
        new InputMap("Scroll Down", true),              //1
        new InputMap("Confirm Button", true),           //2
        new InputMap("Back Button", true),              //3
        new InputMap("Move Forward"),                   //4
        new InputMap("Move Backwards"),                 //5
        new InputMap("Move Left"),                      //6
        new InputMap("Move Right"),                     //7
        new InputMap("Turn Left"),                      //8
        new InputMap("Turn Right"),                     //9
        new InputMap("Jump"),                           //10
        new InputMap("Reset Start"),                    //11
        new InputMap("Reset Checkpoint"),              //12
        new InputMap("Build Move Forward"),             //13
        new InputMap("Build Move Backwards"),           //14
        new InputMap("Build Move Left"),                //15
        new InputMap("Build Move Right"),               //16
        new InputMap("Build Look Up"),                  //17
        new InputMap("Build Look Down"),                //18
        new InputMap("Build Look Left"),                //19
        new InputMap("Build Look Right"),               //20
        new InputMap("Menu Up"),                        //21
        new InputMap("Menu Down"),                      //22
        new InputMap("Menu Left"),                      //23
        new InputMap("Menu Right"),                     //24
        new InputMap("Build Move Up"),                  //25
        new InputMap("Build Move Down"),                //26
        new InputMap("Build Turn Obstacle L"),          //27
        new InputMap("Build Turn Obstacle R"),          //28
        new InputMap("Build Grid Snap"),                //29
        new InputMap("Honk"),                           //30
        new InputMap("Skill"),                          //31
        new InputMap("Escape"),                         //32
        new InputMap("Look Back"),                      //33
        new InputMap("Emote"),                          //34
        new InputMap("Fly Fast"),                       //35
        new InputMap("Building Ping"),                  //36
        new InputMap("Scoreboard", "Keyboard_Tab", false),  //37
        new InputMap("Spectate Mode", "Keyboard_LeftCtrl", false),  //38
    };
    /// <summary>
    /// Scales raw scroll-wheel and trigger axis values before GetScroll compares them with its
    /// deadzone.
    /// </summary>
    private const float inputAxeMultiplier = 15;
    /// <summary>
    /// Trigger range used as value1 (or its negative) for the gamepad defaults of Scroll Up and
    /// Scroll Down.
    /// </summary>
    public const float inputAxeMaxValue = 0.069f;
    /// <summary>
    /// Cooldown computed by the last gamepad scroll step; it only starts counting once
    /// ActivateScrollCD copies it into scrollCD.
    /// </summary>
    private float toSetScrollCD = 0;
    /// <summary>
    /// Seconds during which gamepad A (mouse0CD) and B (mouse1CD) presses are ignored; Tick lowers
    /// them, and the checks treat any value &lt;= 0 as expired.
    /// </summary>
    private float mouse0CD = 0;
    private float mouse1CD = 0;
    /// <summary>
    /// Remaining gamepad scroll cooldown; GetScroll returns 0 for trigger input until Tick brings
    /// it to 0 or below.
    /// </summary>
    private float scrollCD = 0;
    private int device = -1; //-1 = Mouse, 0-3 = Gamepads
    public int Device 
    { 
        get 
        { 
            return device; 
        } 
        // Setting the device also fills Confirm Button (2) and Back Button (3) when they have no
        // binding yet; existing bindings are kept, and for the mouse device (-1)
        // AssignDefaultValue leaves them empty.
        set 
        { 
            device = value;

            for(int i = 0; i < mappings.Length; i++)
            {
                if(i == 2 || i == 3)
                {
                    if (mappings[i].AssignedInput.Length == 0)
                    {
                        mappings[i].AssignDefaultValue(device);
                    }
                }
            }
        } 
    }

    /// <summary>
    /// Each line is action|binding|value0|value1, except a Device|n line, which goes through the
    /// Device setter. Lines with fewer than two fields are skipped. A binding line with fewer than
    /// four fields or an unparsable number throws. A line whose action matches no description is
    /// ignored. Written files start with the Device line, so Confirm and Back first get their
    /// gamepad defaults and are then overwritten by their own lines.
    /// </summary>
    public void LoadFromFile(string filepath)
    {
        if (System.IO.File.Exists(filepath))
        {
            string[] filecontent = System.IO.File.ReadAllLines(filepath);
            foreach (string line in filecontent)
            {
                if (line.Split('|').Length >= 2)
                {
                    string action = line.Split('|')[0];
                    string assign = line.Split('|')[1];
                    if (action == "Device")
                    {
                        
                        this.Device = Convert.ToInt32(assign);
                    }
                    else
                    {
                        // Commas are swapped for dots and the invariant culture is used, so
                        // 0,06900 written under a comma-decimal culture reads back as 0.069.
                        float val0 = Convert.ToSingle(line.Split('|')[2].Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                        float val1 = Convert.ToSingle(line.Split('|')[3].Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);

                        for (int i = 0; i < mappings.Length; i++)
                        {
                            if (mappings[i].description == action)
                            {
                                mappings[i].SetAssignedButton(assign);
                                mappings[i].value0 = val0;
                                mappings[i].value1 = val1;
                                break;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // A missing file is recreated from the built-in default lines for players 0 to 3,
            // chosen by how the name ends, and then loaded by a recursive call; any other name is
            // only logged and leaves the mappings as they were.
            Debug.LogError("No input mapping file found at \"" + filepath + "\"");
            //generate default file
            if (filepath.EndsWith("0.inp"))
            {
                System.IO.File.WriteAllLines(filepath, ElvizoInputDefaultFiles.linesFile0);
            }
            else if (filepath.EndsWith("1.inp"))
            {
                System.IO.File.WriteAllLines(filepath, ElvizoInputDefaultFiles.linesFile1);
            }
            else if (filepath.EndsWith("2.inp"))
            {
                System.IO.File.WriteAllLines(filepath, ElvizoInputDefaultFiles.linesFile2);
            }
            else if (filepath.EndsWith("3.inp"))
            {
                System.IO.File.WriteAllLines(filepath, ElvizoInputDefaultFiles.linesFile3);
            }

            // The existence check stops the recursive load from repeating when no default file was
            // written for this name.
            if (System.IO.File.Exists(filepath))
            {
                this.LoadFromFile(filepath);
            }
        }
    }

    /// <summary>
    /// Saves the mappings as if they belonged to overrideDevice. The last character of any binding
    /// of two or more characters is replaced when it is a digit, so Gamepad_A0 saved for device 2
    /// becomes Gamepad_A2. The in-memory mappings and device are not changed.
    /// </summary>
    public void WriteToFile(string filepath, int overrideDevice)
    {
        List<string> lines = new List<string>();

        lines.Add("Device|" + overrideDevice.ToString());

        for (int i = 0; i < mappings.Length; i++)
        {
            string assn = mappings[i].AssignedInput;

            int dummy = 0;
            //replace a trailing device number with the override device
            if (assn.Length >= 2 && int.TryParse(assn.Substring(assn.Length - 1), out dummy))
            {
                assn = mappings[i].AssignedInput.Substring(0, mappings[i].AssignedInput.Length - 1) + overrideDevice.ToString();
            }

            // n5 writes five decimals using the current culture's separators, for example 0.069 as
            // 0.06900, in the form LoadFromFile reads back.
            lines.Add(mappings[i].description + "|" + assn + "|" + mappings[i].value0.ToString("n5") + "|" + mappings[i].value1.ToString("n5"));
        }

        Debug.Log("Wrote input file \"" + filepath + "\" for device " + overrideDevice.ToString());

        System.IO.File.WriteAllLines(filepath, lines.ToArray());
    }

    /// <summary>
    /// Saves the bindings exactly as held, under the current device, in the same line format as the
    /// override version.
    /// </summary>
    public void WriteToFile(string filepath)
    {
        List<string> lines = new List<string>();

        lines.Add("Device|" + device.ToString());

        for (int i = 0; i < mappings.Length; i++)
        {
            lines.Add(mappings[i].description + "|" + mappings[i].AssignedInput + "|" + mappings[i].value0.ToString("n5") + "|" + mappings[i].value1.ToString("n5"));
        }

        System.IO.File.WriteAllLines(filepath, lines.ToArray());
    }
     
    /// <summary>
    /// Key codes and plain button names use Unity's edge-detecting Down calls. An axis binding only
    /// compares the current level: InverseLerp maps value0..value1 onto 0..1, and above 0.5 counts
    /// as pressed, so it is true on every frame the axis is held. For example, value0 0, value1 -1
    /// and a reading of -0.7 gives 0.7, which is true. Equal value0 and value1 make InverseLerp
    /// return 0, so such a binding never fires.
    /// </summary>
    private bool getButtonDown(int index) //returns value of 0 or 1
    {
        string str = mappings[index].AssignedInput;
        if (mappings[index].hasKeyCode)
        {
            return Input.GetKeyDown(mappings[index].cachedKeycode);
        }
        else if (mappings[index].isAxe)
        {
            return Mathf.InverseLerp(mappings[index].value0, mappings[index].value1, Input.GetAxis(mappings[index].AssignedInput)) > 0.5f; //val0 = min / val1 = max
        }
        else
        {
            return str.Length > 0 && Input.GetButtonDown(str);
        }
    }

    /// <summary>
    /// Mirror of getButtonDown; for an axis binding it is true whenever the mapped level is 0.5 or
    /// less, including frames where nothing was pressed before.
    /// </summary>
    private bool getButtonUp(int index) //returns value of 0 or 1
    {
        string str = mappings[index].AssignedInput;
        if (mappings[index].hasKeyCode)
        {
            return Input.GetKeyUp(mappings[index].cachedKeycode);
        }
        else if (mappings[index].isAxe)
        {
            return Mathf.InverseLerp(mappings[index].value0, mappings[index].value1, Input.GetAxis(mappings[index].AssignedInput)) <= 0.5f; //val0 = min / val1 = max
        }
        else
        {
            return str.Length > 0 && Input.GetButtonUp(str);
        }
    }

    /// <summary>
    /// Held state: the same level test as getButtonDown for axes, and the held queries for keys and
    /// buttons; an empty plain binding reads as not held.
    /// </summary>
    private bool getButton(int index) //returns value of 0 or 1
    {
        string str = mappings[index].AssignedInput;
        if (mappings[index].hasKeyCode)
        {
            return Input.GetKey(mappings[index].cachedKeycode);
        }
        else if (mappings[index].isAxe)
        {
            return Mathf.InverseLerp(mappings[index].value0, mappings[index].value1, Input.GetAxis(mappings[index].AssignedInput)) > 0.5f; //val0 = min / val1 = max
        }
        else
        {
            return str.Length > 0 && Input.GetButton(str);
        }
    }
    
    /// <summary>
    /// Returns a magnitude in 0..1: 1 or 0 for keys and buttons, and the InverseLerp position
    /// between value0 and value1 for axes.
    /// </summary>
    private float getAxisSingle(int index)
    {
        if (mappings[index].hasKeyCode)
        {
            if (Input.GetKey(mappings[index].cachedKeycode))
            {
                return 1.0f;
            }
            return 0;
        }
        else if (mappings[index].isAxe)
        {
            return Mathf.InverseLerp(mappings[index].value0, mappings[index].value1, Input.GetAxis(mappings[index].AssignedInput));
        }
        else
        {
            if (Input.GetButton(mappings[index].AssignedInput))
            {
                return 1.0f;
            }
            return 0;
        }
    }
    
    /// <summary>
    /// Combines entry index (positive direction) with entry index+1 (negative direction) into a
    /// value in -1..1. The branch is chosen by entry index alone, and the partner is read the same
    /// way. For keys and buttons, the positive side wins when both are held.
    /// </summary>
    private float getAxisDouble(int index)
    {
        if (mappings[index].hasKeyCode)
        {
            if (Input.GetKey(mappings[index].cachedKeycode))
            {
                return 1.0f;
            }
            else if (Input.GetKey(mappings[index + 1].cachedKeycode))
            {
                return -1.0f;
            }
            return 0;
        }
        else if (mappings[index].isAxe)
        {
            // With one shared axis, the span from the negative entry's value1 to the positive
            // entry's value1 is mapped onto -1..1. With value1 of 1 and -1, a reading of 0.5 gives
            // InverseLerp 0.75 and returns 0.5, and a reading of 0 returns 0.
            if (mappings[index].AssignedInput == mappings[index + 1].AssignedInput) //if the same axe is assigned to both (this is only true when the value0 should be positive while the value0 should be negative) : val0 = min / val1 = max 
            {
                //map (0;1) --> (-1;1)
                return Mathf.InverseLerp(mappings[index + 1].value1, mappings[index].value1, Input.GetAxis(mappings[index].AssignedInput)) * 2 - 1;
            }
            // With separate axes, each side is mapped to 0..1 and the stronger one wins with its
            // sign, so positive 0.3 and negative 0.8 returns -0.8. On a tie the negative side is
            // returned, which is 0 when both are 0.
            float positive = Mathf.InverseLerp(mappings[index].value0, mappings[index].value1, Input.GetAxis(mappings[index].AssignedInput));
            float negative = Mathf.InverseLerp(mappings[index+1].value0, mappings[index+1].value1, Input.GetAxis(mappings[index+1].AssignedInput));
            if (positive > negative)
            {
                return positive;
            }
            return -negative;
        }
        else
        {
            if (Input.GetButton(mappings[index].AssignedInput))
            {
                return 1.0f;
            }
            else if (Input.GetButton(mappings[index + 1].AssignedInput))
            {
                return -1.0f;
            }
            return 0;
        }
    }

    /// <summary>
    /// Move Forward (4) is positive and Move Backwards (5) negative.
    /// </summary>
    public float GetInputY()
    {
        return getAxisDouble(4);
    }

    /// <summary>
    /// Move Left (6) is the positive side of its pair, so the negation turns left into -1 and right
    /// into +1; GetInputXBuild does the same with 15/16.
    /// </summary>
    public float GetInputX()
    {
        return -getAxisDouble(6);
    }

    public float GetInputYBuild()
    {
        return getAxisDouble(13);
    }

    public float GetInputXBuild()
    {
        return -getAxisDouble(15);
    }

    /// <summary>
    /// Not negated, so Build Look Left (19) gives +1 and Build Look Right -1.
    /// </summary>
    public float GetInputXBuildLook()
    {
        return getAxisDouble(19);
    }

    /// <summary>
    /// Build Look Up (17) gives +1 and Build Look Down -1.
    /// </summary>
    public float GetInputYBuildLook()
    {
        return getAxisDouble(17);
    }

    public bool GetSkillButtonDown()
    {
        return getButtonDown(31);
    }

    public bool GetSkillButton()
    {
        return getButton(31);
    }

    public bool GetHornButtonDown()
    {
        return getButtonDown(30);
    }

    public bool GetEmoteButtonDown()
    {
        return getButtonDown(34);
    }

    public bool GetBuildingPingButtonDown()
    {
        return getButtonDown(36);
    }

    //- cross up
    public bool GetCrossUpDown()
    {
        // Reports one press each time the value crosses 0.5. It returns true once and clears the
        // lifted flag, and it can only fire again after a call sees the value below 0.5. The flag
        // changes only during calls, so the method must be polled every frame for releases between
        // calls to count. The other three cross methods work the same way.
        if (getAxisSingle(21) >= 0.5f && wasCrossUpLifted)
        {
            wasCrossUpLifted = false;
            return true;
        }
        else if (getAxisSingle(21) < 0.5f && !wasCrossUpLifted)
            wasCrossUpLifted = true;
        return false;
    }
    //- cross down
    public bool GetCrossDownDown()
    {
        if (getAxisSingle(22) >= 0.5f && wasCrossDownLifted)
        {
            wasCrossDownLifted = false;
            return true;
        }
        else if (getAxisSingle(22) < 0.5f && !wasCrossDownLifted)
            wasCrossDownLifted = true;
        return false;
    }
    //- cross left
    public bool GetCrossLeftDown()
    {
        if (getAxisSingle(23) >= 0.5f && wasCrossLeftLifted)
        {
            wasCrossLeftLifted = false;
            return true;
        }
        else if (getAxisSingle(23) < 0.5f && !wasCrossLeftLifted)
            wasCrossLeftLifted = true;
        return false;
    }
    //- cross right
    public bool GetCrossRightDown()
    {
        if (getAxisSingle(24) >= 0.5f && wasCrossRightLifted)
        {
            wasCrossRightLifted = false;
            return true;
        }
        else if (getAxisSingle(24) < 0.5f && !wasCrossRightLifted)
            wasCrossRightLifted = true;
        return false;
    }

    public bool GetLookBackButton()
    {
        return getButton(33);
    }

    /// <summary>
    /// Build Move Up (25) is positive and Build Move Down (26) negative.
    /// </summary>
    public float GetInputBuildUpDown()
    {
        return getAxisDouble(25);
    }
    public bool GetResetStartButton()
    {
        return getButton(11);
    }

    public bool GetResetCPButton()
    {
        return getButton(12);
    }

    public bool GetJumpButton()
    {
        return getButton(10);
    }

    public bool GetTurnRight()
    {
        return getButton(9);
    }

    public bool GetTurnLeft()
    {
        return getButton(8);
    }

    public bool GetBuildTurnObstacleLeftDown()
    {
        return getButtonDown(27);
    }

    public bool GetEscapeDown()
    {
        if (device == -1)
        {
            return Input.GetKeyDown(KeyCode.Escape); //most universal - fixes having two esc buttons assigned by default
        }
        // Gamepads use the configured Escape binding (32).
        return getButtonDown(32);
    }

    public bool GetFlyFast()
    {
        return getButton(35);
    }

    public bool GetBuildTurnObstacleRightDown()
    {
        return getButtonDown(28);
    }

    public bool GetScoreboard()
    {
        return getButton(37);
    }

    public bool GetSpectateModeDown()
    {
        return getButtonDown(38);
    }

    /// <summary>
    /// GetScroll only computes the next gamepad cooldown. Callers start it here after acting on a
    /// scroll step; until they do, trigger input returns a step on every call.
    /// </summary>
    public void ActivateScrollCD()
    {
        scrollCD = toSetScrollCD;
    }

    /// <summary>
    /// For the mouse, only the sign of the wheel axis matters and there is no cooldown. For gamepad
    /// n, the axis Gamepad_Trigger n is scaled by inputAxeMultiplier. Past the 0.12 deadzone, and
    /// with no cooldown running, it returns a step and sets a delay that shrinks as the trigger is
    /// pushed further: val 0.56 gives (1 - 0.44/0.88) * 0.3 + 0.1 = 0.25 s, and val 1 gives 0.1 s.
    /// Devices outside -1..3 read 0 and return 0.
    /// </summary>
    public int GetScroll() //return -1,0 or 1
    {
        float deadzone = 0.12f;
        float stepSize = 0.3f;
        float baseCD = 0.1f;

        if (device == -1) //Mouse + keyboard overrides gamepad default
        {
                if (Input.GetAxis("Mouse ScrollWheel") * inputAxeMultiplier != 0) //MW CLICK
                {
                    if (Input.GetAxis("Mouse ScrollWheel") * inputAxeMultiplier > 0) //MW + CLICK
                    {
                        return 1;
                    }
                    if (Input.GetAxis("Mouse ScrollWheel") * inputAxeMultiplier < 0) //MW - CLICK
                    {
                        return -1;
                    }
                }
            return 0;
        }
        else
        {
            
            float val = 0.0f;
            if (device == 0) val = Input.GetAxis("Gamepad_Trigger0") * inputAxeMultiplier;
            else if (device == 1) val = Input.GetAxis("Gamepad_Trigger1") * inputAxeMultiplier;
            else if (device == 2) val = Input.GetAxis("Gamepad_Trigger2") * inputAxeMultiplier;
            else if (device == 3) val = Input.GetAxis("Gamepad_Trigger3") * inputAxeMultiplier;

            if (val > deadzone && scrollCD <= 0)
            {
                toSetScrollCD = (1f - (val - deadzone) * (1 / (1 - deadzone))) * stepSize + baseCD;
                return 1;
            }
            else if (val < -deadzone && scrollCD <= 0)
            {
                toSetScrollCD = (1f - (-val - deadzone) * (1 / (1 - deadzone))) * stepSize + baseCD;
                return -1;
            }
        }
        return 0;
    }

    /// <summary>
    /// Same as GetScroll but for a given device instead of the stored one; it shares scrollCD and
    /// toSetScrollCD with it.
    /// </summary>
    public int GetScroll(int overrideDevice) //return -1,0 or 1
    {
        float deadzone = 0.12f;
        float stepSize = 0.3f;
        float baseCD = 0.1f;

        if (overrideDevice == -1) //Mouse + keyboard overrides gamepad default
        {
            if (Input.GetAxis("Mouse ScrollWheel") * inputAxeMultiplier != 0) //MW CLICK
            {
                if (Input.GetAxis("Mouse ScrollWheel") * inputAxeMultiplier > 0) //MW + CLICK
                {
                    return 1;
                }
                if (Input.GetAxis("Mouse ScrollWheel") * inputAxeMultiplier < 0) //MW - CLICK
                {
                    return -1;
                }
            }
            return 0;
        }
        else
        {

            float val = 0.0f;
            if (overrideDevice == 0) val = Input.GetAxis("Gamepad_Trigger0") * inputAxeMultiplier;
            else if (overrideDevice == 1) val = Input.GetAxis("Gamepad_Trigger1") * inputAxeMultiplier;
            else if (overrideDevice == 2) val = Input.GetAxis("Gamepad_Trigger2") * inputAxeMultiplier;
            else if (overrideDevice == 3) val = Input.GetAxis("Gamepad_Trigger3") * inputAxeMultiplier;

            if (val > deadzone && scrollCD <= 0)
            {
                toSetScrollCD = (1f - (val - deadzone) * (1 / (1 - deadzone))) * stepSize + baseCD;
                return 1;
            }
            else if (val < -deadzone && scrollCD <= 0)
            {
                toSetScrollCD = (1f - (-val - deadzone) * (1 / (1 - deadzone))) * stepSize + baseCD;
                return -1;
            }
        }
        return 0;
    }

    public bool GetGridSnapHoldDown()
    {
        return getButton(29);
    }

    /// <summary>
    /// Counts the click and scroll cooldowns down by the elapsed time passed in; values may end
    /// slightly below zero, which every check treats as expired.
    /// </summary>
    public void Tick(float time)
    {
        if (mouse0CD > 0)
            mouse0CD -= time;
        if (mouse1CD > 0)
            mouse1CD -= time;

        if (scrollCD > 0)
            scrollCD -= time;
    }

    /// <summary>
    /// Suppresses gamepad A presses for 0.1 s of Tick time; mouse clicks ignore it.
    /// </summary>
    public void ActivateCooldownMouse0()
    {
        mouse0CD = 0.1f;
    }

    /// <summary>
    /// Suppresses gamepad B presses for 0.1 s of Tick time; mouse clicks ignore it.
    /// </summary>
    public void ActivateCooldownMouse1()
    {
        mouse1CD = 0.1f;
    }

    /// <summary>
    /// The mouse device reads the right mouse button. Gamepad n reads Gamepad_B n, for example
    /// Gamepad_B1, with the press suppressed while mouse1CD runs. The Up and held variants below
    /// skip that cooldown.
    /// </summary>
    public bool GetMouseButton1Down()
    {
        if (device == -1)
        {
            return (Input.GetMouseButtonDown(1));
        }
        else
            return (mouse1CD <= 0) && Input.GetButtonDown("Gamepad_B" + device);
    }

    public bool GetMouseButton1Up()
    {
        if (device == -1)
        {
            return (Input.GetMouseButtonUp(1));
        }
        else
            return (Input.GetButtonUp("Gamepad_B" + device));
    }

    public bool GetMouseButton1()
    {
        if (device == -1)
        {
            return (Input.GetMouseButton(1));
        }
        else
            return (Input.GetButton("Gamepad_B" + device));
    }

    public bool GetMouseButton1(int overrideDevice)
    {
        if (overrideDevice == -1)
        {
            return (Input.GetMouseButton(1));
        }
        else
            return (Input.GetButton("Gamepad_B" + overrideDevice));
    }

    /// <summary>
    /// Gamepad A down and held reads, including the override-device versions, are gated by
    /// mouse0CD; only the Up reads ignore it.
    /// </summary>
    public bool GetMouseButton0Down()
    {
        if (device == -1)
        {
            return (Input.GetMouseButtonDown(0));
        }
        else
            return (mouse0CD <= 0) && Input.GetButtonDown("Gamepad_A" + device);
    }

    public bool GetMouseButton0()
    {
        if (device == -1)
        {
            return (Input.GetMouseButton(0));
        }
        else
            return (mouse0CD <= 0) && Input.GetButton("Gamepad_A" + device);
    }

    public bool GetMouseButton0(int overrideDevice)
    {
        if (overrideDevice == -1)
        {
            return (Input.GetMouseButton(0));
        }
        else
            return (mouse0CD <= 0) && Input.GetButton("Gamepad_A" + overrideDevice);
    }

    public bool GetMouseButton0Down(int overrideDevice)
    {
        if (overrideDevice == -1)
        {
            return (Input.GetMouseButtonDown(0));
        }
        else
            return (mouse0CD <= 0) && Input.GetButtonDown("Gamepad_A" + overrideDevice);
    }

    public bool GetMouseButton0Up()
    {
        if (device == -1)
        {
            return (Input.GetMouseButtonUp(0));
        }
        else
            return (Input.GetButtonUp("Gamepad_A" + device));
    }

    public bool GetMouseButton0Up(int overrideDevice)
    {
        if (overrideDevice == -1)
        {
            return (Input.GetMouseButtonUp(0));
        }
        else
            return (Input.GetButtonUp("Gamepad_A" + overrideDevice));
    }

    /// <summary>
    /// They start true so the first press of each direction is reported; each one belongs to its
    /// own cross method.
    /// </summary>
    private bool wasCrossUpLifted = true;
    private bool wasCrossDownLifted = true;
    private bool wasCrossLeftLifted = true;
    private bool wasCrossRightLifted = true;
}

/// <summary>
/// One binding: the raw input name plus the flags SetAssignedButton derives from it. The getters
/// test hasKeyCode first, then isAxe, and treat anything else as a Unity button name.
/// </summary>
public class InputMap
{
    /// <summary>
    /// Set only through SetAssignedButton, so the cached key code and the axis flag stay in step
    /// with the name; it stays empty for entries built without a default.
    /// </summary>
    public string AssignedInput { get; protected set; } = "";
    public string description = "";
    public KeyCode cachedKeycode;
    public bool hasKeyCode = false;
    public bool isAxe = false;
    /// <summary>
    /// Axis range read by InverseLerp: value0 maps to 0 and value1 to 1, and value1 may be lower
    /// than value0 to read the negative direction.
    /// </summary>
    public float value0 = 0;
    public float value1 = 0;

    /// <summary>
    /// Disabled entries are still loaded and saved but get no row in the settings menu.
    /// </summary>
    public bool isDisabled = false;

    public InputMap(string description, bool isDisabled)
    {
        this.isDisabled = isDisabled;
        this.description = description;
    }

    public InputMap(string description)
    {
        this.isDisabled = false;
        this.description = description;
    }

    /// <summary>
    /// The default goes through SetAssignedButton, so the key code and axis flags are set as well.
    /// </summary>
    public InputMap(string description, string defaultButton, bool isDisabled = false)
    {
        this.isDisabled = isDisabled;
        this.description = description;
        this.SetAssignedButton(defaultButton);
    }

    public void SetAssignedButton(string assignedButton)
    {
        this.AssignedInput = assignedButton;

        if (assignedButton.Length >= 3 && assignedButton.Substring(0, 3) == "kc_") //e.g.: kc_n
        {
            hasKeyCode = true;
            // The text after "kc_" is upper-cased and parsed as a KeyCode name, ignoring case; a
            // name that is not a KeyCode makes Enum.Parse throw.
            cachedKeycode = (KeyCode)Enum.Parse(typeof(KeyCode), assignedButton.Substring(3).ToUpper(), true);
        }
        else
        {
            hasKeyCode = false;
        }

        // Names starting with one of these stick, trigger, cross or numbered axis prefixes, or
        // equal to Mouse ScrollWheel, are read as axes. A kc_ name matches none of them, so at
        // most one of hasKeyCode and isAxe is set.
        if ((assignedButton.Length >= "Gamepad_Stick".Length && assignedButton.Substring(0, "Gamepad_Stick".Length) == "Gamepad_Stick")
            || (assignedButton.Length >= "Gamepad_Trigger".Length && assignedButton.Substring(0, "Gamepad_Trigger".Length) == "Gamepad_Trigger")
            || (assignedButton.Length >= "Mouse ScrollWheel".Length && assignedButton == "Mouse ScrollWheel")
            || (assignedButton.Length >= "Gamepad_CrossY".Length && assignedButton.Substring(0, "Gamepad_CrossY".Length) == "Gamepad_CrossY")
            || (assignedButton.Length >= "Gamepad_CrossX".Length && assignedButton.Substring(0, "Gamepad_CrossX".Length) == "Gamepad_CrossX")
            || (assignedButton.Length >= "Gamepad_Axe_8_".Length && assignedButton.Substring(0, "Gamepad_Axe_8_".Length) == "Gamepad_Axe_8_")
            || (assignedButton.Length >= "Gamepad_Axe_9_".Length && assignedButton.Substring(0, "Gamepad_Axe_9_".Length) == "Gamepad_Axe_9_")
            || (assignedButton.Length >= "Gamepad_Axe_10_".Length && assignedButton.Substring(0, "Gamepad_Axe_10_".Length) == "Gamepad_Axe_10_")
            || (assignedButton.Length >= "Gamepad_Axe_11_".Length && assignedButton.Substring(0, "Gamepad_Axe_11_".Length) == "Gamepad_Axe_11_")
            || (assignedButton.Length >= "Gamepad_Axe_12_".Length && assignedButton.Substring(0, "Gamepad_Axe_12_".Length) == "Gamepad_Axe_12_")
            || (assignedButton.Length >= "Gamepad_Axe_13_".Length && assignedButton.Substring(0, "Gamepad_Axe_13_".Length) == "Gamepad_Axe_13_"))
        {
            isAxe = true;
        }
        else
            isAxe = false;
    }


    /// <summary>
    /// Picks defaults by description only. Confirm and Back get the device's A or B button on
    /// gamepads and stay unchanged for the mouse. Scroll Up and Down get the wheel with a range of
    /// 0 to 1 or 0 to -1, or the trigger axis with the narrower ±inputAxeMaxValue range. Any other
    /// description is left as is.
    /// </summary>
    public void AssignDefaultValue(int device)
    {
        if (description == "Confirm Button")
        {
            if (device != -1)
            {
                this.SetAssignedButton("Gamepad_A" + device.ToString());
            }
        }
        else if (description == "Back Button")
        {
            if (device != -1)
            {
                this.SetAssignedButton("Gamepad_B" + device.ToString());
            }
        }
        else if (description == "Scroll Up")
        {
            if (device == -1)
            {
                this.SetAssignedButton("Mouse ScrollWheel");
                value0 = 0f;
                value1 = 1f;
            }
            else
            {
                // This trigger name carries no device digit.
                this.SetAssignedButton("Gamepad_Trigger");
                value0 = 0f;
                value1 = ElvizoInputMapping.inputAxeMaxValue;
            }
        }
        else if (description == "Scroll Down")
        {
            if (device == -1)
            {
                this.SetAssignedButton("Mouse ScrollWheel");
                value0 = 0f;
                value1 = -1f;
            }
            else
            {
                this.SetAssignedButton("Gamepad_Trigger");
                value0 = 0f;
                value1 = -ElvizoInputMapping.inputAxeMaxValue;
            }
        }
    }
}
