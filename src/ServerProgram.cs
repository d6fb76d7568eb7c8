/*
 * Hosts the in-game server as a Unity component. It creates one Server and one Game stored under
 * key 0, and the game-control methods forward to that game. The server, port, tutorial flag and
 * game map are static, while the inited guard belongs to each component instance. UDP data
 * arriving from the server is filtered and passed to the game, and DataIn feeds bytes into the
 * same receive path directly.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using CubeRacer2Server.Games;

using UnityEngine;
using CubeRacer2Server;

public class ServerProgram : MonoBehaviour
{
    static Server server;

    static int udpPort = 25000;
    static bool isTutorialServer = false;
    static Dictionary<int, Game> games;

    private const string serverVersion = "0.001";

    bool inited = false;
    /// <summary>
    /// Runs from Awake or from RegisterServerOutImit, whichever comes first, so
    /// ServerInfo.PreInfoIsTutorial must be set before either.
    /// </summary>
    void init()
    {
        if (!inited)
        {
            inited = true;

            udpPort = 0;

            isTutorialServer = ServerInfo.PreInfoIsTutorial;

            server = new Server(udpPort);

            server.ReceiveUdpData += Server_ReceiveUdpData;

            games = new Dictionary<int, Game>();
            games.Add(0, new Game(server, udpPort, isTutorialServer));

            Write("Started on port " + udpPort);
        }
    }

    private void Awake()
    {
        init();
    }

    public void RegisterServerOutImit(ServerOutImit serverOutImit)
    {
        init();
        server.serverOutImit = serverOutImit;
    }

    private static void Server_ReceiveUdpData(IPAddress ip, int port, byte[] datas)
    {
        // Packets of three or more bytes that start with 127, 0, 0 are not forwarded; shorter
        // packets always are.
        if (datas.Length < 3 || datas[0] != 127 || datas[1] != 0 || datas[2] != 0)
        {
            games[0].ReceiveBytes(ip, port, datas);
        }
    }


    public static void Write(string text)
    {
        Debug.Log("[SERVER]: " + text);
    }


    static async void CommandExecute(string[] commands, string[] commandsCaps)
    {

    }

    public void SetMap(int map)
    {
        games[0].SetMap(map);
    }

    public void ResetServer()
    {
        games[0].ResetServer();
    }

    public void SetAmountOfRounds(int amountOfRounds)
    {
        games[0].SetAmountOfRounds(amountOfRounds);
    }

    public void SetHoldAmpel(bool holdAmpel)
    {
        games[0].IsAmpelCounterHold = holdAmpel;
    }

    public bool IsAmpelHold()
    {
        return games[0].IsAmpelCounterHold;
    }

    public void SetConstantAmpleTime(bool constantTime)
    {
        games[0].IsAmpelTimeConstant = constantTime;
    }

    public void ResetToStartWeeklyChallenge()
    {
        games[0].ResetToStartWeeklyChallenge();
    }

    public void FinishRoundAndNoTutorial()
    {
        isTutorialServer = false;
        games[0].ResetTutorialServer();
    }

    public void DataIn(byte[] data)
    {
        // Injects bytes as if they had been received over UDP, with address 0 and port 0 as the
        // sender.
        server.Socket_ReceiveUdpData(new IPAddress(0), 0, data);
    }

    private void OnDestroy()
    {
        games[0].Stop();
    }
}
