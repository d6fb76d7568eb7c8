/*
 * Registers four console commands with ElvizoConsole and handles them in CommandExecute. The
 * "cheat" command with the single argument "adminmyself" sets adminEnabled. Only after that do
 * "setmap", "setteams" and "resetserver" reach the Network object found in Start. Each of them
 * makes one SendAdminSettings call that sets one setting and passes -1, 0 or false in the other
 * positions.
 */
using UnityEngine;
using System;

public class AdminCommands : MonoBehaviour, ICommandListener
{
    private Network network;

    /// <summary>
    /// Set only by the cheat command; nothing in this class clears it, so it lasts for the
    /// component's life.
    /// </summary>
    private bool adminEnabled;

    // Start is called before the first frame update
    void Start()
    {
        network = FindObjectOfType<Network>();

        ElvizoConsole.RegisterCommand(this, "cheat", "Allows to cheat");
        ElvizoConsole.RegisterCommand(this, "setmap", "Sets the map");
        ElvizoConsole.RegisterCommand(this, "setteams", "Sets the teams amount");
        ElvizoConsole.RegisterCommand(this, "resetserver", "Resets the server, obstacles, points etc");
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void CommandExecute(string command, string[] args)
    {
        if(command == "cheat")
        {
            if(args.Length == 1)
            {
                if(args[0] == "adminmyself")
                {
                    ElvizoConsole.Write("Admin functions active");
                    adminEnabled = true;
                }
                else
                {
                    ElvizoConsole.Write("Nope");
                }
            }
            else
            {
                ElvizoConsole.Write("Nope");
            }
        }


        // Checked after the cheat branch, so any admin command typed before a successful cheat
        // call is ignored without a message.
        if (adminEnabled)
        {
            if(command == "setmap")
            {
                int selectionConverted = -1;
                // A missing argument makes args[0] throw, and non-numeric text makes the
                // conversion throw; both leave -1.
                try
                {
                    selectionConverted = Convert.ToInt32(args[0]);
                }
                catch (Exception)
                {
                    selectionConverted = -1;
                }

                try
                {
                    // Values of 1000 or more go in the ulong slot with index -1, and smaller ones
                    // go in as the int index. For example, "5" sends (5, 0, false, -1) and
                    // "123456" sends (-1, 123456, false, -1). Negative or non-numeric text fails
                    // ToUInt64, and nothing is sent.
                    ulong selectionLongConverted = Convert.ToUInt64(args[0]);
                    if(selectionLongConverted >= 1000)
                    {
                        network.SendAdminSettings(-1, selectionLongConverted, false, -1);
                    }
                    else
                    {
                        network.SendAdminSettings(selectionConverted, 0, false, -1);
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            if(command == "resetserver")
            {
                network.SendAdminSettings(-1, 0, true, -1);
            }
            else
            if(command == "setteams")
            {
                // A bad or missing argument throws, and the empty catch drops the command.
                try
                {
                    int teamCount = Convert.ToInt32(args[0]);

                    network.SendAdminSettings(-1, 0, false, teamCount);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
