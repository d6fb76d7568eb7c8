/*
 * Runs the host settings panel. Start builds the obstacle toggle list and a grid of built-in and
 * Workshop maps. ShowPanel fills the fields from the current server values. ButtonApplyClick packs
 * the chosen settings into a byte buffer, which Update then resends to the network every 3
 * seconds. Map IDs below 1000 are built-in indices and larger ones are Workshop IDs. selectedMapID
 * starts at 999, meaning no choice yet, and while it stays 999 Update keeps adopting the server's
 * current map. A gravity hint under the input field is re-evaluated as the text changes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using TMPro;
using UnityEngine;

public class HostSettings : MonoBehaviour
{
    [SerializeField] private GUIPlayerlist guiPlayerlist;

    [Space]
    [SerializeField] private ElvizoAnim[] pages;

    [SerializeField] private Transform pagePosVis;
    [SerializeField] private Transform pagePosInvis;

    [Space]
    [SerializeField] private ElvizoMenuCheckbox cbTeams;
    [SerializeField] private ElvizoMenuCheckbox cbSkills;
    [SerializeField] private ElvizoMenuCheckbox cbSkillBoxes;
    [SerializeField] private ElvizoMenuCheckbox cbRapidmode;
    [SerializeField] private ElvizoMenuInputField inputCreditsPerRound;
    [SerializeField] private ElvizoMenuInputField inputRoundsAmount;
    [SerializeField] private ElvizoMenuInputField inputBuildingTime;
    [SerializeField] private ElvizoMenuInputField inputMaxPlayers;
    [SerializeField] private ElvizoMenuInputField inputPercentTillTimeLeft;
    [SerializeField] private ElvizoMenuInputField inputGravity;
    [SerializeField] private ElvizoAnim gravityErrorText;

    [Header("Obstacles")]
    [Space]
    [SerializeField] private ElvizoMenuScrollview scrollViewObstacles;
    [SerializeField] private GameObject prefabObstacleHostSetting;
    /// <summary>
    /// Holds only obstacle rows, not category headers, so Apply can read every obstacle's enabled
    /// state directly.
    /// </summary>
    private List<HostSettingObstacle> instObstacles = new List<HostSettingObstacle>();

    [Header("Maps")]
    [Space]
    [SerializeField] private ElvizoMenuScrollview scrollViewMaps;
    [SerializeField] private GameObject prefabMapRow;
    private List<HostSettingMapRow> instMapRows = new List<HostSettingMapRow>();

    private MapsManager mapsManager;

    /// <summary>
    /// Holds the last applied settings. Once Apply has been pressed, sendHostSettings stays true
    /// and this buffer is resent on every 3 second cycle.
    /// </summary>
    private byte[] sendBytes = new byte[0];
    private bool sendHostSettings = false;
    private float sendCounter = 0;
    private string inputGravityOldText = "";
    private float inputGravityCheckCounter = 0;

    /// <summary>
    /// 999 is the marker for "no map chosen yet". Any SelectMap call replaces it.
    /// </summary>
    private ulong selectedMapID = 999;

    // Start is called before the first frame update
    void Start()
    {
        mapsManager = FindObjectOfType<MapsManager>();
        ButtonPageClick(0);
        gravityErrorText.Text = "";

        // For each category this adds a header row with base ID -1, followed by one enabled row
        // per obstacle in that category.
        for (int i = 0; i < ObstacleCategories.Inst.categories.Length; i++)
        {
            ObstacleCategory cat = ObstacleCategories.Inst.categories[i];

            GameObject instCat = Instantiate(prefabObstacleHostSetting, scrollViewObstacles.transform);
            HostSettingObstacle catObst = instCat.GetComponent<HostSettingObstacle>();
            catObst.IsCategory = true;
            catObst.CategoryName = cat.categoryName;
            catObst.ObstacleBaseID = -1;
            scrollViewObstacles.AddElement(instCat.transform);

            for (int j = 0; j < cat.obstacles.Length; j++)
            {
                EvolvableObstacle obst = cat.obstacles[j];

                GameObject instObst = Instantiate(prefabObstacleHostSetting, scrollViewObstacles.transform);
                HostSettingObstacle hostObst = instObst.GetComponent<HostSettingObstacle>();
                hostObst.IsCategory = false;
                hostObst.ObstacleName = obst.obstacleName;
                hostObst.IsEnabled = true;
                hostObst.ObstacleBaseID = obst.basicObstacle;
                scrollViewObstacles.AddElement(instObst.transform);
                instObstacles.Add(hostObst);
            }
        }

        // iy is the column within the current row, and a new row is created whenever iy is back at
        // 0. Example with 5 columns and 7 maps: row 0 gets maps 0 to 4, row 1 gets maps 5 and 6,
        // and its columns 2 to 4 are never marked, so they stay hidden.
        int ix = 0;
        int iy = 0;
        for (int i = 0; i < mapsManager.Maps.Length; i++)
        {
            HostSettingMapRow hsmr = null;

            if (iy == 0)
            {//Create new row in list
                GameObject mapRow = Instantiate(prefabMapRow, scrollViewMaps.transform);
                hsmr = mapRow.GetComponent<HostSettingMapRow>();
                hsmr.HostSettings = this;
                hsmr.MapIDs = new ulong[hsmr.AmountColumns];
                instMapRows.Add(hsmr);
                scrollViewMaps.AddElement(mapRow.transform);
            }
            else
            {
                hsmr = instMapRows[instMapRows.Count - 1];
            }

            // Writes through the MapIDs getter into the row's own array, so no refresh happens
            // until the final loop.
            hsmr.MapIDs[iy] = (ulong)i;
            hsmr.MapWasSet(iy);

            iy++;
            if (iy >= hsmr.AmountColumns)
            {
                ix++;
                iy = 0;
            }
        }

        //Loading Steam Workshop files
        if (Directory.Exists("../../workshop") && 
            Directory.Exists("../../workshop/content") && 
            Directory.Exists("../../workshop/content/STEAM_APP_ID"))
        {
            // Workshop content is read from this folder, relative to the working directory.
            // Workshop maps continue on the same row and column counters as the built-in maps.
            string[] directories = Directory.GetDirectories("../../workshop/content/STEAM_APP_ID");
            List<string> directoriesList = new List<string>();
            for (int i = 0; i < directories.Length; i++)
            {
                // Empty folders are skipped because parsing reads the first file that GetFiles
                // returns.
                if (Directory.GetFiles(directories[i]).Length > 0)
                    directoriesList.Add(directories[i]);
            }

            directories = directoriesList.ToArray();
            for (int i = 0; i < directories.Length; i++)
            {
                CustomMap cm = CustomMapParser.Parse(Directory.GetFiles(directories[i])[0]);
                // A Workshop map is added only when it parsed, is valid and has a non-zero
                // published ID, since 0 is the value that means "no custom map".
                if (cm != null && cm.IsValid && cm.PublishFieldID != 0)
                {
                    HostSettingMapRow hsmr = null;
                    if (iy == 0)
                    {//Create new row in list
                        GameObject mapRow = Instantiate(prefabMapRow, scrollViewMaps.transform);
                        hsmr = mapRow.GetComponent<HostSettingMapRow>();
                        hsmr.HostSettings = this;
                        hsmr.MapIDs = new ulong[hsmr.AmountColumns];
                        instMapRows.Add(hsmr);
                        scrollViewMaps.AddElement(mapRow.transform);
                    }
                    else
                    {
                        hsmr = instMapRows[instMapRows.Count - 1];
                    }

                    hsmr.MapIDs[iy] = cm.PublishFieldID;
                    hsmr.MapWasSet(iy);

                    iy++;
                    if (iy >= hsmr.AmountColumns)
                    {
                        ix++;
                        iy = 0;
                    }
                }
            }
        }

        // Each row is refreshed once, after all of its IDs have been written.
        for (int i = 0; i < instMapRows.Count; i++)
        {
            instMapRows[i].RefreshSprites();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(selectedMapID == 999)
        {
            // A custom map ID other than 0 takes priority. A built-in map of -1 together with a
            // custom map of 0 means the server has no map yet, so the check repeats next frame.
            if(ServerInfo.CurrentMap != -1 || ServerInfo.CurrentCustomMap != 0)
            {
                if(ServerInfo.CurrentCustomMap != 0)
                {
                    SelectMap(ServerInfo.CurrentCustomMap);
                }
                else
                {
                    SelectMap((ulong)ServerInfo.CurrentMap);
                }
                Debug.Log("Selecting the server map");
            }
        }

        inputGravityTextChange();

        if (sendHostSettings)
        {
            // Apply sets the counter to 0, so the first send happens on the next frame and later
            // ones follow every 3 seconds.
            sendCounter -= Time.deltaTime;
            if(sendCounter <= 0)
            {
                sendCounter = 3;
                Network.Inst.SendHostSettings(sendBytes);
            }
        }
    }

    /// <summary>
    /// Skills and skill boxes can't both be on: checking skills clears skill boxes, and the next
    /// handler does the reverse.
    /// </summary>
    public void CheckboxSkillsChanged()
    {
        if (cbSkillBoxes.IsChecked && cbSkills.IsChecked)
            cbSkillBoxes.IsChecked = false;
    }

    public void CheckboxSkillboxesChanged()
    {
        if (cbSkillBoxes.IsChecked && cbSkills.IsChecked)
            cbSkills.IsChecked = false;
    }

    /// <summary>
    /// The counter only counts up, so once 2 seconds have passed, any change to the text is
    /// evaluated on the next frame. The first band that matches returns, so the order of the checks
    /// matters.
    /// </summary>
    private void inputGravityTextChange()
    {
        inputGravityCheckCounter += Time.deltaTime;
        if (inputGravityCheckCounter >= 2 && inputGravity.Text != inputGravityOldText)
        {
            inputGravityOldText = inputGravity.Text;

            // The parsed value comes back negated. Typing 9.81 gives -9.81, which falls in the -13
            // to -5 band. Typing 0 or a negative number gives a value of 0 or more, which matches
            // the first check.
            float val = parseInputGravityFloat(inputGravityOldText);
            if (val >= 0)
            {
                gravityErrorText.Text = GenLanguage.Translate("You sure about this? :D");
                return;
            }
            if (val >= -5 && val < -2)
            {
                gravityErrorText.Text = GenLanguage.Translate("~ Mars gravity");
                return;
            }
            if (val >= -2 && val < -1)
            {
                gravityErrorText.Text = GenLanguage.Translate("~ Moon gravity");
                return;
            }
            if (val >= -13 && val < -5)
            {
                gravityErrorText.Text = GenLanguage.Translate("~ Earth gravity");
                return;
            }
            if (val >= -35 && val < -13)
            {
                gravityErrorText.Text = GenLanguage.Translate("~ Jupiter gravity");
                return;
            }
            if (val < -35)
            {
                gravityErrorText.Text = GenLanguage.Translate("~ Black hole gravity");
                return;
            }
            // Covers the narrow band from -1 up to, but not including, 0.
            if (val >= -1 && val < -0)
            {
                gravityErrorText.Text = GenLanguage.Translate("~ Grain of sand gravity");
                return;
            }
            gravityErrorText.Text = GenLanguage.Translate("");
        }
    }

    /// <summary>
    /// Commas are turned into dots and the text is parsed with the invariant culture, so "9,81" and
    /// "9.81" both give 9.81. Text that fails to parse falls back to 9.81. The result is negated.
    /// </summary>
    private float parseInputGravityFloat(string stringValue)
    {
        float value = 9.81f;
        try
        {
            value = Convert.ToSingle(stringValue.Replace(",", "."), CultureInfo.InvariantCulture);
        }
        catch (Exception e)
        {
        }
        //Makes sense: Y-axis in Unity goes upwards but gravity pulls downwards
        return -value;
    }

    /// <summary>
    /// Copies the live server values into the fields. The percent field is always reset to 50, and
    /// gravity is shown as a positive number with two decimals and a dot separator.
    /// </summary>
    public void ShowPanel()
    {
        ButtonPageClick(0);
        cbSkills.IsChecked = ServerInfo.SkillsEnabled;
        cbSkillBoxes.IsChecked = ServerInfo.MarioKartEnabled;
        inputRoundsAmount.Text = ServerInfo.AmountRounds.ToString();
        cbTeams.IsChecked = ServerInfo.AmountOfTeams > 0;
        if(ServerInfo.CurrentCustomMap != 0)
        {
            SelectMap(ServerInfo.CurrentCustomMap);
        }
        else if (ServerInfo.CurrentMap != -1)
        {
            SelectMap((ulong)ServerInfo.CurrentMap);
        }
        inputCreditsPerRound.Text = ServerInfo.BuildingCreditsPerRound.ToString();
        inputBuildingTime.Text = ServerInfo.BulidingTime.ToString();
        inputMaxPlayers.Text = ServerInfo.MaxPlayers.ToString();
        inputPercentTillTimeLeft.Text = "50";
        inputGravity.Text = (-Physics.gravity.y).ToString("n2").Replace(",", ".");
    }

    /// <summary>
    /// In every row this marks the column that holds mapID, or clears the row's mark with -1 if no
    /// column holds it. Storing the ID also ends Update's adoption of the server map.
    /// </summary>
    public void SelectMap(ulong mapID)
    {
        for (int i = 0; i < instMapRows.Count; i++)
        {
            int columnAt = -1;
            for (int j = 0; j < instMapRows[i].MapIDs.Length; j++)
            {
                if (instMapRows[i].MapIDs[j] == mapID)
                {
                    columnAt = j;
                    break;
                }
            }

            instMapRows[i].SetMarked(columnAt);
        }

        selectedMapID = mapID;
    }

    /// <summary>
    /// Out-of-range page numbers are ignored. Otherwise the chosen page moves to the visible
    /// position and every other page moves to the hidden one.
    /// </summary>
    public void ButtonPageClick(int page)
    {
        Debug.Log("Go to page: "+page);
        if(page >= 0 && page < pages.Length)
        {
            for (int i = 0; i < pages.Length; i++)
            {
                pages[i].LocalPosition = i == page ? pagePosVis.localPosition : pagePosInvis.localPosition;
            }
        }
    }

    public void ButtonApplyClick()
    {
        sendHostSettings = true;
        sendCounter = 0;

        int mapId = -1;
        ulong customMapId = 0;
        // An ID of 1000 or more is sent as a custom map with mapId -1. Anything lower is sent as a
        // built-in index with a custom ID of 0. For example, a selection of 3 gives mapId 3 and
        // customMapId 0.
        if (selectedMapID >= 1000)
            customMapId = selectedMapID;
        else
            mapId = (int)selectedMapID;

        // Each numeric field that fails to parse falls back to its default, which is also written
        // back into the field. The byte casts keep only the low 8 bits, so 300 players becomes 44.
        byte playerAmount = 16;
        try
        {
            playerAmount = (byte)Convert.ToInt32(inputMaxPlayers.Text);
        }
        catch (Exception e)
        {
            inputMaxPlayers.Text = playerAmount.ToString();
        }
        byte amountRounds = 5;
        try
        {
            amountRounds = (byte)Convert.ToInt32(inputRoundsAmount.Text);
        }
        catch (Exception e)
        {
            inputRoundsAmount.Text = amountRounds.ToString();
        }
        int buildingTime = 120;
        try
        {
            buildingTime = Convert.ToInt32(inputBuildingTime.Text);
        }
        catch (Exception e)
        {
            inputBuildingTime.Text = buildingTime.ToString();
        }
        int buildingCredits = 80;
        try
        {
            buildingCredits = Convert.ToInt32(inputCreditsPerRound.Text);
        }
        catch (Exception e)
        {
            inputCreditsPerRound.Text = buildingCredits.ToString();
        }
        byte percentTillTimeLeft = 50;
        try
        {
            percentTillTimeLeft = (byte)Convert.ToInt32(inputPercentTillTimeLeft.Text);
        }
        catch (Exception e)
        {
            inputPercentTillTimeLeft.Text = percentTillTimeLeft.ToString();
        }
        float gravity = parseInputGravityFloat(inputGravity.Text);

        // Layout: int map, ulong custom map, then bytes for players, 0, rounds, skills and skill
        // boxes. Next come int building time, int credits, byte percent, byte teams (255 or 0) and
        // float gravity, then an int count followed by that many int obstacle IDs. The fixed part
        // is 31 bytes, so two disabled obstacles give 43. BitConverter uses the machine's byte
        // order.
        List<byte> buffer = new List<byte>();

        buffer.AddRange(BitConverter.GetBytes(mapId));
        buffer.AddRange(BitConverter.GetBytes(customMapId));

        buffer.Add(playerAmount);
        buffer.Add((byte)0);
        buffer.Add(amountRounds);
        buffer.Add(cbSkills.IsChecked ? (byte)1 : (byte)0);
        buffer.Add(cbSkillBoxes.IsChecked ? (byte)1 : (byte)0);

        buffer.AddRange(BitConverter.GetBytes(buildingTime));
        buffer.AddRange(BitConverter.GetBytes(buildingCredits));
        buffer.Add(percentTillTimeLeft);
        buffer.Add(cbTeams.IsChecked ? (byte)255 : (byte)0);
        buffer.AddRange(BitConverter.GetBytes(gravity));

        //Disabled obstacles
        List<int> disabledObstacles = new List<int>();
        // Only unchecked obstacle rows are sent, identified by their base IDs.
        for (int i = 0; i < instObstacles.Count; i++)
        {
            if (!instObstacles[i].IsEnabled)
                disabledObstacles.Add(instObstacles[i].ObstacleBaseID);
        }
        buffer.AddRange(BitConverter.GetBytes(disabledObstacles.Count));
        for (int i = 0; i < disabledObstacles.Count; i++)
        {
            buffer.AddRange(BitConverter.GetBytes(disabledObstacles[i]));
        }

        // The buffer is only stored here. The actual sending happens in Update.
        sendBytes = buffer.ToArray();

        guiPlayerlist.HideHostSettings();
    }

    public void ButtonResetServerClick()
    {
        Network.Inst.SendAdminSettings(-1, 0, true, 0);
    }

    public void ButtonCancelClick()
    {
        // Closing the panel leaves sendBytes and the periodic resend as they are.
        guiPlayerlist.HideHostSettings();
    }
}
