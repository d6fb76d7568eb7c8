// Stand-in for the outside game servers: a console program that runs the project's own
// CubeRacer2Server.Games.Game on a UDP port of this machine, logging to stdout.
using System;
using System.Threading;
using CubeRacer2Server;
using CubeRacer2Server.Games;

namespace GameServer
{
    public static class Program
    {
        /// <summary>
        /// Arguments: [port (35000)].
        /// </summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 35000;

            Server server = new Server(port);
            Game game = new Game(server, server.Port);
            server.ReceiveUdpData += game.ReceiveBytes;
            Console.WriteLine("[SERVER]: Game server stand-in on UDP port " + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
