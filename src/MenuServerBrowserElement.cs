/*
 * Displays one lobby in the server browser: name, round progress and player count in TextMeshPro
 * labels, a lock icon when a password is set, and a join button. The numeric setters store the
 * value and redraw their combined label, so setting current and maximum players redraws it twice.
 * SelfJoinClick forwards this row to the MenuServerBrowser assigned when the row was created.
 */
using TMPro;
using UnityEngine;

public class MenuServerBrowserElement : MonoBehaviour
{
    //Fields
    [SerializeField] private TextMeshPro textServerName = default;
    [SerializeField] private TextMeshPro textRounds = default;
    [SerializeField] private TextMeshPro textPlayersAmount = default;
    [SerializeField] private GameObject lockObj = default;
    [SerializeField] private ElvizoMenuButton buttonJoin = default;

    /// <summary>
    /// -1 until the owner sets the value, so an unset counter shows as -1.
    /// </summary>
    private int curPlayers = -1;
    private int maxPlayers = -1;
    private int curRound = -1;
    private int amountOfRounds = -1;
    private string password = "";


    void Start()
    {

    }
    void Update()
    {

    }

    //public Properties
    public MenuServerBrowser MenuServerBrowser { get; set; }
    /// <summary>
    /// The name lives only in the label; reading it returns the label's current text.
    /// </summary>
    public string ServerName
    {
        get { return textServerName.text; }
        set { textServerName.text = value; }
    }
    /// <summary>
    /// Set and cleared by the owning browser to decide which rows survive a refresh.
    /// </summary>
    public bool WasTouched { get; set; }
    public int CurrentPlayers
    {
        get { return curPlayers; }
        set { curPlayers = value; refreshPlayersAmountText(); }
    }
    public int MaxmimumPlayers
    {
        get { return maxPlayers; }
        set { maxPlayers = value; refreshPlayersAmountText(); }
    }
    public int CurrentRound
    {
        get { return curRound; }
        set { curRound = value; refreshRoundsText(); }
    }
    public int AmountOfRounds
    {
        get { return amountOfRounds; }
        set { amountOfRounds = value; refreshRoundsText(); }
    }

    public string Password
    {
        get { return password; }
        set 
        {
            password = value;
            // Any non-empty password shows the lock icon.
            lockObj.SetActive(password.Length > 0);
        }
    }

    public bool Clickable
    {
        get { return !buttonJoin.IsDisabled; }
        set 
        {
            // Clickable maps directly onto the join button's disabled state.
            buttonJoin.IsDisabled = !value;
        }
    }
    //private Methods
    private void refreshPlayersAmountText()
    {
        // Shows, for example, "3 / 8" for 3 of 8 players.
        textPlayersAmount.text = curPlayers.ToString() + " / " + maxPlayers.ToString();
    }
    private void refreshRoundsText()
    {
        // Produces the translated word for Round followed by ": 2/5" for round 2 of 5.
        textRounds.text = GenLanguage.Translate("Round") + ": " + curRound.ToString() + "/" + amountOfRounds.ToString();
    }

    public void SelfJoinClick()
    {
        MenuServerBrowser.ServerClicked(this);
    }
}
