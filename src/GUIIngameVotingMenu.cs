/*
 * Holds the menu buttons that start command votes over the network, and each button closes the
 * escape menu once its request is sent. Votes go out through SendCommandVote with the local
 * player's ID, a numeric command and a one-byte argument. Kick and report need a target, which
 * ButtonPlayerSelectNext picks by cycling through the network's player list. ShowPanel clears that
 * choice, so each opening of the panel starts with no player selected.
 */
using TMPro;
using UnityEngine;
public class GUIIngameVotingMenu : MonoBehaviour
{
    [SerializeField] TextMeshPro textSelectedPlayer;
    [SerializeField] GUIEscapeMenu escapeMenu;

    private PlayerInfo curSelectedPlayer;

    void Start()
    {
        textSelectedPlayer.text = GenLanguage.Translate("- Select Player -");

    }
    void Update()
    {

    }
    
    public void ButtonExtendRoundClick()
    {
        // The button state plays no part here, and the argument byte is always 0.
        Network.Inst.SendCommandVote(Network.OwnID, 5, new byte[1]{ 0 });
        escapeMenu.SetIsShown(false);
    }
    public void ButtonTeamRaceClick(bool on)
    {
        // On is sent as 1 and off as 0. Command numbers 2, 3, 4 and 6 are the ones
        // GUITopleftVoting turns into vote titles.
        Network.Inst.SendCommandVote(Network.OwnID, 2, new byte[1]{ (byte) (on ? 1 : 0) });
        escapeMenu.SetIsShown(false);
    }
    public void ButtonSkillsClick(bool on)
    {
        Network.Inst.SendCommandVote(Network.OwnID, 3, new byte[1]{ (byte) (on ? 1 : 0) });
        escapeMenu.SetIsShown(false);
    }
    public void ButtonGamemodeNormalClick(bool on)
    {
        Network.Inst.SendCommandVote(Network.OwnID, 4, new byte[1]{ (byte) (on ? 1 : 0) });
        escapeMenu.SetIsShown(false);
    }
    public void ButtonSkillboxesClick(bool on)
    {
        Network.Inst.SendCommandVote(Network.OwnID, 6, new byte[1]{ (byte) (on ? 1 : 0) });
        escapeMenu.SetIsShown(false);
    }

    public void ButtonKickClick(bool on)
    {
        if (curSelectedPlayer != null)
        {
            // The target travels as its id byte, which GUITopleftVoting reads back as
            // additionalBytes[0] for command 0.
            Network.Inst.SendCommandVote(Network.OwnID, 0, new byte[1]{ curSelectedPlayer.id });
            escapeMenu.SetIsShown(false);
        }
    }
    public void ButtonReportClick(bool on)
    {
        if (curSelectedPlayer != null)
        {
            Network.Inst.SendPlayerReport(Network.OwnID, curSelectedPlayer.id);
            escapeMenu.SetIsShown(false);
        }
    }
    public void ShowPanel()
    {
        textSelectedPlayer.text = GenLanguage.Translate("- Select Player -");
        curSelectedPlayer = null;
        curSelectedPlayerIndex = -1;
    }


    /// <summary>
    /// -1 means no player is chosen, so the first "next" press lands on index 0.
    /// </summary>
    private int curSelectedPlayerIndex = -1;
    private void showPlayer(PlayerInfo playerInfo)
    {
        curSelectedPlayer = playerInfo;
        textSelectedPlayer.text = playerInfo.playername;
    }
    public void ButtonPlayerSelectNext(bool next)
    {
        PlayerInfo[] players = Network.Inst.Players;

        if (next)
        {
            // An empty player list makes this modulo divide by zero.
            curSelectedPlayerIndex = (curSelectedPlayerIndex + 1) % players.Length;
        }
        else
        {
            // C# % keeps the dividend's sign. Stepping back from index 0 gives -1, which the check
            // below wraps to the last player; for example, with 4 players, -1 becomes 3.
            curSelectedPlayerIndex = (curSelectedPlayerIndex - 1) % players.Length;
        }
        if (curSelectedPlayerIndex < 0)
        {
            curSelectedPlayerIndex = players.Length - 1;
        }

        showPlayer(players[curSelectedPlayerIndex]);
    }
}
