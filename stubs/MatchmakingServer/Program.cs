// Stand-in for the outside matchmaking server: a console program on a UDP port of this machine.
using System;
using System.Net;
using System.Threading;
using CubeRacer2Server;

namespace MatchmakingServer
{
    public static class Program
    {
        /// <summary>
        /// Arguments: [port (35001)] [game server address (127.0.0.1)] [game server port (35000)].
        /// </summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 35001;
            IPAddress gameServerIP = IPAddress.Parse(args.Length > 1 ? args[1] : "127.0.0.1");
            int gameServerPort = args.Length > 2 ? int.Parse(args[2]) : 35000;

            Server server = new Server(port);
            new Matchmaker(server, gameServerIP, gameServerPort);
            Console.WriteLine("[MATCHMAKING]: Stand-in on UDP port " + server.Port + ", game server " + gameServerIP + ":" + gameServerPort);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
