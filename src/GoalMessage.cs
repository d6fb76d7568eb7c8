/*
 * Reports that a player reached the goal or surrendered, along with per-opponent helpful and
 * deadly counts, and repeats the report. The constructor snapshots the stats and sends once. The
 * owner must then call Update every frame; once it returns true, 11 sends have gone out at 0.25 s
 * spacing and the object can be dropped.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoalMessage
{
    private byte playerID = 0;
    private bool surrender = false;
    private Network network;

    private float sendInGoalMessageFor = 0f;
    private int sendInGoalMessageTimes = 10;

    private List<byte> otherPlayerIDs = new List<byte>();
    private List<int> amountsHelpfull = new List<int>();
    private List<int> amountsDeadly = new List<int>();

    public GoalMessage(byte PlayerID, bool surrender, Network network, PlayerStatsCollector statsCollector)
    {
        this.playerID = PlayerID;
        this.network = network;
        this.surrender = surrender;
        
        // Checks IDs 0 to 254; the three lists stay index-aligned and hold only IDs with at least
        // one nonzero count.
        for (int i = 0; i < 255; i++)
        {
            if (statsCollector.GetAmountDeadlies((byte)i) > 0 || statsCollector.GetAmountHelpfulls((byte)i) > 0)
            {
                otherPlayerIDs.Add((byte)i);
                amountsDeadly.Add(statsCollector.GetAmountDeadlies((byte)i));
                amountsHelpfull.Add(statsCollector.GetAmountHelpfulls((byte)i));
            }
        }

        send();
    }

    public bool Update()
    {
        if(sendInGoalMessageTimes > 0)
        {
            sendInGoalMessageFor += Time.deltaTime;
            if (sendInGoalMessageFor >= 0.25f)
            {
                sendInGoalMessageFor = 0f;

                sendInGoalMessageTimes--;
                send();
            }
        }

        return sendInGoalMessageTimes <= 0;
    }

    private void send()
    {
        if (surrender)
        {
            Debug.Log("Sending surrender");
            network.SendSelfSurrender(playerID, otherPlayerIDs, amountsHelpfull, amountsDeadly);
        }
        else
        {
            Debug.Log("Sending self in goal");
            network.SendSelfInGoal(playerID, otherPlayerIDs, amountsHelpfull, amountsDeadly);
        }
    }
}
