/*
 * Shows the top-left panel for a running command vote and lets the local player vote with F5 (yes)
 * or F6 (no). The network calls CommandVoteInfoReceived when a vote starts or ends, and
 * ReceiveVoteState with the tally. Start registers the component in the network's
 * GUITopleftVotings list. While the panel is visible, each key press sends command 1 with the
 * choice, tilts the lever and bolds the matching label. Ending a vote resets the title, tally,
 * lever and labels.
 */
using UnityEngine;
using TMPro;

public class GUITopleftVoting : MonoBehaviour
{
    [SerializeField] private ElvizoAnim animPanel;
    [SerializeField] private Transform posVisible;
    [SerializeField] private Transform posInvisible;
    
    [SerializeField] private ElvizoAnim textVotingTitle;

    [SerializeField] private ElvizoAnim leaverAnim;
    [SerializeField] private Transform leaverPosMiddle;
    [SerializeField] private Transform leaverPosYes;
    [SerializeField] private Transform leaverPosNo;

    [SerializeField] private TextMeshPro textPlayersAmount;
    [SerializeField] private TextMeshPro textVoteYes;
    [SerializeField] private TextMeshPro textVoteNo;

    /// <summary>
    /// Mirrors the last isActive received, and gates both key input and the panel's position.
    /// </summary>
    private bool isVisible;


    void Start()
    {
        Network.Inst.GUITopleftVotings.Add(this);
        textPlayersAmount.text = "";
        animPanel.LocalPosition = posInvisible.localPosition;
        textVotingTitle.Text = "";

        // The lever target is stored as Euler angles taken from the marker transforms' rotations.
        leaverAnim.LocalRotation = leaverPosMiddle.localRotation.eulerAngles;
        textVoteYes.fontStyle = FontStyles.Normal;
        textVoteNo.fontStyle = FontStyles.Normal;
    }


    void Update()
    {
        if (isVisible)
        {
            if (Input.GetKeyDown(KeyCode.F5))
            {
                // Yes is sent as 1 and no as 0, and pressing again before the vote ends sends
                // another vote.
                Network.Inst.SendCommandVote(Network.OwnID, 1, new byte[1] { 1 });
                leaverAnim.LocalRotation = leaverPosYes.localRotation.eulerAngles;
                textVoteYes.fontStyle = FontStyles.Bold;
                textVoteNo.fontStyle = FontStyles.Normal;
            }
            else if (Input.GetKeyDown(KeyCode.F6))
            {
                Network.Inst.SendCommandVote(Network.OwnID, 1, new byte[1]{ 0 });
                leaverAnim.LocalRotation = leaverPosNo.localRotation.eulerAngles;
                textVoteYes.fontStyle = FontStyles.Normal;
                textVoteNo.fontStyle = FontStyles.Bold;
            }
        }
    }

    public void ShowPanel()
    {
    }

    public void ReceiveVoteState(byte playersYes, byte playersLeft)
    {
        // For example, playersYes 3 and playersLeft 5 show "3 / 5".
        textPlayersAmount.text = playersYes + " / " + playersLeft;
    }

    public void CommandVoteInfoReceived(bool isActive, byte playerID, byte commandID, byte[] additionalBytes)
    {
        // Messages that repeat the current isActive are ignored. A new vote arriving while one is
        // shown therefore keeps the old title.
        if (isActive != isVisible)
        {
            isVisible = isActive;
            animPanel.LocalPosition = isVisible ? posVisible.localPosition : posInvisible.localPosition;

            if (isActive)
            {
                // The title is chosen by commandID and its argument byte: 0 kick (target player
                // ID), 2 team race, 3 skills, 4 gamemode (0 normal, 1 rapid), 5 extend round, 6
                // skill boxes. An unknown ID, another byte for 4, or a missing player leaves the
                // title as it was, which is empty after the previous vote ended.
                if (commandID == 0)
                {
                    PlayerInfo sender = Network.Inst.GetPlayer(playerID);
                    // Commands 0, 2, 3, 4 and 6 read additionalBytes[0], so their payload must
                    // hold at least one byte.
                    PlayerInfo target = Network.Inst.GetPlayer(additionalBytes[0]);
                    if (sender != null && target != null)
                    {
                        textVotingTitle.Text = sender.playername + " wants to kick " + target.playername;
                    }
                }
                else if (commandID == 2)
                {
                    bool isTeamRace = additionalBytes[0] == 1;
                    textVotingTitle.Text = isTeamRace ? "Change to team race?" : "Change to all vs. all race?";
                }
                else if (commandID == 3)
                {
                    bool isSkill = additionalBytes[0] == 1;
                    textVotingTitle.Text = isSkill ? "Enable skills?" : "Disable skills?";
                }
                else if (commandID == 4)
                {
                    if (additionalBytes[0] == 0)
                    {
                        textVotingTitle.Text = "Change to normal gamemode?";
                    }
                    else if (additionalBytes[0] == 1)
                    {
                        textVotingTitle.Text = "Change to rapid gamemode?";
                    }
                }
                // This starts a separate if chain, so it is also tested after commands 0–4, but it
                // matches only 5.
                if (commandID == 5)
                {
                    PlayerInfo sender = Network.Inst.GetPlayer(playerID);
                    if (sender != null)
                    {
                        textVotingTitle.Text = sender.playername + " wants to extend by one round?";
                    }
                }
                else if (commandID == 6)
                {
                    bool isSkill = additionalBytes[0] == 1;
                    textVotingTitle.Text = isSkill ? "Enable skill boxes?" : "Disable skill boxes?";
                }
            }
            else
            {
                textVotingTitle.Text = "";
                textPlayersAmount.text = "";
                textVoteYes.fontStyle = FontStyles.Normal;
                textVoteNo.fontStyle = FontStyles.Normal;
                leaverAnim.LocalRotation = leaverPosMiddle.localRotation.eulerAngles;
            }
        }
    }
}
