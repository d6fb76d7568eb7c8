/*
 * Shows a ban notice when the local Steam account appears in a fixed list of account IDs with end
 * times. Start hides the panel. Only when Steam is initialized does it compare the current user's
 * ID with each entry in order.
 */
using Steamworks;
using System;
using UnityEngine;

public class ReportedBlacklist : MonoBehaviour
{
    /// <summary>
    /// The same account may appear more than once. An entry whose end time has passed is skipped,
    /// so a later entry for that ID can still match.
    /// </summary>
    public static BanInstance[] BanInstances = new BanInstance[7]
    {
        new BanInstance()
        {
            Steam64ID = 76561199126868891,
            BanOverTime = new DateTime(2022, 04, 01)
        },
        new BanInstance()
        {
            Steam64ID = 76561199155472810,
            BanOverTime = new DateTime(2022, 04, 01)
        },
        new BanInstance()
        {
            Steam64ID = 76561199123477571,
            BanOverTime = new DateTime(2022, 04, 01)
        },
        new BanInstance()
        {
            Steam64ID = 76561198343598507,
            BanOverTime = new DateTime(2022, 04, 01)
        },
        new BanInstance()
        {
            Steam64ID = 76561198217540609,
            BanOverTime = new DateTime(2022, 04, 01)
        },
        new BanInstance()
        {
            Steam64ID = 76561198343598507,
            BanOverTime = new DateTime(2022, 05, 10)
        },
        new BanInstance()
        {
            Steam64ID = 76561198217540609,
            BanOverTime = new DateTime(2022, 05, 10)
        },
    };

    [SerializeField] GameObject bannedPanel;
    [SerializeField] TMPro.TextMeshPro bannedRemainingTimeText;

    private void Start()
    {
        bannedPanel.SetActive(false);

        if (SteamManager.Initialized)
        {
            ulong id = SteamUser.GetSteamID().m_SteamID;

            foreach (BanInstance inst in BanInstances)
            {
                if(id == inst.Steam64ID)
                {
                    TimeSpan remainingSpan = inst.BanOverTime.Subtract(DateTime.UtcNow);

                    // A ban counts as active while the remaining span is zero or more, and the
                    // first active match fills the text and returns. The int cast truncates, so
                    // 2.9 days left shows as 2 and the final day shows as 0.
                    if (remainingSpan.TotalDays >= 0)
                    {
                        bannedPanel.SetActive(true);
                        bannedRemainingTimeText.text = GenLanguage.Translate("Banned for") + ": " + ((int)remainingSpan.TotalDays).ToString() + " " + GenLanguage.Translate("days");
                        return;
                    }                    
                }
            }
        }
    }
}

/// <summary>
/// Pairs an account ID with the time its ban ends.
/// </summary>
public class BanInstance
{
    public UInt64 Steam64ID { get; set; }
    public DateTime BanOverTime { get; set; }
}
